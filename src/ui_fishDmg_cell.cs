/*
 * Shows one floating damage number. Play sets the start position and text, wrapping crits in a
 * yellow tag, then restarts the movement coroutine. The coroutine plays the activation animation
 * for 0.4 s, then drifts the number by a fixed random offset each frame for the parent's time, and
 * finally hands the cell back to the parent pool.
 */
using UnityEngine;
using System.Collections;

using Candlelight.UI;

public class ui_fishDmg_cell : MonoBehaviour
{
	ui_fishDmg _myParent;
	/// <summary>
	/// Finds the owning ui_fishDmg on first use and caches it.
	/// </summary>
	ui_fishDmg myParent
	{
		get
		{
			if(_myParent == null)
			{
				_myParent = GetComponentInParent<ui_fishDmg>();
			}
			return _myParent;
		}
	}

	public HyperText text_dmg;
	public Animator myAnim;

	IEnumerator cor;



	public void Play(double dmg,Vector3 pos_start,bool isCrit)
	{
       transform.position = pos_start;

       if(!isCrit)
       {
	   		text_dmg.text = stringFormat.bigNum_toString(dmg);
       }
       else
       {
		   text_dmg.text = string.Format("<yellow>{0}</yellow>",stringFormat.bigNum_toString(dmg));
       }

       // Stops any earlier run so a reused cell never moves under two coroutines.
       if(cor!=null)
           StopCoroutine(cor);
       cor = IE_Play();
       StartCoroutine(cor);
	}

	IEnumerator IE_Play()
	{
		// Each number gets its own random vertical and horizontal speed from the parent's ranges.
		float _power_ver = myParent.power_ver + Random.Range(myParent.power_ver_min,myParent.power_ver_max);
		float _power_hor = Random.Range(-myParent.power_hor,myParent.power_hor);

		float _time = myParent.time;

		myAnim.SetBool("activated",true);
		yield return new WaitForSeconds(0.4f);

		myAnim.SetBool("activated",false);

		while(_time > 0)
		{
			transform.position += new Vector3(_power_hor,_power_ver,0);

			yield return null;
			_time -= Time.deltaTime;
		}

		myParent.Set_using_to_pool(this);
	}
}
