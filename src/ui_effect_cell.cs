/*
 * Animates one flying icon in two legs. The icon appears at the start point, waits a random delay
 * of up to 0.3 s, drifts to a random point within one unit of the start, pauses 0.2 s, then eases
 * to the end point. Each leg moves a fraction Time.deltaTime·8 of the remaining distance per frame
 * until it is within 0.01. It then clears its animator flag and, 0.3 s later, returns itself to
 * ui.ins.effect's pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_effect_cell : MonoBehaviour
{
    #region "屬性"
    public Image myImg;
    public Animator myAnim;
    #endregion
    #region "檢視端連結"
    #endregion
    #region "事件"
    IEnumerator cor;
    #endregion

    #region "事件方程式"
    public void Play(Sprite icon,Vector3 pos_start,Vector3 pos_end)
    {
        myImg.sprite = icon;
        Play(pos_start,pos_end);
    }

    void Play(Vector3 pos_start, Vector3 pos_end)
    {
        // Stopping the previous run keeps a reused cell from having two coroutines moving it at
        // once.
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = IE_Play(pos_start, pos_end);
        StartCoroutine(cor);
    }

    IEnumerator IE_Play(Vector3 pos_start, Vector3 pos_end)
    {
        Vector3 temp_particalPos = pos_start;
        transform.position = temp_particalPos;
        myAnim.SetBool("activated", true);
        yield return new WaitForSeconds(Random.Range(0, 0.3f));

        sound.ins.Play_Sfx("sfx_pop_pos");
        // The random offset lies only in x and y, so the drift stays in the canvas plane.
        temp_particalPos += randomInCircle;

        while (Vector3.Magnitude(temp_particalPos - transform.position) > 0.01f)
        {
            transform.position = Vector3.Lerp(transform.position, temp_particalPos,Time.deltaTime*8);
            yield return null;
        }
        
        yield return new WaitForSeconds(0.2f);
        sound.ins.Play_Sfx("sfx_swing_high");
        temp_particalPos = pos_end;
        while (Vector3.Magnitude(temp_particalPos - transform.position) > 0.01f)
        {
            transform.position = Vector3.Lerp(transform.position, temp_particalPos, Time.deltaTime*8);
            yield return null;
        }

        myAnim.SetBool("activated", false);
        yield return new WaitForSeconds(0.3f);
        // Handing the cell back last means the pool only regains it after the fade-out wait.
        ui.ins.effect.Set_using_to_pool(this);
    }

    #endregion

    #region "輔助方程式"
    private Vector3 randomInCircle
    {
        get
        {
            Vector2 temp = Random.insideUnitCircle;
            return new Vector3(temp.x, temp.y, 0);
        }
    }

    #endregion
}
