// Stand-in for the publisher SDK's AnalyticsControl. The analytics service is not rebuilt: what
// it is given is kept in Received, one line per call, and written to the log. Init keeps the
// object across scene loads.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsControl : FENSANORMonoSingleton<AnalyticsControl>
{
    public List<string> Received = new List<string>();

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        Keep("Init");
    }

    public void TrackEvent(string eventURI, string param)
    {
        Keep("TrackEvent " + eventURI + " " + param);
    }

    public void SendData()
    {
        Keep("SendData");
    }

    public void SetPlayerIdentifier(long playerId)
    {
        Keep("SetPlayerIdentifier " + playerId);
    }

    private void Keep(string entry)
    {
        Received.Add(entry);
        Debug.Log("AnalyticsControl: " + entry);
    }
}
