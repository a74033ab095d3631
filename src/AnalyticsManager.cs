using UnityEngine;

/// <summary>
/// Stand-in for an analytics service, which is not part of this game: each event is only written
/// to the console.
/// </summary>
public class AnalyticsManager
{
    public static AnalyticsManager instance = new AnalyticsManager();

    public void SendEvent(string category, string action, string label, int value)
    {
        Debug.Log("Analytics: " + category + " / " + action + " / " + label + " / " + value);
    }
}
