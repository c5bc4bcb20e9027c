/*
 * Runs two ad networks for the game. Start initializes Unity Ads and Google Mobile Ads, subscribes
 * to the rewarded-video events and preloads a rewarded video and an interstitial. AdsStart shows
 * one of three offer buttons, which drifts down the screen in the AdsMove coroutine. Tapping it
 * calls clickAds, which fills the notice with the offer for the current mode, and YestoAds then
 * plays a rewarded ad or, for a rate-us prompt, opens the store page. Either network's callback
 * pays out through rewardPlayer, and BackGame or Backgame2 then reset adOn and the shared
 * MainControl.close flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Adshandler : MonoBehaviour
{
    /// <summary>
    /// AdsStart picks one of these at random by index 0 to 2, so all three entries must be
    /// assigned.
    /// </summary>
    public UnityEngine.UI.Button[] ads = new UnityEngine.UI.Button[3];
    public static float time = 0;
    /// <summary>
    /// The reward kind set by AdsStart and read by clickAds and rewardPlayer: 0 is 500 balls, 1 is
    /// cash by level, and 2 to 4 are the bonus, pinball and UFO rewards.
    /// </summary>
    public static int mode;
    /// <summary>
    /// When true the notice is a rate-us prompt, so YestoAds opens the store instead of an ad;
    /// clickAds clears it.
    /// </summary>
    public static bool rateUs;
    public bonusMechanism bonusgame;
    public UFOmechanism ufogame;
    public pinballMechanism pinballgame;
    private UnityEngine.UI.Button currentButton;
    /// <summary>
    /// True while an offer button is falling or its notice is open; it blocks AdsStart until
    /// AdsMove ends or BackGame runs.
    /// </summary>
    private bool adOn;
    public GameObject notice;
    public static bool adsOn;
    /// <summary>
    /// 1 means the Google rewarded video is ready, 2 means Unity Ads "rewardedVideo" is ready and
    /// -1 means neither; it is recomputed on each AdsStart call.
    /// </summary>
    public int ad_provider = 1;
    private RewardBasedVideoAd rewardBasedVideo;
        private InterstitialAd interstitial;
    // Start is called before the first frame update
    void Start()
    {
        string appID = "YOUR_ADMOB_APP_ID";
        if (UnityEngine.Advertisements.Advertisement.isSupported)
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
        }
        // Mobile Ads is initialized before the rewarded-video singleton is fetched and the first
        // request is sent.
        MobileAds.Initialize(appID);
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        // Both formats are requested up front so an ad is likely to be ready by the time AdsStart
        // or ShowPageAds needs it.
        LoadRewardBasedAd();
        loadpageAd();
    }
    void LoadRewardBasedAd()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";

        AdRequest request = new AdRequest.Builder().Build();
        rewardBasedVideo.LoadAd(request, adUnitId);
    }
    void loadpageAd()
    {
        string adunitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // An InterstitialAd shows only once, so the old object is destroyed and a new one is built
        // and loaded; Backgame2 calls this after each show.
        if(interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adunitId);
         // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleOnAdLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleOnAdOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleOnAdLeftApplication;
        AdRequest request = new AdRequest.Builder().Build();
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// If no interstitial is ready, MainControl.close is cleared at once, as the close handler
    /// would have done, so the caller does not wait for an ad that never opens.
    /// </summary>
    public void ShowPageAds()
    {
        if(interstitial.IsLoaded())
        {
            interstitial.Show();
        }
        else
        {
            MainControl.close = false;
        }
        
    }

    public void AdsStart(int adsmode)
    {
        // The Google rewarded video is preferred over Unity Ads. If neither is ready, or an offer
        // is already active, the call does nothing.
        if(rewardBasedVideo.IsLoaded())
        {
            ad_provider = 1;
        } 
        else if(UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
        {
            ad_provider = 2;
        }
        else
        {
            ad_provider = -1;
        } 
        
        if(!adOn && ad_provider!=-1)
        {
            mode = adsmode;
            time = 0;
            adOn = true;
            // The int overload excludes the upper bound, so rnd is 0, 1 or 2.
            int rnd = UnityEngine.Random.Range(0,3);
            
                this.currentButton = ads[rnd];
                this.currentButton.gameObject.SetActive(true);
                // The button starts at y 63.8 with a random x from -121 to -80, since the int
                // Range excludes -79.
                this.currentButton.transform.localPosition = new Vector3(UnityEngine.Random.Range(-121,-79),63.8f,-20);
                // The coroutine is started by name so clickAds can stop it with the same string.
                StartCoroutine("AdsMove");
            
            
        }
        
    }
    /// <summary>
    /// Each frame the button moves down and tilts by a sine of game time, within plus or minus 20
    /// degrees; once its local y drops to -70 or below the offer expires, the button hides and adOn
    /// is released.
    /// </summary>
    private IEnumerator AdsMove()
    {
        while(currentButton.transform.localPosition.y>-70f)
        {
            currentButton.transform.Translate(Vector3.down * Time.deltaTime *3f);
            currentButton.transform.rotation = Quaternion.Euler(0,0,20f*Mathf.Sin(Time.time*1f));
            yield return null;
        }
        this.adOn = false;
        this.currentButton.gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Turns the notice into a rate-us prompt with text adsString[5], so the next YestoAds opens
    /// the store page.
    /// </summary>
    public void rateUsAppear()
    {
        rateUs=true;
        notice.SetActive(true);
        notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[5];
    }
    /// <summary>
    /// Runs when the falling button is tapped: it stops and hides the button, then asks in the
    /// notice whether to watch an ad for the current mode's reward; adOn stays true until BackGame.
    /// </summary>
    public void clickAds()
    {
        
        if(MainControl.gameMode!=0)
        {
            MainControl.homemenu = true;
        }
        StopCoroutine("AdsMove");
        this.currentButton.gameObject.SetActive(false);
        notice.SetActive(true);
        rateUs = false;
        int payout;
        switch(mode)
        {
            // The text is built from adsString pieces around the amount; for example, mode 1 at
            // level 3 gives adsString[0] + "$500?".
            case 0: notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[0]+"500"+adjustments.languageMessages.adsString[1]+"?"; break;
            case 1: 
            payout = 0;
            // This level-to-payout table repeats the one in rewardPlayer, so the two must change
            // together. Levels outside 0 to 10 leave payout at 0.
            switch(homeMenuHandler.level)
            {
                case 0: payout = 20;break;
                case 1: payout = 50;break;
                case 2: payout = 100;break;
                case 3: payout = 500;break;
                case 4: payout = 1000;break;
                case 5: payout = 5000; break;
                case 6: payout = 50000;break;
                case 7: payout = 100000; break;
                case 8: payout = 200000; break;
                case 9: payout = 300000; break;
                case 10: payout = 5000000; break;
            }
            notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[0]+"$"+payout+"?";
             break;
            case 2: notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[2]; break;
            case 3: notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[3]; break;
            case 4: notice.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = adjustments.languageMessages.adsString[4]; break;
        }
    }

    /// <summary>
    /// Closes the notice, frees adOn so a new offer can start and clears MainControl.close.
    /// </summary>
    public void BackGame()
    {
        MainControl.close = false;
        notice.SetActive(false);
        adOn = false;
    }

    /// <summary>
    /// Runs after an interstitial closes: it loads a fresh one for the next ShowPageAds and clears
    /// MainControl.close.
    /// </summary>
    public void Backgame2()
    {
        loadpageAd();
        MainControl.close = false;
    }

    public void YestoAds()
    {
        if(!rateUs)
        {
            ShowAd();
        }
        else
        {
            // BackGame runs first so the notice is closed and the state reset before the app hands
            // off to the store.
            BackGame();
            RateUs();
        }
    }

    // adsmode
    // 0 ballCount
    // 1 cash


    


    private void ShowAd()
    {
        // Plays the Google video when it is loaded; otherwise it shows Unity Ads with
        // HandleShowResult as the callback and requests the Google video again for next time.
        if(rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", options);
            LoadRewardBasedAd();
        }
        
    }

    void HandleShowResult(ShowResult result)
    {
        // Only a Finished result pays out; a skipped or failed show still closes the notice
        // through BackGame.
        if(result == ShowResult.Finished)
        {
            rewardPlayer();
        }
        this.BackGame();
    }

    void rewardPlayer()
    {
        switch(mode)
        {
            // Mode 0 adds 500 balls to the count for the current MainControl.ballmode.
            case 0: ballCounter.ballcount[MainControl.ballmode]+=500;break;
            case 1: 
             int payout = 0;
             switch(homeMenuHandler.level)
                {
                    case 0: payout = 20;break;
                    case 1: payout = 50;break;
                    case 2: payout = 100;break;
                    case 3: payout = 500;break;
                    case 4: payout = 1000;break;
                    case 5: payout = 5000; break;
                    case 6: payout = 50000;break;
                    case 7: payout = 100000; break;
                    case 8: payout = 200000; break;
                    case 9: payout = 300000; break;
                    case 10: payout = 5000000; break;
                }
                homeMenuHandler.money+=payout;
                break;
            case 2: bonusgame.lightupAll();
            break;
            case 3: pinballgame.lightupall();
                break;
            case 4: ufogame.givefreenumber();
                break;
        }
    }

    #region Reward_Ad_handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
        
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        
        // Each loaded video plays once, so closing one requests the next.
        LoadRewardBasedAd();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The reward is granted here, in the rewarded event, not when the video closes.
        rewardPlayer();
        BackGame();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        this.BackGame();
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
    
    #endregion

    #region Page_Ad_handlers
    public void HandleOnAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }

    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);        
    }

    public void HandleOnAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    /// <summary>
    /// Closing and leaving the app both go through Backgame2, which reloads the interstitial.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        this.Backgame2();
    }

    public void HandleOnAdLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLeftApplication event received");
        Backgame2();
    }

    #endregion
    public void RateUs()
    {
        // Opens the store listing through the market URI scheme.
        Application.OpenURL("market://details?id=packageName/");
    }
}
