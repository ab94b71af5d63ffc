/*
 * Asks for an app review at most num_max times, at least time_term seconds of loaded play apart;
 * Update only counts the timer down, and Show must be called from elsewhere. The prompt count is
 * saved to PlayerPrefs on quit and pause. With 900 and 3, a call after fifteen minutes prompts and
 * resets the timer, and a fourth prompt never appears.
 */
using UnityEngine;
using SimpleJSON_Ex;

public class addon_review : MonoBehaviour {
    public float time_term = 900f;
    public int num_max = 3;
    float time_left;
    int num;
    bool isloaded;

    private void Awake()
    {
        time_left = time_term;
        num = PlayerPrefs.GetInt("addon_review_num");
        isloaded = true;

        Refresher.Initiate.AddListener(Refresh_init);
    }

    void Refresh_init()
    {
        if (player.ins.setting.reviewed)
            num = num_max;
    }

    private void OnApplicationQuit()
    {
        if (!isloaded) return;

        PlayerPrefs.SetInt("addon_review_num", num);
        PlayerPrefs.Save();
    }

    private void OnApplicationPause()
    {
        if (!isloaded) return;

        PlayerPrefs.SetInt("addon_review_num", num);
        PlayerPrefs.Save();
    }

    private void Update()
    {
        if (!player.isLoaded) return;
        if (player.ins.setting.reviewed) return;

        if (time_left > 0)
            time_left -= Time.deltaTime;
    }

    /// <summary>
    /// A reviewed player is excluded here as well as in Update.
    /// </summary>
    public void Show()
    {
        if (time_left > 0) return;
        if (num >= num_max) return;
        if (player.ins.setting.reviewed) return;

        time_left = time_term;
        num++;
        ui.ins.warning.Add("warning_reviewApp", "sure", "later", delegate {
            player.ins.setting.Set_Reviewed();
        });
    }
}
