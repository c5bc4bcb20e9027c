/*
 * Declares a client that loads an ad from an AdRequest, with events for a load failure and for a
 * loaded custom native template ad.
 */
using System;

namespace GoogleMobileAds.Common
{
    using Api;

    public interface IAdLoaderClient
    {
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        event EventHandler<CustomNativeEventArgs>
                OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
