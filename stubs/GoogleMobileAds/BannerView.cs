// Stands in for the AdMob plugin's BannerView: a banner that loads at once and prints when shown.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[AdMob] Banner " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("[AdMob] Banner " + adUnitId + (loaded ? " shown" : " not loaded, not shown"));
        }
    }
}
