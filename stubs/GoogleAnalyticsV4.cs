// Stand-in for Google Analytics V4 for Unity (GoogleAnalyticsV4): prints each hit it would send.
using UnityEngine;

public class GoogleAnalyticsV4 {
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value) {
        Debug.Log("Analytics event: category '" + eventCategory + "', action '" + eventAction + "', label '" + eventLabel + "', value " + value);
    }

    public void LogScreen(string title) {
        Debug.Log("Analytics screen: '" + title + "'");
    }
}
