// Stand-in for the Google Play Games plug-in's platform (GooglePlayGames.PlayGamesPlatform): a local player who signs in at once, achievement reports recorded in a file, saved games as files; no network.
using System;
using System.Globalization;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform(new PlayGamesClientConfiguration.Builder().Build());
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform(configuration);
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        readonly LocalPlayer player = new LocalPlayer();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration)
        {
            SavedGame = new LocalSavedGameClient(player, configuration.IsSavedGameEnabled);
            RealTime = new LocalRealTimeClient();
        }

        // Each report is one line "<achievement id> <progress>" in this file.
        public static string AchievementsFile { get { return Path.Combine(Application.persistentDataPath, "achievements.txt"); } }

        public ILocalUser localUser { get { return player; } }

        public ISavedGameClient SavedGame { get; }

        public IRealTimeMultiplayerClient RealTime { get; }

        public void SignOut()
        {
            player.authenticated = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool done = player.authenticated;
            if (done)
            {
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(AchievementsFile, achievementID + " " + progress.ToString(CultureInfo.InvariantCulture) + "\n");
                if (DebugLogEnabled) Debug.Log("Achievement reported: " + achievementID + " " + progress);
            }
            if (callback != null) callback(done);
        }

        public void ShowAchievementsUI()
        {
            Debug.Log("Achievements: " + (File.Exists(AchievementsFile) ? File.ReadAllText(AchievementsFile) : "none"));
        }

        public void ShowLeaderboardUI()
        {
            Debug.Log("Leaderboard: no scores on this machine");
        }

        sealed class LocalPlayer : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                if (callback != null) callback(true);
            }
        }
    }

    // Holds the conflict rule the saved-game client is opened with; one file per name here, so there is never a conflict to resolve.
    public static class SavedGame
    {
        public enum ConflictResolutionStrategy { UseLongestPlaytime, UseMostRecentlySaved }
    }
}
