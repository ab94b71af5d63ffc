/*
 * Shows a formatted countdown and turns the panel to face backward (180° on Y) while playing or
 * while time is left, easing back to zero rotation otherwise.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class prefab_place_special_001_time : MonoBehaviour
{
    public Candlelight.UI.HyperText text_time;
    string value_now;

    private Vector3 rot_back = new Vector3(0f, 180f, 0f);
    bool showTime;
    
    public void Set_timer_text(bool playing, int time)
    {
        this.showTime = (playing || time > 0) ? true : false;

        string value = stringFormat.sec_toTime(time);
        // The text is only reassigned when the formatted string changes, so a steady value does
        // not rebuild the text each call.
        if (value_now != value)
        {
            value_now = value;
            this.text_time.text = value_now;
        }
    }

    void Update()
    {
        Vector3 target = Vector3.zero;
        if (showTime)
        {
            target = rot_back;
        }
        if (transform.localEulerAngles != target)
        {
            // Each frame covers 3×deltaTime of the remaining angle, about 5% at 60 fps, so the
            // turn slows as it nears the target.
            this.transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, target, 3f * Time.deltaTime);
        }
    }
}
