using System.Linq;
using UnityEngine;
using Candlelight.UI;

/// <summary>
/// Quests in progress, claimable ones first, above the quest group they advance. The group shown
/// is the one of the quest last finished, else a completed group, else the first in progress.
/// </summary>
public class ui_win_rewards_quest : MonoBehaviour {
	public static ui_win_rewards_quest ins;

	public GameObject cell_prefab;
	public Transform cell_parent;

	public GameObject Panel_group;
	public HyperText text_group, text_group_reward;
	public ui_button button_group;

	SimplePool<data_quest_element> pool;
	data_quest_group_element group_target;

	private void Awake() {
		if (ins == null) { ins = this; }
		pool = new SimplePool<data_quest_element>(cell_prefab, cell_parent, false);
	}

	private void OnEnable() {
		Refresher.UI.AddListener(Refresh_UI);
		if (player.isLoaded) {
			Refresh_UI();
		}
	}

	private void OnDisable() {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	void Refresh_UI() {
		var list = player.ins.quest.doing.Keys
			.OrderByDescending(quest => quest.currentStatus == data_quest_element.Status.Completed)
			.ToList();
		pool.Use_withList(list);

		// A claimed group gives way to the next one.
		if (group_target == null || group_target.currentStatus == data_quest_group_element.Status.Done) {
			group_target = player.ins.quest_group.doing
				.OrderByDescending(group => group.currentStatus == data_quest_group_element.Status.Completed)
				.FirstOrDefault();
		}

		Panel_group.SetActive(group_target != null);
		if (group_target == null) return;

		text_group.text = string.Format("{0} ({1} / {2})", group_target.name.get_language(), group_target.completed_child_quest_count, group_target.total_child_quest_count);
		text_group_reward.text = group_target.quest_group_reward.toStringFormat(true);
		button_group.interactable = group_target.currentStatus == data_quest_group_element.Status.Completed;
	}

	/// <summary>
	/// Called when a quest is finished: its group is shown, and the list loses the quest and gains
	/// what follows it.
	/// </summary>
	public void Refresh_Target_UI(data_quest_element quest) {
		if (quest.parent_group != null) {
			group_target = quest.parent_group;
		}
		Refresh_UI();
	}

	/// <summary>
	/// The group reward is sent as mail from the button's position.
	/// </summary>
	public void Click_Group_Reward() {
		player.ins.quest_group.Finish_Quest_Group(group_target, button_group.transform.position);
		Refresher.UI.Invoke();
	}
}
