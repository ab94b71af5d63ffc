/*
 * Shows the character's level, exp progress, play time and haste icon. It listens for UI refreshes
 * only while enabled. Refresh sets the exp target and text, and Update eases the bar and rewrites
 * the time every frame.
 */
using UnityEngine;
using UnityEngine.UI;

using Candlelight;
using Candlelight.UI;

public class ui_character : MonoBehaviour
{
// ## UI Setting ## //
	public Image bar_exp;
	public HyperText text_lv;
	public HyperText text_exp;
	public HyperText text_time;

    public GameObject icon_up;
// ## //



// ## Private ## //
	float exp_target;
// ## //





	void OnEnable()
	{
		Refresher.UI.AddListener(Refresh);

		// Refreshes at once on enable, so the panel doesn't wait for the next UI refresh.
		if(player.isLoaded)
		{
			Refresh();
		}
	}

	void OnDisable()
	{
        Refresher.UI.RemoveListener(Refresh);
	}

	void Refresh()
	{
		// At or above the current level cap, the bar is full and shows "Max".
		if((int)player.ins.character.lv >= player.ins.status.overLv_max_now())
		{
			exp_target = 1;
			text_exp.text = "Max";
		}
		else
		{
			// Example: 30 of 120 exp gives 0.25, shown as "25.0 %".
			double _rate = (float)player.ins.character.exp/player.ins.character.exp_need;
			exp_target = Mathf.Clamp01((float)_rate);

			text_exp.text = string.Format("{0:f1} %",exp_target*100);
		}

		text_lv.text = player.ins.character.lv.ToString();
	}

	void Update()
	{
		if(!player.isLoaded) return;

		if(bar_exp.fillAmount != exp_target)
		{
			// Closes about 10×deltaTime of the gap each frame.
			bar_exp.fillAmount = Mathf.Lerp(bar_exp.fillAmount,exp_target,Time.deltaTime*10);
		}




		text_time.text = stringFormat.sec_toTime((int)(double)player.ins.time.passed,false);
		icon_up.SetActive(player.ins.skill.dic[data.ins.skill.haste].isOn);
	}
}
