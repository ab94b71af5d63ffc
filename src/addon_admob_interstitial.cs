/*
 * Runs the interstitial ad timer for non-China builds. Start builds the loader with three handlers
 * and arms a cooldown, Update counts it down and then asks the loader for a new ad, and the close
 * and failure handlers destroy the current ad and re-arm the cooldown. On China builds Start
 * returns before the loader is created, so each public entry point returns early there.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class addon_admob_interstitial : MonoBehaviour
{
    public float cooltime_now { get; private set; }
    public bool IsAdReady
    {
        get {
            if( Main.ins.BuildOptions.China_Build)
                return false;
            return ad_loader.IsAdReady; }
    }

    /// <summary>
    /// The cooldown is in seconds: 7 * 60 = 420, so a new request is considered about every seven
    /// minutes.
    /// </summary>
    const float COOLTIME = 7 * 60;
    addon_admob_interstitial_impl ad_loader;
    void Start()
    {
        if( Main.ins.BuildOptions.China_Build)
        {
            return;
        }        
        ad_loader = new addon_admob_interstitial_impl(OnInterstitialLoaded, OnInterstitialFailedToLoad, OnInterstitialClosed);
        cooltime_now = COOLTIME;
    }

    void Update()
    {
        if( Main.ins.BuildOptions.China_Build)
        {
            return;
        }
        if ( player.ins.setting.removeAd)
            return;

        if(cooltime_now > 0)
        {
            cooltime_now -= Time.deltaTime;
            return;
        }

        // This returns without resetting the cooldown, so the rank check repeats every frame until
        // the rank rises above ant_min.
        if(player.ins.character.base_rank <= rank_t.ant_min)
        {
            return;
        }

        if(ad_loader.IsAdReady == false)
        {
            ad_loader.RequestAd();
        }
        // The cooldown is re-armed even when an ad was already loaded, so no new request replaces
        // a ready ad.
        cooltime_now = COOLTIME;
    }

    private void OnInterstitialLoaded(object sender, System.EventArgs args)
    {
        MyDebug.Log("HandleInterstitialLoaded event received");
    }

    private void OnInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MyDebug.Log("HandleInterstitialFailedToLoad event received with message: " + args.Message);        
        ad_loader.DestroyInterstitial();

        cooltime_now = COOLTIME;
    }

    private void OnInterstitialClosed(object sender, System.EventArgs args)
    {
        MyDebug.Log("HandleInterstitialClosed event received");
        ad_loader.DestroyInterstitial(); //다음 준비

        cooltime_now = COOLTIME;
    }

    public void Debug_Force_Interstitial()
    {
        if( Main.ins.BuildOptions.China_Build)
        {
            return;
        }        
        bool show_success = ad_loader.Show();
        if(show_success == false)
        {
            ad_loader.RequestAd();
            ad_loader.interstitial.OnAdLoaded -= OnInterstitialLoaded;
            // RequestAd creates a new interstitial, so this debug handler is attached to that new
            // ad and shows it as soon as it loads.
            ad_loader.interstitial.OnAdLoaded += OnInterstitialLoaded_Debug;
        }
    }
    private void OnInterstitialLoaded_Debug(object sender, System.EventArgs args)
    {
        if( Main.ins.BuildOptions.China_Build)
        {
            return;
        }        
        print("HandleInterstitialLoaded event received");
        ad_loader.Show();
    }

    public void ShowInterstitial()
    {
        if( Main.ins.BuildOptions.China_Build)
        {
            return;
        }        
        ad_loader.Show();
    }
}
