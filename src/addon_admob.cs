using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class addon_admob : MonoBehaviour
{
    BannerView banner;

    public TextAsset txt_exceptions;

    public void Initialize()
    {
        if (SystemInfo.deviceModel.Contains("SHV-E300"))
        {
            MyDebug.Log("ADMOB_EXCEPTION:" + SystemInfo.deviceModel);
        }

        //sdk4.x banner part
        string adUnitId = "";

#if UNITY_EDITOR
        adUnitId = "unused";
#elif UNITY_ANDROID
        adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
#elif UNITY_IPHONE
		adUnitId = "unused";
#endif

        AdSize adaptiveSize = new AdSize(320, 45);


        banner = new BannerView(adUnitId, adaptiveSize, AdPosition.Bottom);
        banner.OnAdLoaded += OnAdLoaded;
        banner.OnAdFailedToLoad += OnAdFailedToLoad;

        AdRequest request = new AdRequest.Builder().Build();

        banner.LoadAd(request);
    }

    public void Show()
    {
        cam.ins.Set_Admob(true);
        if (banner != null)
        {
            banner.Show();
        }
    }

    public void Hide()
    {                
        cam.ins.Set_Admob(false);
        if (banner != null)
        {
            banner.Hide();
        }
    }

    private void OnAdLoaded(object sender, EventArgs args)
    {
        MyDebug.Log(args);
    }

    private void OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MyDebug.Log(args.Message);
    }
}
