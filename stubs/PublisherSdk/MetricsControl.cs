// Stand-in for the publisher SDK's MetricsControl. The metrics service is not rebuilt: what it is
// given is kept in Received, one line per call, and written to the log. Init keeps the object
// across scene loads.
using System.Collections.Generic;
using UnityEngine;

public class MetricsControl : FENSANORMonoSingleton<MetricsControl>
{
    public List<string> Received = new List<string>();

    public void Init()
    {
        DontDestroyOnLoad(gameObject);
        Keep("Init");
    }

    public void SetPlayerIdentifier(long playerId)
    {
        Keep("SetPlayerIdentifier " + playerId);
    }

    public void LogSession(int score, int seconds, int height, int gems, int modeOfDeath)
    {
        Keep("LogSession score=" + score + " seconds=" + seconds + " height=" + height
            + " gems=" + gems + " modeOfDeath=" + modeOfDeath);
    }

    private void Keep(string entry)
    {
        Received.Add(entry);
        Debug.Log("MetricsControl: " + entry);
    }
}
