// Stand-in for Google Analytics' GoogleAnalyticsV4 component (analytics stand-in: keeps what it is given; sends nothing).
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public string bundleVersion;

    /// <summary>Stand-in only: "start" / "stop" for each session call, in order.</summary>
    public List<string> StandInSessions = new List<string>();
    /// <summary>Stand-in only: each screen logged.</summary>
    public List<string> StandInScreens = new List<string>();
    /// <summary>Stand-in only: each event logged.</summary>
    public List<EventHitBuilder> StandInEvents = new List<EventHitBuilder>();

    public void StartSession()
    {
        StandInSessions.Add("start");
    }

    public void StopSession()
    {
        StandInSessions.Add("stop");
    }

    public void LogScreen(string title)
    {
        StandInScreens.Add(title);
    }

    public void LogEvent(EventHitBuilder builder)
    {
        StandInEvents.Add(builder);
    }
}
