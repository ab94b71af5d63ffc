using UnityEngine;

/// <summary>
/// Holds every add-on (ads, store, analytics, sign-in, server, settings) and brings them up in
/// order. It sits on the GameObject "Addon", where the iOS marketing SDK sends its callbacks.
/// </summary>
public class addon : MonoBehaviour
{
    public static addon ins;

    public addon_admob admob;
    public addon_admob_interstitial admob_interstitial;
    public addon_ads ads;
    public addon_android android;
    public addon_eu_gdpr eu_gdpr;
    public addon_facebook facebook;
    public addon_fontchanger font_changer;
    public addon_gc gc;
    public addon_iap iap;
    public addon_igaworks igaworks;
    public addon_ralvaren ralvaren;
    public addon_review review;
    public addon_sendbird sendbird;
    public addon_setting setting;
    public addon_social social;
    public addon_url url;
    public addon_www www;

    void Awake()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            // Removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    /// <summary>
    /// Called once by Main after the EU consent check. Sign-in comes first so that the store and the
    /// server calls that need an account find one; the Android permission check runs alongside.
    /// </summary>
    public void Initialize()
    {
#if UNITY_ANDROID
        if (Application.platform == RuntimePlatform.Android)
        {
            StartCoroutine(android.IE_Check());
        }
#endif

        social.Initialize();
        facebook.Initialize();
        igaworks.Initialize();
        iap.Initialize();
        ads.Initialize();
        admob.Initialize();
    }
}
