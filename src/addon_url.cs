using UnityEngine;

/// <summary>
/// Opens links outside the game: plain web pages and this game's store page.
/// </summary>
public class addon_url : MonoBehaviour
{
    public void Open(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// The store page is found by the app's bundle id: the Play Store app on Android, its web page
    /// elsewhere.
    /// </summary>
    public void Open_Market()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Open("market://details?id=" + Application.identifier);
        }
        else
        {
            Open("https://play.google.com/store/apps/details?id=" + Application.identifier);
        }
    }
}
