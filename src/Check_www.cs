/*
 * Connects the www addon once the player is loaded, then hides this object when the connection
 * drops or the update state is hard.
 */
using UnityEngine;

public class Check_www : MonoBehaviour {
	void OnEnable() {
		if (player.isLoaded) {
			addon.ins.www.Connect (true, true);
			Refresher.UI.AddListener(Refresh_UI_www);
		}
	}
	void OnDisable() {
		Refresher.UI.RemoveListener(Refresh_UI_www);
	}
	void Refresh_UI_www() {
		if (!addon.ins.www.isConnected || addon.ins.www.updateState == addon_www.UpdateState.hard)
			gameObject.SetActive(false);
	}
}
