// Stands in for the Google Play Games plugin's social platform: sign-in always succeeds, and reported
// achievements and scores are kept here instead of being sent to Google's servers.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>Activate makes a fresh platform when the current one is not Social.Active (after PlayerLoop.Reset).</summary>
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;

        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform());

        /// <summary>HOST: the last progress reported, or the steps added up, for each achievement id.</summary>
        public IReadOnlyDictionary<string, double> Achievements => achievements;

        /// <summary>HOST: the last score reported to each leaderboard id.</summary>
        public IReadOnlyDictionary<string, long> Scores => scores;

        public ILocalUser localUser => this;

        public bool authenticated { get; private set; }

        public static PlayGamesPlatform Activate()
        {
            if (Social.Active != instance)
                instance = new PlayGamesPlatform();
            Social.Active = instance;
            Log("Activated");
            return instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            Authenticate((ok, error) => callback?.Invoke(ok));
        }

        public void Authenticate(Action<bool, string> callback)
        {
            authenticated = true;
            Log("Signed in");
            callback?.Invoke(true, null);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (authenticated)
                achievements[achievementID] = progress;
            Report("ReportProgress " + achievementID + " = " + progress, callback);
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            if (authenticated)
                achievements[achievementID] = (achievements.TryGetValue(achievementID, out double done) ? done : 0) + steps;
            Report("IncrementAchievement " + achievementID + " by " + steps, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (authenticated)
                scores[board] = score;
            Report("ReportScore " + board + " = " + score, callback);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("[Play Games] Achievements: " + string.Join(", ", achievements));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("[Play Games] Leaderboards: " + string.Join(", ", scores));
        }

        void Report(string what, Action<bool> callback)
        {
            Log(what + (authenticated ? "" : " refused: not signed in"));
            callback?.Invoke(authenticated);
        }

        static void Log(string message)
        {
            if (DebugLogEnabled)
                Debug.Log("[Play Games] " + message);
        }
    }
}
