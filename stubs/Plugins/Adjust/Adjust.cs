// Stand-in for the Adjust SDK (com.adjust.sdk.Adjust, AdjustEvent), with the first commit's
// AdjustEnvironment in src/com/adjust/sdk: no server is reached; it logs each tracked event token.
using UnityEngine;

namespace com.adjust.sdk
{
    public class AdjustEvent
    {
        internal readonly string eventToken;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }
    }

    public static class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            Debug.Log("Adjust: trackEvent token=" + (adjustEvent == null ? "(none)" : adjustEvent.eventToken));
        }
    }
}
