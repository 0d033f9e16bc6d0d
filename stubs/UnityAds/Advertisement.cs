// Stands in for the Unity Ads SDK (UnityEngine.Advertisements): after Initialize every placement is
// ready, and Show plays the ad through and reports Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Debug.Log("[UnityAds] Initialize " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = initialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("[UnityAds] Show " + placementId + ": " + result);
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
