// Stands in for the Google Analytics v4 Unity plugin: each hit is printed and kept instead of being sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    readonly List<string> hits = new List<string>();

    /// <summary>HOST: every hit this component has sent, in order.</summary>
    public IReadOnlyList<string> Hits => hits;

    public void StartSession()
    {
        Send("session start");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Send("event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogScreen(string title)
    {
        Send("screen " + title);
    }

    void Send(string hit)
    {
        hits.Add(hit);
        Debug.Log("[Analytics] " + hit);
    }
}
