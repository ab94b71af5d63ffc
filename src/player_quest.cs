/*
 * Tracks quests: doing maps each active quest to its task progress count, and done lists finished
 * quests. Both are loaded from and saved to player.ins.json by name through the shared refresh
 * events. Quests enter through Add_Quest, which enforces the prerequisite rule; their progress
 * grows through Add_Task; and they leave through Finish_Quest, which pays rewards, moves the quest
 * to done and adds the follow-up quests. doing_place is rebuilt from doing after each such change,
 * so it holds the target places of active quests in the player's dimension.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class player_quest : MonoBehaviour
{
    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    public Dictionary<data_quest_element, ObscuredInt> doing { get; private set; }
    public List<data_quest_element> done { get; private set; }

    public List<data_place_element> doing_place { get; private set; }

    void Load()
    {
        // Names that no longer resolve to a quest are skipped, and a name that maps to a quest
        // already loaded is ignored.
        doing = new Dictionary<data_quest_element, ObscuredInt>();
        var keys = player.ins.json["quest"]["doing"].Keys;
        foreach (string key in keys)
        {
            var quest = data.ins.quest.Get_Quest_Element(key, false);
            if (quest != null && doing.ContainsKey(quest) == false)
            {
                doing.Add(quest, player.ins.json["quest"]["doing"][key].AsInt);
            }
        }

        done = new List<data_quest_element>();
        int done_count = player.ins.json["quest"]["done"].Count;
        for(int i = 0; i< done_count; i++)
        {
            var quest = data.ins.quest.Get_Quest_Element(player.ins.json["quest"]["done"][i].Value, false);
            if (quest != null)
            {
                done.Add(quest);
            }
        }

        // Load ends by rebuilding doing_place, because it is derived from doing and is not saved.
        Set_Doing_Place();
    }

    void Save()
    {
        foreach(var q in doing)
        {
            // Progress is written into the existing doing node key by key, while done is replaced
            // by a freshly built array.
            player.ins.json["quest"]["doing"][q.Key.name_withoutPrefix].AsInt = q.Value;
        }

        var done_json = new SimpleJSON_Ex.JSONArray();
        foreach(var q in done)
        {
            done_json.Add(q.name_withoutPrefix);
        }
        player.ins.json["quest"]["done"] = done_json;
    }

    /// <summary>
    /// Collects the current target place of each active quest whose player is in the target
    /// dimension.
    /// </summary>
    void Set_Doing_Place()
    {
        doing_place = new List<data_place_element>();
        var qs = doing.Keys.ToList();
        int count = qs.Count();
        for (int i = 0; i < count; i++)
        {
            data_place_element place_comparing = qs[i].target_now;
            if (place_comparing != null && qs[i].player_in_target_dimension)
            {
                doing_place.Add(place_comparing);
            }
        }
    }

    public bool Is_Completed_Quest(data_quest_element quest)
    {
        return done.Contains(quest);
    }

    /// <summary>
    /// Done quests count as fully progressed, and quests that are not active or have no task count
    /// as 0. For a skin task, progress is full only while that skin is selected for its type,
    /// whatever the stored count is.
    /// </summary>
    public int Get_task_num(data_quest_element quest)
    {
        if (done.Contains(quest))
        {
            return quest.task.num;
        }

        if (doing.ContainsKey(quest) == false)
        {
            return 0;
        }

        if(quest.task.isExist == false)
        {
            return 0;
        }

        if(quest.task.so is data_skin_element)
        {
            var skin = quest.task.so as data_skin_element;
            if(player.ins.skin.selected[skin.type] == skin)
            {
                return quest.task.num;
            }
            else
            {
                return 0;
            }
        }

        return (int)doing[quest];
    }
    /// <summary>
    /// Quests outside doing give 0, including quests that Finish_Quest has already moved to done. A
    /// task of 3 out of 5 gives 0.6, and quests with no task give 1.
    /// </summary>
    public float Get_task_Finish_rate(data_quest_element quest)
    {
        if (doing.ContainsKey(quest) == false)
        {
            return 0f;
        }

        if (quest.task.isExist)
        {
            return Mathf.Clamp01(Get_task_num(quest) / (float)quest.task.num);
        }
        else
        {
            return 1f;
        }
    }

    public bool Get_task_Finished(data_quest_element quest)
    {
        if (done.Contains(quest))
        {
            return true;
        }

        if (doing.ContainsKey(quest) == false)
        {
            return false;
        }

        if(quest.task.isExist == false)
        {
            return true;
        }

        //task가 있는 경우
        if (Get_task_num(quest) < quest.task.num)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// A quest can be rewarded only if it is not done, its task is finished, its reward is not
    /// disabled and the player is at its reward place.
    /// </summary>
    public bool Get_Can_Reward(data_quest_element quest)
    {
        if (done.Contains(quest))
        {
            return false;
        }

        if(Get_task_Finished(quest) == false)
        {
            return false;
        }

        if(quest.reward_disabled)
        {
            return false;
        }

        return Player_At_Quest_Reward_Place(quest);
    }

    /// <summary>
    /// True when the quest is done or has no reward place; otherwise the ship must be at that place
    /// and the player must be in the target dimension.
    /// </summary>
    public bool Player_At_Quest_Reward_Place(data_quest_element quest)
    {
        if (done.Contains(quest) == false && quest.reward_place != null)
        {
            if (!player.ins.ship.isPlace(quest.reward_place) || !(quest.player_in_target_dimension))
            {
                return false;
            }
        }

        return true;
    }

    public void Add_Quest_List(List<data_quest_element> quest_list)
    {
        foreach (var quest in quest_list)
            Add_Quest(quest);
    }
    public void Add_Quest(data_quest_element quest)
    {
        if (doing.ContainsKey(quest))
        {
            return;
        }
        if (done.Contains(quest))
        {
            return;
        }
        // A quest with a Prev_Quest condition waits until its prerequisite quest is done.
        if(quest.init_condition.init_type == QuestInitCondition.QuestInitType.Prev_Quest &&
            quest.init_condition.init_quest != null &&
            done.Contains(quest.init_condition.init_quest) == false)
        {
            return;
        }


        doing.Add(quest, 0);
        
        // Journal quests are finished as soon as they are added; Finish_Quest skips the reward
        // check for this type.
        if(quest.info_type == data_quest.Type.journal)
        {
            Finish_Quest(quest, ui.ins.popup.transform.position);
        }

        ui.ins.popup.Add_Quest(quest, ui_popup.State.isNew);

        Set_Doing_Place();
    }

    /// <summary>
    /// Only one encounter quest is active at a time. If none is active, one eligible Random_Encount
    /// quest is picked at random.
    /// </summary>
    public void Add_Encount_Quest()
    {
        var keys = doing.Keys;
        foreach(var key in keys)
        {
            if(key.info_type == data_quest.Type.encount)
            {
                return;
            }
        }

        var qs = from que in data.ins.quest.quest_list
                 where que.init_condition.init_type == QuestInitCondition.QuestInitType.Random_Encount &&
                        que.init_condition.checkCondition()
                 select que;

        var list_encount = qs.ToList();
        int encount_count = list_encount.Count;
        if (encount_count > 0)
        {
            int random = UnityEngine.Random.Range(0, encount_count);
            Add_Quest(list_encount[random]);
        }
    }

    /// <summary>
    /// Non-journal quests must pass Get_Can_Reward first.
    /// </summary>
    public void Finish_Quest(data_quest_element quest, Vector3 effect_pos)
    {
        if (quest.info_type != data_quest.Type.journal && !Get_Can_Reward(quest))
        {
            return;
        }

        Action action = delegate
        {
            player.ins.currency.Adds(quest.reward, effect_pos, false);
            player.ins.skin.Adds(quest.reward_skin, Vector3.zero, true);
            
            doing.Remove(quest);
            // Encounter quests are not added to done, so Add_Quest can accept them again later.
            if(quest.info_type != data_quest.Type.encount)
                done.Add(quest);

            // Adding the follow-up quests may finish journal quests at once, which calls
            // Finish_Quest again from inside this action.
            Add_Quest_List(data.ins.quest.Get_Next_Quest_list(quest));
            Set_Doing_Place();

            player.ins.quest_group.Refresh_Quest_List();

            if (ui_win_rewards_quest.ins != null)
            {
                ui_win_rewards_quest.ins.Refresh_Target_UI(quest);
            }

            if (quest.tutorial_after_quest_done != null)
            {
                ui.ins.popup.Add_tutorial(quest.tutorial_after_quest_done.name);
            }

            Refresher.UI.Invoke();
            Refresher.Skin.Invoke();
        };

        // A reward cutscene the player has not seen yet runs first, and the reward action is its
        // callback; otherwise the reward is applied straight away.
        if (quest.reward_cutscene != null && !player.ins.cutscene.list.Contains(quest.reward_cutscene))
        {
            player.ins.cutscene.Show(quest.reward_cutscene, action);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Every active quest whose task targets code and whose player is in the target dimension gets
    /// progress, clamped between 0 and its task count; for example, 4 of 5 plus 3 becomes 5.
    /// </summary>
    public void Add_Task(string code, int num = 1)
    {
        var keys = doing.Keys;
        var list = (from key in keys
                   where key.task.so != null && key.task.so.name == code && key.task.player_in_target_dimension
                   select key).ToList();
        int list_count = list.Count();

        for (int i = 0; i< list_count; i++)
        {
            doing[list[i]] = Mathf.Clamp(doing[list[i]] + num, 0, list[i].task.num);
        }

        Set_Doing_Place();
    }
    /// <summary>
    /// Returns whether any matching active quest exists. allDone stays true when every match is
    /// finished, and also when there are no matches.
    /// </summary>
    public bool Has_Task(string code, out bool allDone)
    {
        var keys = doing.Keys;

        var list = (from key in keys
                    where key.task.so != null && key.task.so.name == code && key.task.player_in_target_dimension
                    select key).ToList();

        allDone = true;

        foreach(var l in list)
        {
            if(Get_task_Finished(l) == false)
            {
                allDone = false;
                break;
            }
        }

        return list.Count > 0;
    }
    /// <summary>
    /// Works the same way as Has_Task, but matches any of the given codes.
    /// </summary>
    public bool Has_Tasks(List<string> codes, out bool allDone)
    {
        var keys = doing.Keys;

        var list = (from key in keys
                    where key.task.so != null && codes.Contains(key.task.so.name) && key.task.player_in_target_dimension
                    select key).ToList();

        allDone = true;

        foreach (var l in list)
        {
            if (Get_task_Finished(l) == false)
            {
                allDone = false;
                break;
            }
        }

        return list.Count > 0;
    }

    /// <summary>
    /// Only under godmod: the active quest's progress is set to its full task count.
    /// </summary>
    public void Godmod_TaskDone(data_quest_element quest)
    {
        if(godmod.ins.isGodmod == false)
        {
            return;
        }

        if (doing.ContainsKey(quest) == false)
        {
            return;
        }

        doing[quest] = quest.task.num;
        Set_Doing_Place();
        Refresher.UI.Invoke();
    }

    public void Godmod_QuestAll()
    {
        done.Clear();
        doing.Clear();

        // Marks every quest in the data as done and leaves no quest active.
        done = new List<data_quest_element>(data.ins.quest.quest_list);
    }
}
