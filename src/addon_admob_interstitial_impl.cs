using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class addon_admob_interstitial_impl : IGarlicInterstitialAdInterface
{
    #region AdEvent
    EventHandler<System.EventArgs> OnInterstitialLoaded;
    EventHandler<System.EventArgs> OnInterstitialClosed;
    EventHandler<AdFailedToLoadEventArgs> OnInterstitialFailedToLoad;


    public addon_admob_interstitial_impl(Action<object, System.EventArgs> OnInterstitialLoaded, Action<object, AdFailedToLoadEventArgs> OnInterstitialFailedToLoad, Action<object, System.EventArgs> OninterstitialClosed)
    {
        this.OnInterstitialLoaded = (object o, System.EventArgs ea) =>
        {
            OnInterstitialLoaded(o, ea);
        };

        this.OnInterstitialClosed = (object o, System.EventArgs ea) =>
        {
            OninterstitialClosed(o, ea);
        };

        this.OnInterstitialFailedToLoad = (object o, AdFailedToLoadEventArgs afea) =>
        {
            OnInterstitialFailedToLoad(o, afea);
        };
    }
    #endregion




    public bool IsAdReady { get { return interstitial != null && interstitial.IsLoaded() == true; } }
    public InterstitialAd interstitial { get; private set; }


    public void Initialize()
    {
        //Nothing
    }

    public void RequestAd()
    {
        MonoBehaviour.print("Requsting Interstitial");
        string adUnitId = "";
#if UNITY_EDITOR
        adUnitId = "unused";
#elif UNITY_ANDROID
        adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
#elif UNITY_IPHONE
		adUnitId = "com.google.admob.unity.plugin.test.interstitial.unity";
#else
		adUnitId = "unexpected_platform";
#endif

        DestroyInterstitial();
        interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.        
        interstitial.OnAdLoaded += OnInterstitialLoaded;

        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += OnInterstitialFailedToLoad;

        // Called when the interstitial is closed.
        interstitial.OnAdClosed += OnInterstitialClosed;




        interstitial.LoadAd(CreateAdRequest());
    }

    AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public bool Show(Action OnShowSuccess = null, Action OnShowSkipped = null, Action OnShowFailed = null)
    {
        if ( player.ins.setting.removeAd || player.ins.character.base_rank <= rank_t.ant_min)
        {
            return false;
        }
        if (IsAdReady == true)
        {
            interstitial.Show();
            return true;
        }
        else
        {
            MyDebug.Log("Interstitial is not ready yet");
        }
        return false;
    }

    public void DestroyInterstitial()
    {
        if (interstitial != null)
        {
            interstitial.Destroy();
            interstitial = null;
        }
    }
}
