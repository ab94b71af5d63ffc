/*
 * A sonar blip: when the pool activates it, it is placed by its offset from the ship and lights up
 * once the sweep reaches it. LateUpdate then fades it out.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ui_center_sonar_cell : SimplePool_element<data_hidden_element>
{
	public RectTransform rectTransform;
	public Image img_icon;


	override public void Instantiate()
	{
		StartCoroutine(IE_Sonar());
	}

	System.Collections.IEnumerator IE_Sonar()
	{
		// Dividing by sonar range puts targets inside range within -1..1. Scaling by half the
		// panel width puts the range edge at the panel edge: range 100, offset (50,0), width 200
		// gives (50,0).
		Vector2 _pos = (Data.position - player.ins.ship.position) / player.ins.status.sonar_distance;
		rectTransform.anchoredPosition = _pos*(ui.ins.center.sonar.rectTransform.rect.width/2);

		float _dis = player.ins.hidden.Get_Distance(Data);
		// A target at half range beeps after 0.5 s, matching a sweep that reaches the edge in one
		// second.
		yield return new WaitForSeconds(_dis / player.ins.status.sonar_distance);

		sound.ins.Play_Sfx("sfx_beep");

		Color _c = img_icon.color;
		_c.a = 0.8f;
		img_icon.color = _c;
	}

	void LateUpdate()
	{
		if(img_icon.color.a > 0)
		{
		       Color _color = img_icon.color;
		       _color.a = Mathf.Lerp(_color.a,0,Time.deltaTime/2);
		       // Snaps to zero so the fade stops instead of approaching 0 forever.
		       if(_color.a <= 0.001f)_color.a = 0;
		       img_icon.color = _color;
        }
	}
}
