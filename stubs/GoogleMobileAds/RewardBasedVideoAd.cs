// Stands in for the AdMob plugin's RewardBasedVideoAd: a video loads at once when requested and Show
// plays it through (rewarded, then closed); it must be loaded again before the next Show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            loaded = true;
            Debug.Log("[AdMob] Rewarded video " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("[AdMob] Rewarded video not loaded, not shown");
                return;
            }
            loaded = false;
            Debug.Log("[AdMob] Rewarded video " + adUnitId + " played through: rewarded");
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            Debug.Log("[AdMob] Rewarded video " + adUnitId + " closed");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
