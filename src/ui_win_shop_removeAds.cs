/*
 * Keeps its panel visible only while the player's remove-ads setting is off, and rechecks on each
 * UI refresh event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_shop_removeAds : MonoBehaviour
{
    public GameObject panel;

    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            Refresh_UI();
        }
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }


    public void Refresh_UI()
    {
        panel.SetActive(!player.ins.setting.removeAd);
    }
}
