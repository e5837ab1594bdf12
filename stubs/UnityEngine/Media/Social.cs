// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): it forwards to the active platform, which a plug-in sets.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms {
    public interface ILocalUser {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine {
    public static class Social {
        // No platform until a plug-in activates one; until then reports fail and the UI calls do nothing.
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else if (callback != null) callback(false);
        }

        public static void ShowAchievementsUI() {
            if (Active != null) Active.ShowAchievementsUI();
        }

        public static void ShowLeaderboardUI() {
            if (Active != null) Active.ShowLeaderboardUI();
        }
    }
}
