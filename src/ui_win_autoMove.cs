using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up an auto-move run. While enabled it listens to Refresher.UI; Refresh_UI unlocks the
/// target toggles by mastery level and shows either the autosell controls or their disabled form.
/// OnClick_Start passes the toggle choices to game.ins.automove.Play. Autosell charges are bought
/// with potions after a confirm dialog.
/// </summary>
public class ui_win_autoMove : ui_win_base {

	public const int POTION_TO_AUTOSELL_NEEDNUM = 2;

	public GameObject obj_autoSell;	
	public GameObject obj_autoSell_Disabled;	

	public Toggle toggle_gem;
    public Toggle toggle_mastery;
    public Toggle toggle_amber;
    public Toggle toggle_boss;
    public Toggle toggle_rare;
    public Toggle toggle_near;
	public Toggle toggle_autoSell;
	public Button button_autosell_add;
	public Text text_autosell_num;

	void OnEnable () {
		Refresher.UI.AddListener(Refresh_UI);
		if(player.isLoaded) Refresh_UI();
	}
	void OnDisable () {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	void Refresh_UI () {

		// Each target unlocks at one more mastery_move level; e.g. level 3 enables gem, near and
		// mastery, while amber and boss stay locked.
		toggle_gem.interactable = (int)player.ins.mastery.dic["mastery_move"] >= 1;
		toggle_near.interactable = (int)player.ins.mastery.dic["mastery_move"] >= 2;
		toggle_mastery.interactable = (int)player.ins.mastery.dic["mastery_move"] >= 3;
		toggle_amber.interactable = (int)player.ins.mastery.dic["mastery_move"] >= 4;
		toggle_boss.interactable = (int)player.ins.mastery.dic["mastery_move"] >= 5;

		bool isAutosell = game.ins.automove.canUse_autoSell;
		obj_autoSell.SetActive(isAutosell);
		obj_autoSell_Disabled.SetActive(false==isAutosell);
		if(isAutosell) text_autosell_num.text = stringFormat.get_language("automove_autosell_num",player.ins.currency.autosell.toStringFormat(true));
	}

	public void OnClick_Start() {
		// At least one of gem, mastery, amber or boss must be on; near, rare and autosell alone do
		// not count.
		if (false==(toggle_gem.isOn || toggle_mastery.isOn || toggle_amber.isOn || toggle_boss.isOn)) {
			ui.ins.alert.alert("alert_automove_cant",true);
			return;
		}

		// With rare on, auto-move runs in rare mode; otherwise it runs in near mode.
		game_automove.State state = toggle_rare.isOn?game_automove.State.rare:game_automove.State.near;
		game.ins.automove.Play(toggle_gem.isOn, toggle_mastery.isOn, toggle_amber.isOn, toggle_boss.isOn, toggle_autoSell.isOn, state);
		ui.ins.window.Close();
	}

	public void OnClick_Add_Autosell () {
		Action action = ()=>OnClick_Add_Autosell_fast();
		// The confirm dialog shows the cost of two potions and the gain of one autosell charge.
		ui.ins.warning.Add("warning_buy_simple","continue","cancel",action, data.ins.currecny.potion.toStringFormat(POTION_TO_AUTOSELL_NEEDNUM,true), data.ins.currecny.autosell.toStringFormat(1, true) );
	}

	public void OnClick_Add_Autosell_fast () {

		// Both checks come before spending, so a failed check spends no potions.
		if(false==player.ins.currency.potion.Can_Use(POTION_TO_AUTOSELL_NEEDNUM)){
			ui.ins.alert.alert("alert_no_currency",true);
			return;
		}
		if(false==player.ins.currency.autosell.Can_Add(1)){
			ui.ins.alert.alert("alert_max_currency",true);
			return;
		}

		player.ins.currency.potion.Use(POTION_TO_AUTOSELL_NEEDNUM);
		// The button's position is passed with the added charge.
		player.ins.currency.autosell.Add(1, button_autosell_add.transform.position, false);
		Refresher.UI.Invoke();
	}
}
