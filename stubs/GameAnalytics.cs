// Stand-in for the GameAnalytics SDK (GameAnalyticsSDK): an event counts, and is printed, only after
// Initialize.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        static bool initialized;

        public static void Initialize()
        {
            initialized = true;
            Debug.Log("[analytics] initialized");
        }

        public static void NewDesignEvent(string eventName) => Record("design " + eventName);

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03 = null) =>
            Record(status + " " + progression01 + ":" + progression02 + (progression03 == null ? "" : ":" + progression03));

        static void Record(string analyticsEvent)
        {
            // Events only go to the log here; the real SDK sends them to its service.
            if (initialized) Debug.Log("[analytics] " + analyticsEvent);
        }
    }
}
