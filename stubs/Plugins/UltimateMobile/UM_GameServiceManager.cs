// Stand-in for Ultimate Mobile's UM_GameServiceManager: no sign-in or server; scores are kept per leaderboard and printed.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

/// <summary>Game services: Connect, and SubmitScore keeping the last score of each leaderboard.</summary>
public class UM_GameServiceManager : Singleton<UM_GameServiceManager>
{
    readonly Dictionary<string, long> scores = new Dictionary<string, long>();

    public void Connect() => Debug.Log("Game services connected");

    public void SubmitScore(string leaderboardId, long score)
    {
        scores[leaderboardId] = score;
        Debug.Log("Score " + score + " submitted to " + leaderboardId);
    }

    /// <summary>The last score submitted to the leaderboard, 0 if none (not Ultimate Mobile's API: for the tests).</summary>
    public long GetScore(string leaderboardId) => scores.TryGetValue(leaderboardId, out long score) ? score : 0;
}
