/*
 * Shows localized messages in a popup that grows from zero scale while fading in, waits, then
 * shrinks and fades out. A single coroutine handle, cor_alert, is reused, so a new alert or a
 * close replaces whatever animation is running. Setting pause blocks new alerts and closes a
 * visible one. Each Refresher.Initiate event hides the popup and restarts a tip loop. Whenever the
 * game has started and no alert, popup or pause is active, that loop shows a tip chosen by the tip
 * setting.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using System.Collections;

public class ui_alert : MonoBehaviour
{
    /// <summary>
    /// Seconds an alert stays at full size when no time is given.
    /// </summary>
    public float time_wait_default = 2f;

    public CanvasGroup myCanvas;
    public HyperText myText;
    private bool _pause;

    IEnumerator cor_alert;

    void Awake()
    {
        Reset_Scale();
        Refresher.Initiate.AddListener(Refresh_Init);
    }


    void Refresh_Init()
    {
        // Hides the popup at once and restarts the tip loop, stopping the old one first so only
        // one runs.
        if (cor_alert != null) StopCoroutine(cor_alert);
        isPlaying = false;
        Reset_Scale();

        if (cor_tip != null) StopCoroutine(cor_tip);
        cor_tip = IE_Tip();
        StartCoroutine(cor_tip);
    }

    public bool pause
    {
        get { return _pause; }
        set
        {
            // Turning pause on closes a visible alert; turning it off changes nothing on screen.
            if (value && !_pause)
                alert_close();
            _pause = value;
        }
    }

    public void alert(string code, bool isError, params object[] options)
    {
        // Unlike the other overloads this one skips the pause check here and relies on
        // start_alert's check.
        start_alert(stringFormat.get_language(code, options), time_wait_default, isError);
    }
    public void alert(string code, bool isError = true)
    {
        if (pause)
            return;
        start_alert(stringFormat.get_language(code), time_wait_default, isError);
    }
    public void alert(string code, float time, bool isError)
    {
        if (pause)
            return;
        start_alert(stringFormat.get_language(code), time, isError);
    }

    void start_alert(string text, float time, bool isError)
    {
        if (pause)
            return;
        // Only error alerts play the negative sound.
        if (isError)
            sound.ins.Play_Sfx("sfx_pop_neg");
        // A new alert replaces the running animation instead of waiting in a queue.
        if (cor_alert != null) 
            StopCoroutine(cor_alert);
        cor_alert = IE_Alert(text, time);
        StartCoroutine(cor_alert);
    }

    public void alert_close() {
        if (cor_alert != null) 
            StopCoroutine(cor_alert);
        // cor_alert is cleared only when this shrink finishes.
        cor_alert = IE_Alert_Close();
        StartCoroutine(cor_alert);
    }

    public bool isPlaying { get; private set; }

    IEnumerator IE_Alert(string text, float time)
    {
        isPlaying = true;
        // Restarting from zero scale makes a replacing alert grow in again.
        Reset_Scale();
        myText.text = text;
        while (!Set_Scale(1))
            yield return null;
        yield return new WaitForSeconds(time);
        // cor_alert is this coroutine, so alert_close stops it and starts the shrink; this is the
        // last step, so nothing is cut short.
        alert_close();
    }
    IEnumerator IE_Alert_Close()
    {
        while (!Set_Scale(0))
            yield return null;
        cor_alert = null;
        isPlaying = false;
    }

    bool Set_Scale(float scale_end)
    {
        // Eases scale and alpha together toward scale_end. At 60 fps the step factor is about
        // 0.167, so growing from 0 gives 0.167, then 0.306, and so on. The value snaps to the
        // target within 0.01, and the next call returns true.
        float scale_now = transform.localScale.x;
        // The exact comparison works because of the snap below.
        if (scale_now == scale_end)
            return true;

        float scale_far = Mathf.Lerp(scale_now, scale_end, Time.deltaTime * 10f);
        if (Mathf.Abs(scale_far - scale_end) < 0.01f)
            scale_far = scale_end;
        transform.localScale = Vector3.one * scale_far;
        myCanvas.alpha = scale_far;

        return false;
    }
    void Reset_Scale()
    {
        transform.localScale = Vector3.zero;
        myCanvas.alpha = 0;
    }

    /// <summary>
    /// Seconds between tip attempts.
    /// </summary>
    public float routine_time;
    /// <summary>
    /// Codes picked at random when the tip setting is 2.
    /// </summary>
    public string[] routine_codes;

    IEnumerator cor_tip;
    IEnumerator IE_Tip()
    {
        int num = routine_codes.Length;
        while (true)
        {
            // Each wait checks once per frame.
            while (!game.ins.started)
                yield return null;
            
            while (ui.ins.alert.isPlaying)
                yield return null;
            while (ui.ins.popup.isPlaying)
                yield return null;
            while (pause)
                yield return null;

            // Setting 1 shows a tip based on the game state: idle away from harbor, or asleep.
            // Setting 2 shows a random routine code. Any other value shows nothing, though the
            // wait below still runs.
            if (addon.ins.setting.tip == 1)
            {
                if (game.ins.state_now == game.state.idle && !player.ins.ship.isHarbor)
                    alert("alert_tip_fish_idle", 7, false);
                else if (game.ins.state_now == game.state.sleep)
					alert("alert_tip_sleep", 7, false);
            }
            else if (addon.ins.setting.tip == 2)
                alert(routine_codes[Random.Range(0, num)], 7, false);

            yield return new WaitForSeconds(routine_time);
        }
    }
}
