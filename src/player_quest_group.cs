/*
 * Keeps the player's quest groups in two lists, doing and done. Both are saved to player.ins.json
 * as arrays of group names and restored by resolving those names, and names that no longer resolve
 * are dropped. Refresh_Quest_List adds activated groups to doing or done based on their
 * currentStatus, and never removes any. Finish_Quest_Group moves a completed group from doing to
 * done and sends its reward as mail.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class player_quest_group : MonoBehaviour
{
    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    public List<data_quest_group_element> doing { get; private set; }
    public List<data_quest_group_element> done { get; private set; }

    public data_quest_group_element initial_quest_group;

    void Load()
    {
        doing = JSONArray_to_quest_group_list(player.ins.json["quest_group"]["doing"]);
        done  = JSONArray_to_quest_group_list(player.ins.json["quest_group"]["done"]);
    }
    void Save()
    {
        player.ins.json["quest_group"]["doing"] = quest_group_list_to_JSONArray(doing);
        player.ins.json["quest_group"]["done"]  = quest_group_list_to_JSONArray(done);
    }

    SimpleJSON_Ex.JSONNode quest_group_list_to_JSONArray(List<data_quest_group_element> questGroupList)
    {
        SimpleJSON_Ex.JSONNode array = new SimpleJSON_Ex.JSONArray();

        foreach(var quest_group in questGroupList)
        {
            array.Add(quest_group.name_withoutPrefix);
        }

        return array;
    }
    List<data_quest_group_element> JSONArray_to_quest_group_list(SimpleJSON_Ex.JSONNode quest_group_array_node)
    {
        var result_list = new List<data_quest_group_element>();

        int count = quest_group_array_node.Count;

        for(int i = 0; i<count; i++)
        {
            var result = data.ins.quest.Get_Quest_Group_Element(quest_group_array_node[i].Value, false);
            if(result != null)
            {
                result_list.Add(result);
            }
        }

        return result_list;
    }


    /// <summary>
    /// Groups whose status is Doing or Completed go into doing, and Done groups go into done.
    /// Groups that are not activated are skipped, and no group is ever taken out of either list
    /// here.
    /// </summary>
    public void Refresh_Quest_List()
    {
        var all_quest_groups = data.ins.quest.quest_group_list;
        for (int i = 0; i< all_quest_groups.Count; i++)
        {
            var quest_group = all_quest_groups[i];

            if(quest_group.isActivated == false)    continue;

            switch (quest_group.currentStatus)
            {
                case data_quest_group_element.Status.Doing:
                case data_quest_group_element.Status.Completed:
                    if (doing.Contains(quest_group) == false)
                    {
                        doing.Add(quest_group);
                    }
                    break;

                case data_quest_group_element.Status.Done:
                    if (done.Contains(quest_group) == false)
                    {
                        done.Add(quest_group);
                    }
                    break;
            }
        }
    }


    /// <summary>
    /// Sums reward_status_mult over every group whose status is Done, whether or not it is in the
    /// done list; for example, 0.1 and 0.05 give 0.15.
    /// </summary>
    public float Get_Buff_Stat_Sum()
    {
        float sum = 0f;
        foreach (var quest_group in data.ins.quest.quest_group_list)
        {
            if (quest_group.currentStatus == data_quest_group_element.Status.Done)
            {
                sum += (float)quest_group.reward_status_mult;
            }
        }
        
        return sum;
    }

    public void tryInitialize()
    {
        Refresh_Quest_List();   
    }

    /// <summary>
    /// Only groups whose status is Completed can be finished. Any other status returns without
    /// changing anything.
    /// </summary>
    public void Finish_Quest_Group(data_quest_group_element quest_group_to_finish, Vector3 pos_effect)
    {
        if (quest_group_to_finish.currentStatus != data_quest_group_element.Status.Completed)
            return;
        
        doing.Remove(quest_group_to_finish);
        done.Add(quest_group_to_finish);
        player.ins.currency.Add_Mail(quest_group_to_finish.quest_group_reward, pos_effect, false, "mail_added");
    }

    /// <summary>
    /// True when any group in doing currently has the Completed status.
    /// </summary>
    public bool Has_completedGroup()
    {
        var result = doing.Where(groups =>
        {
            return groups.currentStatus == data_quest_group_element.Status.Completed;
        }).FirstOrDefault();

        if (result != null)
            return true;
        else
            return false;
    }
}
