// Stands in for the Vungle SDK plugin: init at once, a loaded placement becomes available, and playing
// it finishes with a completed view, after which it must be loaded again.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static readonly HashSet<string> available = new HashSet<string>();

    public static event Action onInitializeEvent;
    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;
    public static event Action<string, string> onPlacementPreparedEvent;

    public static void init(string appId, string[] placementIds)
    {
        Debug.Log("[Vungle] Initialized " + appId);
        onInitializeEvent?.Invoke();
    }

    public static void loadAd(string placementId)
    {
        available.Add(placementId);
        Debug.Log("[Vungle] Placement " + placementId + " prepared");
        onPlacementPreparedEvent?.Invoke(placementId, null);
    }

    public static bool isAdvertAvailable(string placementId) => available.Contains(placementId);

    public static void playAd(string placementId)
    {
        if (!available.Remove(placementId))
        {
            Debug.Log("[Vungle] Placement " + placementId + " not available, not played");
            return;
        }
        Debug.Log("[Vungle] Played " + placementId + " to the end");
        onAdFinishedEvent?.Invoke(placementId, new AdFinishedEventArgs { IsCompletedView = true });
    }
}
