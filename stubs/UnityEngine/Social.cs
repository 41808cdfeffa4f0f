// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): no sign-in service exists here,
// so authentication answers false and scores are only logged.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
    }

    public interface IScore
    {
        string leaderboardID { get; set; }
        long value { get; set; }
        void ReportScore(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public string userName => "";
            public string id => "";
            public bool isFriend => false;
            public bool authenticated => false;
            public bool underage => false;
            public IUserProfile[] friends => Array.Empty<IUserProfile>();
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social: sign-in requested; no sign-in service on this player, answering false");
                callback?.Invoke(false);
            }
            public void Authenticate(Action<bool, string> callback)
            {
                Debug.Log("Social: sign-in requested; no sign-in service on this player, answering false");
                callback?.Invoke(false, "no sign-in service");
            }
        }

        private static readonly LocalUser s_User = new LocalUser();
        public static ILocalUser localUser => s_User;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Social: ReportScore {score} to leaderboard '{board}' (not signed in: not sent)");
            callback?.Invoke(false);
        }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log($"Social: ReportProgress {achievementID} {progress} (not signed in: not sent)");
            callback?.Invoke(false);
        }
        public static void ShowLeaderboardUI() => Debug.Log("Social: ShowLeaderboardUI (no sign-in service: nothing shown)");
        public static void ShowAchievementsUI() => Debug.Log("Social: ShowAchievementsUI (no sign-in service: nothing shown)");
    }
}
