// Stand-in for the GameAnalytics Unity SDK (GameAnalyticsSDK.GameAnalytics): Initialize only records
// and prints that it ran; no events are sent anywhere.
using System;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static bool Initialized;

        public static void Initialize()
        {
            Initialized = true;
            Console.WriteLine("[GameAnalytics] initialized");
        }
    }
}
