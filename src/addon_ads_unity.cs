/*
 * Shows Unity Ads from one rewarded placement. Initialize starts the SDK with the game id, and
 * IsAdReady needs both initialization and a ready placement. Show stores the three callbacks in
 * fields and starts the ad, and OnShown later calls the one that matches the result. A second Show
 * before a result arrives replaces the stored callbacks.
 */
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class addon_ads_unity : IGarlicInterstitialAdInterface
{
    const string UNITYADS_ID = "YOUR_UNITY_ADS_GAME_ID";
    const string UNITYADS_ZONE = "rewardedshow";

    System.Action OnShowSuccess;
    System.Action OnShowSkipped;
    System.Action OnShowFailed;

    public void Initialize()
    {
        Advertisement.Initialize(UNITYADS_ID);
    }

    public bool IsAdReady {
        get
        {
            return
                Advertisement.isInitialized &&
                Advertisement.IsReady(UNITYADS_ZONE);
        }
    }
    public bool Show(System.Action OnShowSuccess, System.Action OnShowSkipped, System.Action OnShowFailed)
    {
        this.OnShowSuccess = OnShowSuccess;
        this.OnShowSkipped = OnShowSkipped;
        this.OnShowFailed = OnShowFailed;
        ShowOptions options = new ShowOptions();
        options.resultCallback = OnShown;

        //반환값 무시됨
        Advertisement.Show(UNITYADS_ZONE, options);

        // The ad plays asynchronously, so this always returns true and the real outcome only
        // reaches OnShown.
        return true;
    }

    void OnShown(ShowResult result)
    {
        // Define conditional logic for each ad completion status:
        switch (result)
        {
            case ShowResult.Failed:
                {
                    Debug.LogError("The ad failed to be shown.");
                    if (OnShowFailed != null)
                    {
                        OnShowFailed();
                    }
                }
                break;
            case ShowResult.Skipped:
                {
                    MyDebug.Log("The ad was skipped before reaching the end.");
                    // A skipped ad alerts the player before the skip callback runs.
                    ui.ins.alert.alert("alert_ad_fail", true);                    
                    if (OnShowSkipped != null)
                    {
                        OnShowSkipped();
                    }
                }
                break;
            case ShowResult.Finished:
                {
                    MyDebug.Log("The ad was successfully shown.");
                    Debug.Log("The ad was successfully shown."); //어드로그
                    if (OnShowSuccess != null)
                    {
                        OnShowSuccess();
                    }
                }
                break;
        }
        // This runs for every result, including Failed and Skipped, and releases the showing lock
        // that addon_ads sets before it asks for an ad.
        addon.ins.ads.showing = false; //돌아왓다.
        Refresher.UI.Invoke();
    }

}
