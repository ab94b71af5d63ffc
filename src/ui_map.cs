/*
 * Drives the map overlay and its two portal buttons. Refresh_UI runs on every Refresher.UI event
 * and sets which buttons can be used and how the portal looks; Refresh_Sec runs each second for
 * the farm portal's cooldown. Update toggles the scroll arrows while the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_map : MonoBehaviour {

	public GameObject Panel;
	public GameObject icon_left;
	public GameObject icon_right;

	public Image img_portal_farm;
	public Image img_portal_farm_glow;
	public Text text_portal_farm_time;

	public Image img_portal;
	public Image img_portal_glow;

	public Button button_portal_farm;
	public Button button_portal;

	void Awake(){
		Refresher.UI.AddListener(Refresh_UI);
		Refresher.Sec.AddListener(Refresh_Sec);
	}

	void Refresh_UI () {
		Panel.SetActive(cam.ins.mode_now==cam.mode.map); 

		button_portal_farm.interactable = player.ins.place.farm.place.isInteractable;
		button_portal.interactable = player.ins.character.base_rank >= data.ins.setting.portal_rank;

		// In portal-select mode the portal icon is opaque and glows; otherwise it is dimmed to 60%
		// alpha.
		if(map.ins.state==map.State.portal) {
			img_portal.color = Color.white;
			img_portal_glow.gameObject.SetActive(true);
		}
		else {
			Color color = Color.white;
			color.a = 0.6f;
			img_portal.color = color;
			img_portal_glow.gameObject.SetActive(false);
		}
		// Firing Sec here updates the cooldown display at once instead of waiting for the next
		// tick.
		Refresher.Sec.Invoke();
	}
	void Refresh_Sec(){
		if(cam.ins.mode_now!=cam.mode.map) return;
		//portal farm
		double time_left = player.ins.farm.portal_time_left;
		if(time_left>0) {
			text_portal_farm_time.gameObject.SetActive(true);
			text_portal_farm_time.text = stringFormat.sec_toTime((int)time_left);
		}
		else {
			text_portal_farm_time.gameObject.SetActive(false);
		}
		// Example: 30 seconds left of a 120-second cooldown gives a fill of 1 - 0.25 = 0.75.
		img_portal_farm.fillAmount = 1f-Mathf.Clamp01((float)(time_left/player.ins.farm.portal_time_cool));
		img_portal_farm_glow.gameObject.SetActive(player.ins.farm.portal_isReady);
	}

	void Update () {
		if(Panel.activeSelf){
			icon_left.SetActive(false==cam.ins.map.isMin);
			icon_right.SetActive(false==cam.ins.map.isMax);
		}
	}
		
	public void Click_Portal_Farm () {
		if (player.ins.ship.place_now != player.ins.place.farm.place) player.ins.ship.Portal_farm();
		else ui.ins.alert.alert("alert_map_portal_same",true);
	}
	public void Click_Portal () {
		// A second click leaves portal-select mode.
		if(map.ins.state == map.State.portal) map.ins.state = map.State.normal;
		else {
			map.ins.state = map.State.portal;
			ui.ins.alert.alert("alert_map_portal_select",true);
		}
	}
}
