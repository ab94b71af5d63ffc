/*
 * Drives one pop-up cell. Play stores a type and runs a two-second active animation. Click plays a
 * fail or success effect by type, then stops the cell. isPlaying stays true until
 * Anim_isPlaying_false resets it, so Play refuses new starts until the animator side reports the
 * end.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class prefab_place_special_001_cell : MonoBehaviour
{
    public Animator myAnim;

    [HideInInspector]
    public ObscuredInt type;

    private Coroutine playCoroutine;

    [HideInInspector]
    public bool isPlaying { get; private set; }

    /// <summary>
    /// Ignored while isPlaying is true, so repeated calls never restart or retype a running cell.
    /// </summary>
    public void Play(int type)
    {
        if (isPlaying == false)
        {
            this.isPlaying = true;
            this.type = type;
            this.playCoroutine = StartCoroutine(this.IE_Play());
        }
    }

    private IEnumerator IE_Play()
    {
        myAnim.SetInteger("type", this.type);
        myAnim.SetBool("active", true);
        sound.ins.Play_Sfx("sfx_pop_neg");

        // Counts two seconds down by frame time; then active is cleared, unless Click or Stop has
        // already ended the coroutine.
        float time = 2f;
        while (time > 0f)
        {
            yield return null;
            time -= Time.deltaTime;
        }
        myAnim.SetBool("active", false);
    }

    public void Click()
    {
        // A type of 0 is the fail case; every other type counts as success.
        if (type == 0)
        {
            sound.ins.Play_Sfx("sfx_fx_fail");
            anim.ins.particle.Play(this.transform.position + Vector3.back * 0.1f, (int)anim_particle.type.cell_fail);
        }
        else
        {
            sound.ins.Play_Sfx("sfx_pop_pos");
            anim.ins.particle.Play(this.transform.position + Vector3.back * 0.1f, (int)anim_particle.type.cell_success);
        }
        this.Stop();
    }

    /// <summary>
    /// Clears active and ends the coroutine but leaves isPlaying true; only Anim_isPlaying_false
    /// resets it.
    /// </summary>
    public void Stop()
    {
        myAnim.SetBool("active", false);
        this.stopGameplayCoroutine();
    }

    #region Anim
    /// <summary>
    /// Resets isPlaying so Play accepts the next call, and stops any coroutine still running.
    /// </summary>
    public void Anim_isPlaying_false()
    {
        isPlaying = false;
        this.stopGameplayCoroutine();
    }
    #endregion

    private void stopGameplayCoroutine()
    {
        if (this.playCoroutine != null)
        {
            StopCoroutine(this.playCoroutine);
            this.playCoroutine = null;
        }
    }
}
