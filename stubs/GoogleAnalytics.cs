// Stand-in for the Google Analytics plug-in: prints each hit instead of sending it.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance { get; private set; }

    void Awake() { Instance = this; }

    void OnDestroy() { if (Instance == this) Instance = null; }

    public void LogScreen(string title) { Debug.Log("GoogleAnalytics.LogScreen " + title); }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalytics.LogEvent " + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value);
    }
}
