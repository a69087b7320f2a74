// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK): the design events the game
// sends are kept in a list and logged instead of being sent to the analytics service.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> DesignEvents = new List<string>();

        public static void NewDesignEvent(string eventName)
        {
            DesignEvents.Add(eventName);
            Debug.Log("GameAnalytics design event: " + eventName);
        }
    }
}
