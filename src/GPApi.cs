/*
 * Wraps the Unity Social API and the Google Play Games plugin to handle sign-in, open the
 * achievements and leaderboards screens, and report achievement progress and leaderboard scores.
 * Every method is static. Login makes Play Games the platform behind the static Social calls. The
 * two UI methods fall back to Login when the local user is not signed in. Every result callback is
 * empty, so success or failure of a report is not acted on.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

using UnityEngine;

public class GPApi : MonoBehaviour
{
    public static void Login()
    {
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate must run before Authenticate so that Social.localUser and the later Social
        // calls are routed to Play Games.
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(OnAuthenticate);
    }

    void OnEnable()
    {
        // Keeps this component's GameObject alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }

    void InvitationDelegate(GooglePlayGames.BasicApi.Multiplayer.Invitation invitation, bool shouldAutoAccept)
    {
    }

    void MatchDelegate(GooglePlayGames.BasicApi.Multiplayer.TurnBasedMatch match, bool shouldAutoLaunch)
    {
    }

    static void OnAuthenticate(bool success, string str)
    {
    }

    public static void ShowAchievements()
    {
        // When the user is not signed in, the screen is not opened; only a login starts, and the
        // user has to tap again once it succeeds.
        if (Social.localUser.authenticated == true)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Login();
        }
    }

    public static void ShowLeaderboars()
    {
        if (Social.localUser.authenticated == true)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            Login();
        }
    }

    public static void SubmitAchievementLevelComplete_25()
    {
        // A progress of 100 marks a standard achievement as fully unlocked.
        Social.ReportProgress("ACHIEVEMENT_LEVEL_COMPLETE_25_ID", 100.0f, (bool b) =>
        {
        });
    }

    public static void SubmitAchievementLevelComplete_50()
    {
        Social.ReportProgress("ACHIEVEMENT_LEVEL_COMPLETE_50_ID", 100.0f, (bool b) =>
        {
        });
    }

    public static void SubmitAchievementLevelComplete_100()
    {
        Social.ReportProgress("ACHIEVEMENT_LEVEL_COMPLETE_100_ID", 100.0f, (bool b) =>
        {
        });
    }

    public static void SubmitAchievevementUseBooster()
    {
        // One booster use adds one step to all three tier ids at once, so every tier counts the
        // same use.
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_USE_10_BOOSTERS_ID", 1, (bool b) =>
        {
        });
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_USE_100_BOOSTERS_ID", 1, (bool b) =>
        {
        });
        PlayGamesPlatform.Instance.IncrementAchievement("ACHIEVEMENT_USE_1000_BOOSTERS_ID", 1, (bool b) =>
        {
        });
    }

    public static void SubmitAchievevementCompleteLevel()
    {
        Social.ReportProgress("ACHIEVEMENT_COMPLETE_LEVEL1_ID", 1, (bool b) =>
        {
        });
        Social.ReportProgress("ACHIEVEMENT_COMPLETE_LEVEL2_ID", 1, (bool b) =>
        {
        });
        Social.ReportProgress("ACHIEVEMENT_COMPLETE_LEVEL3_ID", 1, (bool b) =>
        {
        });
    }

    public static void SubmitAchievementFirtree()
    {
        Social.ReportProgress("ACHIEVEMENT_FIRTREE_ID", 1, (bool b) =>
        {
        });
    }

    public static void SubmitAchievementSnowman()
    {
        Social.ReportProgress("ACHIEVEMENT_SNOWMAN_ID", 100, (bool b) =>
        {
        });
    }

    public static void SubmitAchievementHidden()
    {
        Social.ReportProgress("ACHIEVEMENT_HIDDEN_ID", 100, (bool b) =>
        {
        });
    }

    public static void SubmitLeadersLevel()
    {
        // Reports the saved highest level reached as the score, not the level of the current run.
        Social.ReportScore(Vars.MaxLevelReached.Value, "LEADERBOARD_LEVEL_ID", (bool b) =>
        {
        });
    }

    public static void SubmitCollectCrystal()
    {
        // Reports the lifetime total of collected diamonds, not the amount from one run.
        Social.ReportScore(Vars.DiamondsTotalCollected.Value, "LEADERBOARD_TAKENSTONES_ID", (bool b) =>
        {
        });
    }
}
