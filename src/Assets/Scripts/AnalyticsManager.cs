/*
 * Singleton that passes events and screen views to GoogleAnalyticsV4. Events are always sent with
 * an empty label and a value of 0.
 */
using UnityEngine;

public class AnalyticsManager : MonoBehaviour {

    public static AnalyticsManager instance;

    void Awake()
    {
        if (instance != null)
            return;
        instance = this;
    }

    public void CreateEvent(string Category, string Name)
    {
        GoogleAnalyticsV4.instance.LogEvent(Category, Name, string.Empty, 0);
    }

    public void CreateScreen(string Name)
    {
        GoogleAnalyticsV4.instance.LogScreen (Name);
    }
}
