// Stand-in for the sign-in and achievements service (Google Play Games / Game Center) behind addon.ins.social: a local player signs in (the account named by GAME_PLAYER_ID, else the process's user); achievement progress and leaderboard calls are kept.
using System;
using System.Collections.Generic;
using UnityEngine;

public class addon_social : MonoBehaviour
{
    public bool isConnected { get; private set; }
    public new string id { get; private set; }
    public string nickname { get; private set; }

    /// <summary>
    /// Best progress (0..100) reported per achievement id (the Google Play id).
    /// </summary>
    public readonly Dictionary<string, int> achievements = new Dictionary<string, int>();

    /// <summary>
    /// The level leaderboard is updated by a call that carries no score, so only the calls are kept.
    /// </summary>
    public int leaderboard_lv_num { get; private set; }

    // Signs in silently at start, as the store's game service does.
    public void Initialize()
    {
        SignIn();
    }

    // The local player is the account GAME_PLAYER_ID names, else the one the process runs under.
    public void SignIn()
    {
        if (isConnected)
            return;
        string user = Environment.GetEnvironmentVariable("GAME_PLAYER_ID");
        if (string.IsNullOrEmpty(user))
            user = Environment.UserName;
        if (string.IsNullOrEmpty(user))
            user = "player";
        nickname = user;
        id = "local_" + user;
        isConnected = true;
        Debug.Log("addon_social--SignIn " + id);
    }

    public void Achievement_progress(string gpgsId, string gcId, int pct)
    {
        if (!isConnected || string.IsNullOrEmpty(gpgsId))
            return;
        pct = Math.Max(0, Math.Min(100, pct));
        int best;
        if (!achievements.TryGetValue(gpgsId, out best) || pct > best)
            achievements[gpgsId] = pct;
    }

    public void Leaderboard_score_Lv()
    {
        if (!isConnected)
            return;
        leaderboard_lv_num++;
    }
}
