using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

/// <summary>
/// One quest in progress: its task, progress and reward. The reward can be claimed once the quest
/// is completed, which needs the ship at the quest's reward place.
/// </summary>
public class ui_win_rewards_quest_cell : SimplePool_element<data_quest_element> {
	public HyperText text_title, text_task, text_reward;
	public Image bar_task;
	public ui_button button_reward;

	public override void Instantiate() {
		Refresh();
	}

	void Refresh() {
		text_title.text = Data.name.get_language();
		text_task.text = Data.task.isExist ? Data.task.Get_Language(player.ins.quest.Get_task_num(Data)) : string.Empty;
		bar_task.fillAmount = player.ins.quest.Get_task_Finish_rate(Data);

		List<string> rewards = new List<string>();
		foreach (CurNumPair pair in Data.reward) { rewards.Add(pair.toStringFormat(true)); }
		foreach (data_skin_element skin in Data.reward_skin) { rewards.Add(skin.name.get_language()); }
		text_reward.text = string.Join("  ", rewards.ToArray());

		button_reward.interactable = Data.currentStatus == data_quest_element.Status.Completed;
	}

	public void Click_Reward() {
		player.ins.quest.Finish_Quest(Data, button_reward.transform.position);
	}
}
