/*
 * Runs a pointer-driven test of a timed state machine: holding charges a bar, releasing starts a
 * timed shot, wait and found sequence, and a press during found starts a timed fight that presses
 * shorten. Each step is a coroutine that may chain into the next one. The most recently started
 * coroutine is kept in a single field so the pointer handlers can stop it before starting another.
 * Set_State shows every state on a label and prepends each change to an on-screen log.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class Play_Test : MonoBehaviour
{
    public float damage;

    public float time_shot;
    public float time_wait;
    public float time_found;
    public float time_initiate;
    public float time_done;

    public enum state { idle, charge, shot, wait, found, initiate, fight_idle, done };
    /// <summary>
    /// Starts as idle, the enum's first member, so the first press begins charging.
    /// </summary>
    state state_now;

    public Text text_state;
    public Text text_log;

    void Set_State(state targetState)
    {
        // Logging only on a real change keeps repeated calls out of the log, while the label is
        // refreshed on every call.
        if (state_now != targetState)
        {
            state_now = targetState;

            Add_Log("state:" + state_now);
        }

        text_state.text = state_now.ToString();
    }

    void Add_Log(string text)
    {
        MyDebug.print(text);
        text_log.text = text + "\n" + text_log.text;
    }

    IEnumerator coroutine;
    float charge_now;
    public Image bar_charge;
    public Image bar_life;
    public Image bar_time;

    float life_max = 100f;
    float time_max = 15f;

    float life_left;
    float time_left;

    IEnumerator IE_Charge()
    {
        Set_State(state.charge);

        charge_now = 0f;
        bar_charge.fillAmount = charge_now;

        while (charge_now < 1f)
        {
            // Halving deltaTime fills the bar in about two seconds; at 60 fps each frame adds
            // about 0.0083.
            charge_now += Time.deltaTime / 2f;
            bar_charge.fillAmount = charge_now;
            yield return null;
        }

        // The last frame can push the value past 1, so it is clamped. The state stays charge after
        // the loop until PointerUp starts the shot.
        charge_now = Mathf.Clamp01(charge_now);
        bar_charge.fillAmount = charge_now;
    }

    IEnumerator IE_Shot()
    {
        Set_State(state.shot);

        yield return new WaitForSeconds(time_shot);

        Set_State(state.wait);

        yield return new WaitForSeconds(time_wait);

        Set_State(state.found);

        yield return new WaitForSeconds(time_found);

        coroutine = IE_Done();

        StartCoroutine(coroutine);
    }

    IEnumerator IE_Initiate()
    {
        Set_State(state.initiate);

        yield return new WaitForSeconds(time_initiate);

        Set_State(state.fight_idle);

        time_left = time_max;
        life_left = life_max;

        bar_time.fillAmount = time_left / time_max;
        bar_life.fillAmount = life_left / life_max;

        // Life only drops from presses in fight_idle, so the fight ends when the 15-second timer
        // runs out or enough presses land, e.g. 10 presses with damage 10.
        while (time_left > 0f && life_left > 0f)
        {
            time_left -= Time.deltaTime;
            bar_time.fillAmount = time_left / time_max;
            yield return null;
        }

        coroutine = IE_Done();

        StartCoroutine(coroutine);
    }

    IEnumerator IE_Done()
    {
        Set_State(state.done);

        Add_Log(string.Format("time_left:{0} life_left:{1}", time_left, life_left));

        yield return new WaitForSeconds(time_done);

        // Done leads back into the shot sequence rather than idle, so the cycle repeats without a
        // new charge.
        coroutine = IE_Shot();

        StartCoroutine(coroutine);
    }

    public void PointerDown()
    {
        switch (state_now)
        {
            case state.idle:
                if(coroutine!=null)
                StopCoroutine(coroutine);

                coroutine = IE_Charge();

                StartCoroutine(coroutine);
                break;

            case state.found:
                if (coroutine != null)
                StopCoroutine(coroutine);

                coroutine = IE_Initiate();

                StartCoroutine(coroutine);
                break;

            case state.fight_idle:
                life_left -= damage;
                bar_life.fillAmount = life_left / life_max;
                break;
        }
    }

    public void PointerUp()
    {
        switch (state_now)
        {
            case state.charge:
                if (coroutine != null)
                StopCoroutine(coroutine);
                coroutine = IE_Shot();
                StartCoroutine(coroutine);
                break;

            // Releasing during wait stops the running shot sequence before found is reached and
            // returns to idle.
            case state.wait:
                if (coroutine != null)
                StopCoroutine(coroutine);
                Set_State(state.idle);
                break;
        }
    }

}
