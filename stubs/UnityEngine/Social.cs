// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): no sign-in service exists here,
// so scores are only logged.
using System;

namespace UnityEngine.SocialPlatforms
{
    // SplashEffect names this namespace in a using directive; a referenced assembly carries a namespace only
    // through a type in it, so this one type stays (nothing uses its members, so it has none).
    public interface IUserProfile
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Social: ReportScore {score} to leaderboard '{board}' (not signed in: not sent)");
            callback?.Invoke(false);
        }
        public static void ShowLeaderboardUI() => Debug.Log("Social: ShowLeaderboardUI (no sign-in service: nothing shown)");
    }
}
