/*
 * Loads every quest asset into a name-keyed dictionary and every quest group into a list sorted by
 * group type then order, and filters quests for the UI. Set_Dic fills both and must run before any
 * lookup or filter. Each filter keeps quests of one init type whose condition currently holds and
 * sorts them by a fixed rank of quest type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// 실제 게임 quest는 무조건 Resources.SO에 저장되어 있음.
// runtime에서 하나의 퀘스트를 다루는 방식이 아닌, ScriptableObject를 통해 관리하는 방식.
public class data_quest {
    public List<data_quest_group_element> quest_group_list { get; protected set; }
    public Dictionary<string, data_quest_element> quest_dic { get; protected set; }

    public IEnumerable<data_quest_element> quest_list
    {
        get
        {
            return quest_dic.Values;
        }
    }

    public void Set_Dic() {
        // Quests load before groups; group child lists are later read lazily from quest_list, so
        // the dictionary has to exist by then.
        Set_Quest_Dic();
        Set_Quest_Group_List();
    }

    private void Set_Quest_Dic() {
        UnityEngine.Object[] objs = Resources.LoadAll("SO/quest", typeof(data_quest_element));
        quest_dic = new Dictionary<string, data_quest_element>();

        foreach (var o in objs) {
            var data = ((data_quest_element)o); // key is inside elem.

            // A repeated asset name keeps the first loaded quest.
            if (quest_dic.ContainsKey(data.name) == false) {
                quest_dic.Add(data.name, data);
            }
        }
    }

    // 퀘스트 그룹쪽은 order를 보장해야 함.
    private void Set_Quest_Group_List() {
        quest_group_list = Resources.LoadAll("SO/quest_group", typeof(data_quest_group_element)).Cast<data_quest_group_element>().ToList();

        // Sorted by the numeric value of the group Type, Main first, then by order within a type.
        quest_group_list = quest_group_list.OrderBy(quest_group => quest_group.type).ThenBy(quest_group => quest_group.order).ToList();
    }

    public data_quest_element Get_Quest_Element(string name, bool withprefix = true) {
        // withprefix는 SO data를 직접 리턴하므로 error 체크 굳이 안함.
        if (withprefix == false) {
            // intro becomes quest_intro before the dictionary lookup; a missing key yields null.
            name = "quest_" + name;
        }

        if (quest_dic.ContainsKey(name)) {
            return quest_dic[name];
        }
        return null;
    }

    public data_quest_group_element Get_Quest_Group_Element(string name, bool withprefix) {
        // withprefix는 SO data를 직접 리턴하므로 error 체크 굳이 안함.
        if (withprefix == false) {
            name = "questgroup_" + name;
        }

        // Linear scan of the sorted list; the first group with the exact name wins, otherwise
        // null.
        foreach (var group in quest_group_list) {
            if (group.name.Equals(name)) {
                return group;
            }
        }

        return null;
    }

    // UI 출력 용도로, 다음의 모든 퀘스트를 반환해야 함.
    public List<data_quest_element> Get_Next_Quest_list(data_quest_element quest_done) {
        return quest_list.Where(
            quest => quest.init_condition.init_type == QuestInitCondition.QuestInitType.Prev_Quest && quest.init_condition.checkCondition()
        ).OrderByDescending(quest => Quest_Enum_Order(quest.info_type)).ToList();
    }

    public List<data_quest_element> Get_Place_Quest_List(data_place_element place)
    {
        // Keeps Arrive_Place quests whose conditions hold now, sorted like the other filters.
        return quest_list.Where(
            quest => quest.init_condition.init_type == QuestInitCondition.QuestInitType.Arrive_Place && quest.init_condition.checkCondition()
        ).OrderByDescending(quest => Quest_Enum_Order(quest.info_type)).ToList();
    }

    // ranking 퀘스트가 달라졌을 경우, 아무런 조건없이 리셋하고, 그 status에 따라 이전 진행 상황을 보여주어야 한다.
    public List<data_quest_element> Get_Current_Rank_Quest_List() {
        return quest_list.Where(
            quest => quest.init_condition.init_type == QuestInitCondition.QuestInitType.Achieve_Rank && quest.init_condition.checkCondition()
        ).OrderByDescending(quest => Quest_Enum_Order(quest.info_type)).ToList();
    }

    // Quest List UI 출력 용도
    public List<data_quest_element> Get_Uncleared_Quest_List() {
        // Currently the same list as the rank quests: Achieve_Rank quests whose conditions hold.
        return Get_Current_Rank_Quest_List(); 
    }

    /// <summary>
    /// A descending sort on this value puts encount (3) first, then sub (2), main (1), journal (0),
    /// and any other value (-1) last.
    /// </summary>
    private static int Quest_Enum_Order(data_quest.Type type) {
        switch (type) {
            case data_quest.Type.journal:
                return 0;
            case data_quest.Type.main:
                return 1;
            case data_quest.Type.sub:
                return 2;
            case data_quest.Type.encount:
                return 3;
            default:
                return -1;
        }
    }

    public enum Type {
        main,
        sub,
        encount,
        journal,
    }
}
