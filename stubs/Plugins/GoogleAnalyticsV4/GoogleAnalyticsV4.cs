// Stand-in for the Google Analytics v4 plug-in: each hit is logged with Debug.Log and kept in `hits`.
using System.Collections.Generic;
using UnityEngine;

public partial class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;

    // Hits as "screen | title" or "event | category | action | label | value", oldest first.
    [System.NonSerialized] public List<string> hits = new List<string>();

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Hit("screen", title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Hit("event", eventCategory, eventAction, eventLabel, value);
    }

    void Hit(params object[] fields)
    {
        string hit = string.Join(" | ", fields);
        hits.Add(hit);
        Debug.Log("[GoogleAnalytics] " + hit);
    }
}
