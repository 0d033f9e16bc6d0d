/*
 * Shows a bottom banner and rewarded videos from three ad networks (AdMob, Unity Ads, Vungle), and
 * passes a caller's completion callback to whichever network plays. Start initializes all three
 * and keeps the object across scene loads. The shared state lives in static fields, so callers use
 * the static ShowBanner and ShowAdMobVideo without a reference. ShowAdMobVideo stores the callback
 * in OnVideoFinished; each network's finish handler runs it only on a completed or rewarded view,
 * then clears it. AdMob and Vungle handlers request a new video after each play or failed load.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsController : MonoBehaviour
{
    /// <summary>
    /// Rotation counter for ShowAdMobVideo. It starts at -1, so the first increment lands on 0, a
    /// slot where only AdMob is tried.
    /// </summary>
    static int kVideoAd = -1;
    /// <summary>
    /// Set by the banner loaded event; ShowBanner does nothing until it is true.
    /// </summary>
    static bool bannerViewLoaded = false;
    /// <summary>
    /// Stops ShowBanner from calling Show again once the banner is up; nothing in this class sets
    /// it back to false.
    /// </summary>
    static bool bannerViewIsShown = false;
    string adMobAppId = "YOUR_ADMOB_APP_ID"; 
    string adMobBannerId ="YOUR_ADMOB_BANNER_ID";
    string adMobRVideoId ="YOUR_ADMOB_REWARDED_VIDEO_ID";
    static BannerView bannerView;
    static string[] vunglePlacements = new string[] {
        "YOUR_VUNGLE_PLACEMENT_ID"
    };
    static string  vungleAppId = "YOUR_VUNGLE_APP_ID";
    /// <summary>
    /// Holds one callback only: a new successful ShowAdMobVideo call replaces a pending one, and
    /// every finish or close handler clears it.
    /// </summary>
    static Action OnVideoFinished = null;
        // Use this for initialization
        void Start ()
        {
            // Keeps this object and the instance handlers it registered with AdMob alive across
            // scene loads.
            DontDestroyOnLoad(this.gameObject);

            AdMobInit();
            UnityAdsInit();
            VungleInit();

        }

        void AdMobInit()
        {
            MobileAds.Initialize(adMobAppId);

            bannerView = new BannerView(adMobBannerId, AdSize.SmartBanner, AdPosition.Bottom);
            //Load AdMob Banner
            bannerView.OnAdLoaded += this.AdMobBannerView_OnAdLoaded;
            // A failed banner load retries at once with a new request, and again on every later
            // failure.
            bannerView.OnAdFailedToLoad += this.AdMobBannerView_OnAdFailedToLoad;
            AdRequest bannerRequest = new AdRequest.Builder().Build();
            bannerView.LoadAd(bannerRequest);
            //Load AdMob Video
            RewardBasedVideoAd.Instance.OnAdClosed += Instance_OnAdClosed;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad += Instance_OnAdFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdRewarded += Instance_OnAdRewarded;
            RewardBasedVideoAd.Instance.OnAdLoaded += Instance_OnAdLoaded;

            AdRequest request = new AdRequest.Builder().Build();
            RewardBasedVideoAd.Instance.LoadAd(request, adMobRVideoId);

        }

        void Instance_OnAdLoaded(object sender, EventArgs e)
        {
            Debug.Log("AdMob video AdLoaded");

        }

        void Instance_OnAdRewarded(object sender, Reward e)
        {
            Debug.Log("AdMob video OnRewarded " + e.Type + "\t" + e.Amount);
            // Only a reward runs the callback. A video closed without a reward reaches
            // Instance_OnAdClosed, which only clears it.
            if (OnVideoFinished != null)
            {
                OnVideoFinished();
            }
            OnVideoFinished = null;
            //Re-Load
            AdRequest request = new AdRequest.Builder().Build();
            // Requests the next video right after the reward, so one may be loaded for the next
            // ShowAdMobVideo.
            RewardBasedVideoAd.Instance.LoadAd(request, adMobRVideoId);
        }

        void Instance_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Debug.Log("AdMob video failed to load.\nauto reload");
            // Retries at once after a failed video load.
            AdRequest request = new AdRequest.Builder().Build();
            RewardBasedVideoAd.Instance.LoadAd(request, adMobRVideoId);
        }

        void Instance_OnAdClosed(object sender, EventArgs e)
        {
            Debug.Log("AdMob video closed.\nauto reload");
            AdRequest request = new AdRequest.Builder().Build();
            RewardBasedVideoAd.Instance.LoadAd(request, adMobRVideoId);
            OnVideoFinished = null;
        }

        void AdMobBannerView_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
             bannerView.LoadAd(new AdRequest.Builder().Build());
        }

        void AdMobBannerView_OnAdLoaded(object sender, EventArgs e)
        {
            bannerViewLoaded = true;
        }

        public static void ShowBanner()
        {
            if (bannerView != null)
            {
                // Shows the banner only after a load has succeeded, and only once. A call made
                // before the load does nothing and is not remembered.
                if (bannerViewLoaded && !bannerViewIsShown)
                {
                    bannerViewIsShown = true;
                    bannerView.Show();
                }
            }
        }

        /// <summary>
        /// Each loop pass advances kVideoAd. It tries Unity Ads when the counter is 2 mod 3 and
        /// Vungle when it is 1 mod 3, and tries AdMob on every pass as a fallback. With all three
        /// ready and the counter at -1, calls go AdMob (0), Vungle (1), Unity (2), then repeat. If
        /// nothing is ready, the loop stops after 100 passes with no ad shown and the callback
        /// never stored, leaving the counter 100 further on.
        /// </summary>
        public static void ShowAdMobVideo(Action onVideoFinished = null)
        {
            int i = 100;
            while (i-- > 0)
            {
                kVideoAd++;
                if (kVideoAd % 3 == 2 && Advertisement.IsReady("rewardedVideo"))
                {
                    OnVideoFinished = onVideoFinished;
                    ShowUnityAd();
                    break;
                }
                if (kVideoAd % 3 == 1 && Vungle.isAdvertAvailable(vunglePlacements[0]))
                {
                    OnVideoFinished = onVideoFinished;
                    Vungle.playAd(vunglePlacements[0]);
                    break;
                }
                if (RewardBasedVideoAd.Instance.IsLoaded())
                {
                    OnVideoFinished = onVideoFinished;
                    RewardBasedVideoAd.Instance.Show();
                    break;
                }
            }
        }
        void UnityAdsInit()
        {
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
        }
        static void ShowUnityAd()
        {
            if (Advertisement.IsReady("rewardedVideo"))
            {
                // The result callback is the only way back from Unity Ads; UnityAdResult runs
                // OnVideoFinished and clears it.
                Advertisement.Show("rewardedVideo", new ShowOptions() {resultCallback = UnityAdResult});
            }
        }
        /// <summary>
        /// Runs the stored callback only for a finished view. Failed and skipped views get nothing,
        /// and every result clears it.
        /// </summary>
        static void UnityAdResult(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Failed:
                    //Failed
                    break;
                case ShowResult.Finished:
                    //Success
                    if (OnVideoFinished != null)
                    {
                        OnVideoFinished();
                    }
                    break;
                case ShowResult.Skipped:
                    //Skipped
                    break;
                default:
                    break;
            }
            OnVideoFinished = null;
        }

        void VungleInit()
        {
            Vungle.onInitializeEvent += Vungle_onInitializeEvent;
            Vungle.onAdFinishedEvent += Vungle_onAdFinishedEvent;
            Vungle.onPlacementPreparedEvent += Vungle_onPlacementPreparedEvent;
            // The handlers are attached before init so that init's events reach them.
            Vungle.init(vungleAppId, vunglePlacements);

        }

        static void Vungle_onPlacementPreparedEvent(string arg1, string arg2)
        {
           
        }

        /// <summary>
        /// Runs the callback only for a completed view, clears it, and loads the placement again if
        /// none is available.
        /// </summary>
        static void Vungle_onAdFinishedEvent(string arg1, AdFinishedEventArgs arg2)
        {
            if (OnVideoFinished != null)
            {
                if (arg2.IsCompletedView)
                {
                    OnVideoFinished();
                }
            }
            OnVideoFinished = null;
            if (!Vungle.isAdvertAvailable(vunglePlacements[0]))
            {
                Vungle.loadAd(vunglePlacements[0]);
            }
        }

        static void Vungle_onInitializeEvent()
        {
            // Only the first placement is ever loaded or played.
            Vungle.loadAd(vunglePlacements[0]);
        }
}
