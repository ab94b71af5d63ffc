/*
 * Keeps one cell per entry in the player's record dictionary. It refreshes on enable once the
 * player has loaded, and on each UI refresh event while enabled. Cells are created when more are
 * needed and are never destroyed; spare ones are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ui_win_rewards_record : MonoBehaviour {
	public GameObject cell_prefab;
	public Transform cell_parent;

	List<ui_win_rewards_record_cell> cells = new List<ui_win_rewards_record_cell>();

	private void OnEnable() {
		Refresher.UI.AddListener(Refresh_UI);

		if (player.isLoaded) {
			Refresh_UI();
		}
	}

	private void OnDisable() {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	private void Refresh_UI() {
		// The keys are copied first, so cell i shows the entry at position i of the dictionary's
		// key order.
		List<string> list = player.ins.record.dic.Keys.ToList();

		int cell_count = cells.Count;
		int player_count = player.ins.record.dic.Count;

		// 객체 부족
		if (player_count > cell_count) {
			for (int i = 0; i < player_count - cell_count; i++) {
				GameObject tmp_cell = Instantiate(cell_prefab);
				tmp_cell.transform.SetParent(cell_parent, false);
				cells.Add(tmp_cell.GetComponent<ui_win_rewards_record_cell>());
			}
			cell_count = cells.Count;
		}

		for (int i = 0; i < cell_count; i++) {
			if (i < player_count) {
				cells[i].gameObject.SetActive(true);
				cells[i].Refresh(player.ins.record.dic[list[i]]);
			}
			else {
				cells[i].gameObject.SetActive(false);
			}
		}
	}
}
