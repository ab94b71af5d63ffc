/*
 * Each frame, shows the rampage panel and particles while the rampage level is above zero, with
 * the bar showing the remaining time.
 */
using UnityEngine;
using UnityEngine.UI;

using Candlelight;
using Candlelight.UI;

public class ui_center_rampage : MonoBehaviour
{
	public GameObject panel;
	public GameObject particle;

	public Image img_rampage;
	public HyperText text_rampage;



	void Update()
	{
		panel.SetActive((int)game.ins.character.rampage_lv>0);
		particle.SetActive((int)game.ins.character.rampage_lv>0);

		if((int)game.ins.character.rampage_lv>0)
		{
			// Fraction of the full duration left, for example half of RAMPAGE_TIME gives 0.5.
			img_rampage.fillAmount = (float)game.ins.character.rampage_time / game_character.RAMPAGE_TIME;
			text_rampage.text = game.ins.character.rampage_lv.ToString();
		}
	}
}
