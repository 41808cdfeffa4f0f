// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK.GameAnalytics), with the first commit's
// enums in src/GameAnalyticsSDK: no server is reached; it logs each event it is given.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        private static bool initialized;

        public static void Initialize()
        {
            initialized = true;
            Debug.Log("GameAnalytics: Initialize");
        }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics: design event " + eventName + " value=" + eventValue + NotInitializedNote());
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01,
            string progression02, string progression03, int score)
        {
            Debug.Log("GameAnalytics: progression event " + progressionStatus + " " + progression01 + ":"
                + progression02 + ":" + progression03 + " score=" + score + NotInitializedNote());
        }

        private static string NotInitializedNote()
        {
            return initialized ? string.Empty : " (not initialized: dropped)";
        }
    }
}
