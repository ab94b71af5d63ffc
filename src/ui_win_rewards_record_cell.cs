/*
 * Shows one player record: its name, next level, and count against that level's need; the reward;
 * a progress bar; and a claim button that follows Can_reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_rewards_record_cell : MonoBehaviour {
	public Text text_todo;
	public Text text_reward;
	public ui_button button_reward;
	public Image bar_numRate;

	private player_record_element record;
	public void Refresh(player_record_element record) {
		this.record = record;

		int need_now = record.element.reward_need_now((int)record.rank);
		// A negative need gets the last-level layout, with only the count and Max. Otherwise the
		// shown level is rank + 1, so rank 2 shows Lv.3.
		if (need_now >= 0) {
			text_todo.text = string.Format("{0} <leafgreen><size=10>Lv.{1}</size></leafgreen> ({2} / {3})", record.element.name.get_language(), (int)record.rank + 1, stringFormat.bigNum_toString((int)record.num), stringFormat.bigNum_toString(need_now));
			text_reward.text = record.element.reward_now((int)record.rank).toStringFormat(true);
		}
		else {
			text_todo.text = string.Format("{0} ({1})", record.element.name.get_language(), stringFormat.bigNum_toString((int)record.num));
			text_reward.text = "Max";
		}

		bar_numRate.fillAmount = record.Get_reward_progress;

		button_reward.interactable = record.Can_reward;
	}

	public void Add_Reward() {
		record.Add_reward(button_reward.transform.position);
	}
}
