using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

/// <summary>
/// A quest as it is given: its npc, story, task and rewards.
/// </summary>
public class ui_popup_quest : MonoBehaviour {
  public HyperText text_title, text_info, text_task, text_reward;
  public Image img_npc;
  public GameObject img_new;

  public void Open(data_quest_element quest, ui_popup.State state) {
    gameObject.SetActive(true);
    img_new.SetActive(state == ui_popup.State.isNew);

    text_title.text = stringFormat.get_language(quest.name);
    text_info.text = stringFormat.get_language("info_" + quest.name);

    // A quest without a task has nothing to count.
    text_task.gameObject.SetActive(quest.task.isExist);
    if (quest.task.isExist) {
      text_task.text = quest.task.Get_Language(player.ins.quest.Get_task_num(quest));
    }

    List<string> rewards = new List<string>();
    foreach (CurNumPair pair in quest.reward) { rewards.Add(pair.toStringFormat(true)); }
    foreach (data_skin_element skin in quest.reward_skin) { rewards.Add(stringFormat.get_language(skin.name)); }
    text_reward.text = string.Join("  ", rewards.ToArray());

    // Quests without their own npc are given by the default one.
    data_npc_element npc = quest.info_npc != null ? quest.info_npc : data.ins.npc.Get_Default;
    img_npc.sprite = npc.icon_big;
  }
}
