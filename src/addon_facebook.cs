/*
 * Starts the Facebook SDK once, pauses or resumes game time when the SDK hides or shows the game,
 * and sends purchase and rank events built from data read from player.ins. The SDK has to be
 * initialized before the logging methods send anything.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class addon_facebook : MonoBehaviour
{
    bool mIsFaceBookActivation;

    public void Initialize()
    {
        if (mIsFaceBookActivation == false)
        {
            MyDebug.Log("Facebook:Start");
            // The flag is set before FB.Init, so later calls never initialize again, even when the
            // first initialization failed.
            mIsFaceBookActivation = true;
            FB.Init(InitCallback, OnHideUnity);
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            MyDebug.Log("Facebook:Success");
            FB.ActivateApp();
        }
        else
        {
            MyDebug.Log("Facebook:Fail");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Time.timeScale 0 freezes time-scaled updates while the game is hidden, and 1 restores
        // normal speed.
        if (!isGameShown)
        {
            // Pause the game - we want to stop the game running in the background.
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again.
            Time.timeScale = 1;
        }
    }

    public void LogPurchase(data_iap_element iap)
    {
        // The int cast drops any fractional part of the price, and the currency code passed here
        // is fixed.
        FB.LogPurchase((int)iap.price, "KRW");
    }

    public void LogRank()
    {
        Dictionary<string, object> LOG_PARAMS = new Dictionary<string, object>();
        LOG_PARAMS["play_time"] = player.ins.time.passed;
        LOG_PARAMS["base_rank"] = player.ins.character.base_rank;
        LOG_PARAMS["parallel_rank"] = player.ins.character.parallel_rank;

        FB.LogAppEvent("fb_mobile_rank_achieved", null, LOG_PARAMS);
    }

    public void LogRank(int rank_achieved)
    {
        Dictionary<string, object> LOG_PARAMS = new Dictionary<string, object>();
        LOG_PARAMS["play_time"] = player.ins.time.passed;
        LOG_PARAMS["level"] = player.ins.character.base_lv;

        // For rank_achieved 3 the event name becomes "Rank_3_reached".
        string rank_achieved_string = "Rank_" + rank_achieved + "_reached";
        FB.LogAppEvent(rank_achieved_string, null, LOG_PARAMS);
    }
}
