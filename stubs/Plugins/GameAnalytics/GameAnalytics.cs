// Stand-in for the GameAnalytics SDK: each event is logged with Debug.Log and kept in GA_Wrapper.events.
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static partial class GameAnalytics
    {
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Wrapper.GA_Wrapper.AddDesignEvent(eventName, eventValue);
        }
    }
}

namespace GameAnalyticsSDK.Wrapper
{
    public static partial class GA_Wrapper
    {
        // Events as "kind | field | field ...", oldest first.
        public static readonly List<string> events = new List<string>();

        /// <summary>
        /// Any event name is accepted and kept here; the real SDK validates design event IDs and
        /// drops any that fail.
        /// </summary>
        public static void AddDesignEvent(string eventName, float eventValue)
        {
            Add("design", eventName, eventValue);
        }

        public static void AddBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType)
        {
            Add("business", currency, amount, itemType, itemId, cartType);
        }

        public static void AddBusinessEventWithReceipt(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string store, string signature)
        {
            Add("business", currency, amount, itemType, itemId, cartType, receipt, store, signature);
        }

        static void Add(params object[] fields)
        {
            string e = string.Join(" | ", fields);
            events.Add(e);
            Debug.Log("[GameAnalytics] " + e);
        }
    }
}
