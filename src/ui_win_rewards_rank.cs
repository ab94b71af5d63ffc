using System.Linq;
using UnityEngine;

/// <summary>
/// One cell per rank that unlocks something, in rank order.
/// </summary>
public class ui_win_rewards_rank : MonoBehaviour {
	public static ui_win_rewards_rank ins;

	public GameObject cell_prefab;
	public Transform cell_parent;

	SimplePool<int> pool;

	private void Awake() {
		if (ins == null) { ins = this; }
		pool = new SimplePool<int>(cell_prefab, cell_parent, false);
	}

	private void OnEnable() {
		// Before the player is loaded the unlock list is still empty.
		if (player.isLoaded) {
			Refresh_UI();
		}
	}

	private void Refresh_UI() {
		pool.Use_withList(data.ins.rank_unlock_info.rank_contents_pair.Keys.ToList());
	}

	/// <summary>
	/// Lights the cell of the rank just reached; a rank that unlocks nothing has no cell.
	/// </summary>
	public void Refresh_Target_UI(int rank) {
		ui_win_rewards_rank_cell cell = pool.Get_Element(rank) as ui_win_rewards_rank_cell;
		if (cell != null) {
			cell.Refresh_Manual();
		}
	}
}
