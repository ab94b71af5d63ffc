using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Lets the player choose how many potions to spend on alchemy. Open must come first: it stores the
/// callback and the reward calculator, and OnSlider_potion calls the calculator on every slider
/// change.
/// </summary>
public class ui_win_alchemy : ui_win_base {

	Action<int> action;
	Func<int,List<CurNumPair>> reward_calculator;
	const int potion_max = 50;
	public Slider slider_potion;
	public Button button_play;
	public Text text_num;
	public Image img_reward;
	public Text text_reward;
	public data_tutorial_element tutorial;

	public void Open(Action<int> action, Func<int,List<CurNumPair>> reward_calculator){
		gameObject.SetActive(true);
		this.action = action;
		this.reward_calculator = reward_calculator;
		// Example: holding 12 potions gives a maximum of 12; holding 80 caps it at 50.
		slider_potion.maxValue = Mathf.Min((int)(double)player.ins.currency.potion.num, potion_max);
		slider_potion.value = 0;
		OnSlider_potion();
	}

	public void OnSlider_potion () {
		button_play.interactable = slider_potion.value>0;
		text_num.text = slider_potion.value.ToString();
		List<CurNumPair> reward = reward_calculator((int)slider_potion.value);
		set_reward_text(reward);
	}

	void set_reward_text (List<CurNumPair> reward) {
			// Only the first reward pair is shown, so the calculator must return at least one
			// entry.
			img_reward.sprite = reward[0].currency.icon;
			text_reward.text = stringFormat.get_language("alert_currency_get", System.Math.Floor(reward[0].num));

	}

	public void OnClick_play () {
		if(action!=null) {
			// The count is taken now, so the confirm callback uses this value even after the
			// window closes.
			int num = (int)slider_potion.value;
			ui.ins.warning.Add("warning_place_special_alchemy","continue","cancel",()=>action(num),num, (int)(double)player.ins.currency.potion.num);
			ui.ins.window.CloseAll();
		}
    }

	public void OnClick_Tutorial () {
		ui.ins.popup.Add_tutorial(tutorial.name);
	}
}
