/*
 * Settings window that copies the stored settings into its buttons, toggles and sliders and writes
 * changes back. Refresh_UI runs on enable once the player is loaded, and on each UI refresh event.
 * In each group of choice buttons, the one matching the current value is made non-interactable.
 * Each toggle handler writes only when the toggle differs from the stored value, so a toggle that
 * already matches writes nothing. Refreshser plays a tick and raises the refresh event.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_setting : ui_win_base {
	public GameObject button_gpgs_connect;
	public GameObject button_gpgs_disconnect;

	public Button button_fps_min;
	public Button button_fps_mid;
	public Button button_fps_max;

	public Button button_res_min;
	public Button button_res_mid;
	public Button button_res_max;

	public Button button_lang_en;
	public Button button_lang_kr;
	public Button button_lang_jp;
	public Button button_lang_ch;
	public Button button_lang_tw;

	public Button button_quality_high;
	public Button button_quality_low;

	public Button button_popup_0;
	public Button button_popup_1;
	public Button button_popup_2;

	public Button button_tip_1;
	public Button button_tip_2;
	public Button button_tip_0;

	public Toggle toggle_itemeffect;
	public Toggle toggle_skilleffect;
	public Toggle toggle_vibrate;
	public Toggle toggle_push;
	public Toggle toggle_mute;
	public Toggle toggle_sound_sonar;
	public Toggle toggle_damage;
	public Toggle toggle_fastupgrade;
	public Toggle toggle_autosave;

	public Slider slider_volume_ambient;
	public Slider slider_volume_bgm;
	public Slider slider_volume_sfx;

	public Text text_gpgs_id_data;
	public Text text_gpgs_id_now;
	public Text text_version;

	public GameObject panel_language;

	private void OnEnable() {
		Refresher.UI.AddListener(Refresh_UI);

		// 로드 되었을 때만
		if (player.isLoaded) {
			Refresh_UI();
		}
	}

	private void OnDisable() {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	void Refresh_UI() {
		// Fps falls into three ranges: 15 or less disables min, above 15 up to 30 disables mid,
		// and above 30 disables max. For example, fps 30 leaves min and max clickable.
		button_fps_min.interactable = addon.ins.setting.fps > 15;
		button_fps_mid.interactable = !(addon.ins.setting.fps > 15 && addon.ins.setting.fps <= 30);
		button_fps_max.interactable = addon.ins.setting.fps <= 30;

		// Resolution 0 disables max, 1 disables mid, and 2 or more disables min.
		button_res_min.interactable = addon.ins.setting.resolution < 2;
		button_res_mid.interactable = addon.ins.setting.resolution != 1;
		button_res_max.interactable = addon.ins.setting.resolution != 0;

		panel_language.SetActive(true);
		// Only the current language's button is disabled, so any other language can be picked.
		button_lang_en.interactable = addon_setting.language != stringFormat.lang_type.en;
		button_lang_kr.interactable = addon_setting.language != stringFormat.lang_type.kr;
		button_lang_jp.interactable = addon_setting.language != stringFormat.lang_type.jp;
		button_lang_ch.interactable = addon_setting.language != stringFormat.lang_type.ch;
		button_lang_tw.interactable = addon_setting.language != stringFormat.lang_type.tw;

		button_quality_high.interactable = addon.ins.setting.water != anim_water.Quality.high;
		button_quality_low.interactable = addon.ins.setting.water != anim_water.Quality.low;

		button_tip_0.interactable = addon.ins.setting.tip != 0;
		button_tip_1.interactable = addon.ins.setting.tip != 1;
		button_tip_2.interactable = addon.ins.setting.tip != 2;

		// The popup buttons map 0 to off, 1 to all and 2 to half.
		button_popup_0.interactable = addon.ins.setting.popup != addon_setting.PopupType.off;
		button_popup_1.interactable = addon.ins.setting.popup != addon_setting.PopupType.all;
		button_popup_2.interactable = addon.ins.setting.popup != addon_setting.PopupType.half;

		slider_volume_ambient.value = addon.ins.setting.Get_volume(sound.group_type.ambient);
		slider_volume_bgm.value = addon.ins.setting.Get_volume(sound.group_type.bgm);
		slider_volume_sfx.value = addon.ins.setting.Get_volume(sound.group_type.sfx);

		toggle_itemeffect.isOn = addon.ins.setting.item_effect;
		toggle_skilleffect.isOn = addon.ins.setting.skill_effect;
		toggle_vibrate.isOn = addon.ins.setting.vibrate;
		// Push state is read from its own addon, not from the settings object.
		toggle_push.isOn = addon.ins.igaworks.push_enabled;
		toggle_mute.isOn = addon.ins.setting.mute;
		toggle_fastupgrade.isOn = addon.ins.setting.fast_upgrade;
		toggle_damage.isOn = addon.ins.setting.damage;
		toggle_sound_sonar.isOn = addon.ins.setting.sound_sonar;
		toggle_autosave.isOn = addon.ins.setting.autosave;

		// The connect button shows only while the social account is disconnected, and the
		// disconnect button only while it is connected.
		bool connected = addon.ins.social.isConnected;

		button_gpgs_connect.SetActive(connected == false);
		button_gpgs_disconnect.SetActive(connected == true);

		if (connected) {
			text_gpgs_id_now.text = string.Format("{0} : {1}", "menu_setting_gpgs_id_now".get_language(), addon.ins.social.id);
		}
		else {
			text_gpgs_id_now.text = string.Format("{0} : {1}", "menu_setting_gpgs_id_now".get_language(), "menu_setting_gpgs_id_now_error".get_language());
		}

		// The id saved in player data is shown apart from the live one. A null or empty saved id
		// shows the same error text as a disconnected session.
		if (string.IsNullOrEmpty((string)player.ins.setting.gpgs_id)) {
			text_gpgs_id_data.text = string.Format("{0} : {1}", "menu_setting_gpgs_id_data".get_language(), "menu_setting_gpgs_id_now_error".get_language());
		}
		else {
			text_gpgs_id_data.text = string.Format("{0} : {1}", "menu_setting_gpgs_id_data".get_language(), player.ins.setting.gpgs_id);
		}

		text_version.text = Main.ins.BuildOptions.Version.ToString();
	}

	public void toggle_changed_itemeffect() {
		// Writes only on a real change, so a toggle that already matches the stored value leaves
		// it untouched.
		if (toggle_itemeffect.isOn != addon.ins.setting.item_effect) {
			addon.ins.setting.item_effect = toggle_itemeffect.isOn;
		}
	}

	public void toggle_changed_skilleffect() {
		if (toggle_skilleffect.isOn != addon.ins.setting.skill_effect) {
			addon.ins.setting.skill_effect = toggle_skilleffect.isOn;
		}
	}

	public void toggle_changed_vibrate() {
		if (toggle_vibrate.isOn != addon.ins.setting.vibrate) {
			// Vibrate_Play runs after the new value is stored, on changes both to on and to off.
			addon.ins.setting.vibrate = toggle_vibrate.isOn;
			addon.ins.setting.Vibrate_Play();
		}
	}

	public void toggle_changed_push() {
		// Set_Push takes no argument and runs only when the toggle and the current push state
		// differ.
		if (toggle_push.isOn != addon.ins.igaworks.push_enabled) {
			addon.ins.igaworks.Set_Push();
		}
	}

	public void toggle_changed_mute() {
		if (toggle_mute.isOn != addon.ins.setting.mute) {
			addon.ins.setting.mute = toggle_mute.isOn;
		}
	}

	public void toggle_changed_fastupgrade() {
		if (toggle_fastupgrade.isOn != addon.ins.setting.fast_upgrade) {
			addon.ins.setting.fast_upgrade = toggle_fastupgrade.isOn;
		}
	}

	public void toggle_changed_damage() {
		if (toggle_damage.isOn != addon.ins.setting.damage) {
			addon.ins.setting.damage = toggle_damage.isOn;
		}
	}

	public void toggle_changed_sound_sonar() {
		if (toggle_sound_sonar.isOn != addon.ins.setting.sound_sonar) {
			addon.ins.setting.sound_sonar = toggle_sound_sonar.isOn;
		}
	}

	public void toggle_changed_autosave() {
		if (toggle_autosave.isOn != addon.ins.setting.autosave) {
			addon.ins.setting.autosave = toggle_autosave.isOn;
		}
	}

	public void Refreshser() {
		// Plays a tick sound and raises the shared UI refresh event, which redraws this window and
		// every other enabled listener.
		sound.ins.Play_Sfx("sfx_tic_pos");

		Refresher.UI.Invoke();
	}
}
