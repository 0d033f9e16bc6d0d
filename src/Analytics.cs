/*
 * Exposes a GoogleAnalyticsV4 component on the same object through static calls. Awake caches this
 * instance and the component, and Start opens a session. LogEvent and LogScreen forward to that
 * cached component, so they can only be used once Awake has run.
 */
using UnityEngine;

public class Analytics : MonoBehaviour
{
    public enum Screen
    {
        MainMenu,
        Shop,
        Achievements,
        Gameplay,
        Checkpoint,
        Result

    }

    static Analytics instance;
    GoogleAnalyticsV4 gav4;

    void Awake()
    {
        instance = this;
        gav4 = GetComponent<GoogleAnalyticsV4>();
    }

    void Start()
    {
        gav4.StartSession();
    }

    public static void LogEvent(string eventCategory, string eventAction, string eventLabel = "", int value = -1)
    {
        instance.gav4.LogEvent(eventCategory, eventAction, eventLabel, value);
    }

    public static void LogScreen(Screen screen)
    {
        // The screen is sent by its enum member name, so renaming a member changes the logged
        // screen name.
        instance.gav4.LogScreen(screen.ToString());
    }
}
