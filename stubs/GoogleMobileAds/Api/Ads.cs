// Stand-in for the Google Mobile Ads (AdMob) SDK: a load makes the ad ready on a later frame; showing a
// ready ad raises its events in order, one per frame, and uses it up; showing one not ready does nothing.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing in this stub; the real SDK initializes the Mobile Ads service here before
        /// any ad loads.
        /// </summary>
        public static void Initialize(string appId) { }

        // Runs each step on its own later frame, in order.
        internal static void Later(params Action[] steps) { Chain(steps, 0); }
        static void Chain(Action[] steps, int i)
        {
            if (i < steps.Length) EngineHost.Post(() => { steps[i](); Chain(steps, i + 1); });
        }
    }

    public class AdRequest
    {
        AdRequest() { }
        public class Builder { public AdRequest Build() { return new AdRequest(); } }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class Reward : EventArgs { public string Type { get; set; } public double Amount { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { EngineHost.Resetting += () => instance = null; }
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }
        bool loaded;
#pragma warning disable 67 // nobody clicks through to leave the application here
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
#pragma warning restore 67
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            if (request == null || string.IsNullOrEmpty(adUnitId))
                MobileAds.Later(() => OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid request" }));
            else
                MobileAds.Later(() => { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MobileAds.Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty),
                () => OnAdStarted?.Invoke(this, EventArgs.Empty),
                () => OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 }),
                () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded, destroyed;
#pragma warning disable 67 // nobody clicks through to leave the application here
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
#pragma warning restore 67
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request)
        {
            if (request == null || string.IsNullOrEmpty(adUnitId))
                MobileAds.Later(() => { if (!destroyed) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid request" }); });
            else
                MobileAds.Later(() => { if (destroyed) return; loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });
        }
        public bool IsLoaded() { return loaded; }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            MobileAds.Later(() => OnAdOpening?.Invoke(this, EventArgs.Empty), () => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
        public void Destroy() { destroyed = true; loaded = false; }
    }
}
