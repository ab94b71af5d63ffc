/*
 * Shows the charge state of the place_special_002 entry: a countdown while charge time remains, or
 * else a ready text with the configured rate as a percentage. It refreshes on enable and on every
 * UI and Sec event while enabled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class prefab_place_special_002 : MonoBehaviour
{
    public Transform pos_effect;

    public Candlelight.UI.HyperText text_time;
    public Candlelight.UI.HyperText text_ready;
    int time_left;

    /// <summary>
    /// The dictionary lookup runs on every access; a missing key throws instead of returning null.
    /// </summary>
    public player_place_element myPlace { get { return player.ins.place.dic["place_special_002"]; } }

    void OnEnable()
    {
        Refresher.UI.AddListener(this.Refresh);
        Refresher.Sec.AddListener(this.Refresh);
        this.Refresh();
    }

    void OnDisable()
    {
        Refresher.UI.RemoveListener(this.Refresh);
        Refresher.Sec.RemoveListener(this.Refresh);
    }

    void Refresh()
    {
        this.time_left = myPlace.charge_time_left;
        if (time_left > 0)
        {
            this.text_time.gameObject.SetActive(true);
            this.text_ready.gameObject.SetActive(false);
            this.text_time.text = stringFormat.sec_toTime(time_left);
        }
        else
        {
            this.text_time.gameObject.SetActive(false);
            this.text_ready.gameObject.SetActive(true);

            float value = data.ins.setting.place_special_002_rate;
            // Example: a rate of 0.25 gives "25<size=30>%</size>", with the percent sign drawn
            // smaller through the rich-text size tag.
            this.text_ready.text = string.Format("{0}<size=30>%</size>", value * 100f);
        }
    }

    public void Help()
    {
        ui.ins.popup.Add_tutorial("tutorial_special_002");
    }
}
