// Stand-in for the Google Analytics plug-in: no tracking service here, so each hit is kept in
// Hits and written to the console.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public readonly List<string> Hits = new List<string>();

    public void LogScreen(AppViewHitBuilder builder) { Record("screen " + builder.ScreenName); }
    public void LogEvent(EventHitBuilder builder) { Record("event " + builder.Category + "/" + builder.Action + "/" + builder.Label + "/" + builder.Value); }
    private void Record(string hit) { Hits.Add(hit); Debug.Log("[Analytics] " + hit); }
}

public class AppViewHitBuilder
{
    internal string ScreenName;
    public AppViewHitBuilder SetScreenName(string screenName) { ScreenName = screenName; return this; }
}

public class EventHitBuilder
{
    internal string Category, Action, Label;
    internal long Value;
    public EventHitBuilder SetEventCategory(string category) { Category = category; return this; }
    public EventHitBuilder SetEventAction(string action) { Action = action; return this; }
    public EventHitBuilder SetEventLabel(string label) { Label = label; return this; }
    public EventHitBuilder SetEventValue(long value) { Value = value; return this; }
}
