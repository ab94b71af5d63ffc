/*
 * Pooled cell for one rank number: it prints the number, adds the icon of each unlock that data
 * lists for that rank to a child icon pool, and lowers its alpha and turns off its outlines while
 * the player's base rank is below it. Instantiate and Refresh_Manual both run Refresh, and
 * disabling the cell clears the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_rewards_rank_cell : SimplePool_element<int> {
	private SimplePool<Sprite> pool_icons;
	public GameObject icons_prefab;
	public Transform icons_parent;

	private Outline[] _outlines;
	/// <summary>
	/// Found once, inactive children included, and reused on every later refresh.
	/// </summary>
	private Outline[] outlines {
		get {
			if (_outlines == null) {
				_outlines = GetComponentsInChildren<Outline>(true);
			}
			return _outlines;
		}
	}
	private float target_alpha {
		get {
			// For example, at base rank 5 a cell with Data 6 gets 0.3 alpha, and a cell with Data
			// 5 gets 1.
			return (int)player.ins.character.base_rank < Data ? 0.3f : 1.0f;
		}
	}

	public CanvasGroup canvasGroup;
	public Text text_rank;

	private void OnDisable() {
		if (pool_icons != null) {
			pool_icons.Destroy_All();
		}
	}

	public override void Instantiate() {
		Refresh();
	}

	public void Refresh_Manual() {
		Refresh();
	}

	private void Refresh() {
		if (pool_icons == null) {
			pool_icons = new SimplePool<Sprite>(icons_prefab, icons_parent, false);
		}

		text_rank.text = Data.ToString();

		System.Collections.Generic.List<Sprite> rank_unlock_icons = new System.Collections.Generic.List<Sprite>();
		int i, count;

		if (data.ins.rank_unlock_info.rank_contents_pair.ContainsKey(Data)) {
			System.Collections.Generic.List<RankUnlockObject> list = data.ins.rank_unlock_info.rank_contents_pair[Data];

			for (i = 0, count = list.Count; i < count; i++) {

				rank_unlock_icons.Add(list[i].icon);

			}
		}

		for (i = 0; i < rank_unlock_icons.Count; i++) {
			// A sprite is added only when Get_Element returns null for it.
			if (pool_icons.Get_Element(rank_unlock_icons[i]) == null) {
				pool_icons.Add_Use(rank_unlock_icons[i]);
			}
		}

		if ((int)player.ins.character.base_rank >= Data) {
			foreach (Outline item in outlines) {
				item.enabled = true;
			}

			canvasGroup.alpha = target_alpha;
		}
		else {
			foreach (Outline item in outlines) {
				item.enabled = false;
			}

			canvasGroup.alpha = target_alpha;
		}
	}
}
