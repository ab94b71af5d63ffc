using UnityEngine;

/// <summary>
/// Shows the current event's UI inside event_parent. Refresh_UI rebuilds it only when the event
/// reference changes.
/// </summary>
public class ui_win_events : ui_win_base {
	
	public Transform event_parent;

	data_events_element events;
	GameObject event_prefab;

	void OnEnable () {
		Refresher.UI.AddListener(Refresh_UI);
		if(player.isLoaded) Refresh_UI();
	}
	void OnDisable () {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	void Refresh_UI () {

		data_events_element _events = addon.ins.www.events_skin;
		if(events != _events) {
			events = _events;
			// The old instance is destroyed first, so at most one exists; a null event leaves the
			// slot empty.
			if(event_prefab !=null) Destroy(event_prefab);	
			if(events!=null) {
				event_prefab = Instantiate(events.prefab_ui);
				event_prefab.transform.SetParent(event_parent, false);
			} 
		}

	}
}
