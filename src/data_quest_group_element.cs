/*
 * Quest group asset that finds its child quests by scanning all loaded quests for ones pointing
 * back to it and caches that list. It derives its state from the player's doing and done quest
 * records and the player's finished group set. data.ins.quest must be loaded before
 * child_quest_elements is first read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class data_quest_group_element : ScriptableObject {
    public Type type;
    public int order;

    public bool isActivated
    {
        get
        {
            // Active as soon as any child quest is being done or has been done.
            for (int i = 0; i < child_quest_elements.Count; i++)
            {
                if (player.ins.quest.doing.ContainsKey(child_quest_elements[i]) || player.ins.quest.done.Contains(child_quest_elements[i]))
                {
                    return true;
                }
            }
            return false;
        }
    }

    public CurNumPair quest_group_reward; //그룹 시작시 지급 재화 - 현재는 바로 지급한다.

    public ObscuredFloat reward_status_mult; // 보상 획득 후 적용할 실험 데이터의 배율 - 본 게임에서는 그룹별 완료시 적용할 배율

    [NonSerialized]
    private List<data_quest_element> _child_quest_elements;

    public List<data_quest_element> child_quest_elements
    {
        get
        {
            // Built once on first read and then kept; the field is not serialized, so it holds no
            // saved list.
            if (this._child_quest_elements == null)
            {
                // Sorted by descending quest type value, so journal (3) comes before encount, sub
                // and main (0).
                this._child_quest_elements = data.ins.quest.quest_list
                    .Where(quest => quest.parent_group == this)
                    .OrderByDescending(quest => quest.info_type)
                    .ToList();
            }

            return this._child_quest_elements;
        }
    }

    public int total_child_quest_count
    {
        get
        {
            return child_quest_elements.Count;
        }
    }

    public int completed_child_quest_count
    {
        get
        {
            var count = 0;
            foreach (var quest in child_quest_elements)
            {
                if (player.ins.quest.Is_Completed_Quest(quest) == true)
                {
                    count++;
                }
            }
            return count;
        }
    }

    public string name_withoutPrefix
    {
        get
        {
            // Removes every questgroup_ occurrence, so questgroup_intro gives intro.
            return this.name.Replace("questgroup_", string.Empty);
        }
    }

    public Status currentStatus
    {
        get
        {
            var inProgress = false;
            var isDone = false;
            {
                // 그룹 시작했는지 체크해서 상태 설정.
                isDone = player.ins.quest_group.done.Contains(this);
                // A group in the finished set skips the child scan and reports Done.
                if (isDone == false)
                {
                    for (int i = 0; i < child_quest_elements.Count; i++)
                    {
                        // The scan stops at the first child that is being done or is done.
                        if (player.ins.quest.doing.ContainsKey(child_quest_elements[i]) || player.ins.quest.done.Contains(child_quest_elements[i]))
                        {
                            inProgress = true;
                            break;
                        }
                    }
                }
            }


            {
                // With no child started or done and the group not finished, the result is Hidden;
                // a group with no children is Hidden unless it is in the finished set.
                if (inProgress == false)
                {
                    if (isDone == false)
                    {
                        return Status.Hidden;
                    }
                    else
                    {
                        return Status.Done;
                    }
                }
                else
                {
                    if ( isDone == false )
                    {
                        // child quest가 최소 하나라도 진행중 or 완료되었으면, 퀘스트 그룹이 현재 진행중으로 표시해야 함.
                        // quest group을 완료하는 것은 child quest의 완료.
                        if (completed_child_quest_count >= total_child_quest_count)
                        {
                            return Status.Completed;
                        }
                        else
                        {
                            return Status.Doing;
                        }

                    }
                    else
                    {
                        return Status.Done;
                    }
                }
            }
        }
    }

    public enum Status
    {
        Hidden,
        Doing,
        Completed,
        Done,
    }

    /// <summary>
    /// Group list sorting uses these values, so reordering the members changes the order in which
    /// groups are listed.
    /// </summary>
    public enum Type
    {
        Main,  // 퀘스트UI왼쪽에 출력, 
        Story,       // 게임의 메인 스토리 - 퀘스트UI
        Parallel,    // 이벤트 그룹별 병행 진행 가능 퀘스트 - 퀘스트UI
        Journal,     // 회상 - 퀘스트UI
        Contents_Unlock, // 컨텐츠 해금 퀘스트 - 퀘스트UI
    }
}
