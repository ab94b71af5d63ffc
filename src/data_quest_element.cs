using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class data_quest_element : ScriptableObject {
    public data_quest_group_element parent_group;

    public QuestInitCondition init_condition; // 퀘스트가 퀘스트UI에 출력될 조건

    public data_quest.Type info_type; // 퀘스트의 종류에 따라 원하는 정렬 순으로 퀘스트UI에 출력하기 위해 사용하는 정보

    public data_npc_element info_npc; // 퀘스트를 받는 npc. 받은 직후부터 보고하기 전까지의 퀘스트 대화에 사용. npc를 클릭할 경우 이 npc의 부모 quest 그룹의 대화들을 load하는 방식으로 봐야 함.

    public data_quest_element_task task; // 퀘스트 제작 조건

    public data_tutorial_element tutorial_after_quest_done; // 임무 완료 보고 이후 튜토리얼. null도 가능.

    public data_place_element reward_place; // 보상 수령 위치

    public Dimension_Type reward_dimension; // 보상 수령 배경.
    [ConditionalEnumShow("reward_dimension", true, Dimension_Type.Parallel)] // Parallel의 경우만 난이도 적용 포탈을 확인해야 하므로 EnumShow.
    public int reward_dimension_difficulty; // 난이도를 0부터 1, 2.. 이런 식으로 처리해야 할 경우가 있으니.

    public List<CurNumPair> reward;
    public List<data_skin_element> reward_skin;

    public ObscuredBool reward_disabled; // quest단위로 철회해야 할 일이 생겼을 때 사용.

    public data_cutscene_element reward_cutscene; // 보상 보고 이후 컷신 발동. null가능.

    public bool player_in_target_dimension
    {
        get
        {
            return player.ins.dimension.is_in_target_dimension(reward_dimension, reward_dimension_difficulty);
        }
    }

    /// <summary>
    /// Returns null while the quest is not in progress. It points to task.place until progress
    /// reaches task.num, then to reward_place.
    /// </summary>
    public data_place_element target_now {
        get {
            if (player.ins.quest.doing.ContainsKey(this) == false) {
                return null;
            } else {
                if (player.ins.quest.doing[this] < task.num) {//quest process가 퀘스트 목표보다 작으면 task 달성 전.
                    return task.place;
                } else {
                    return reward_place;
                }
            }
        }
    }

    public string name_withoutPrefix
    {
        get
        {
            return this.name.Replace("quest_", string.Empty);
        }
    }

    /// <summary>
    /// A quest in done is always Done, whether or not it is still in doing. Completed means it is
    /// in progress and Get_Can_Reward is true.
    /// </summary>
    public Status currentStatus
    {
        get
        {
            var inProgress = player.ins.quest.doing.ContainsKey(this);
            var isDone = player.ins.quest.done.Contains(this);
            {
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
                        if ( player.ins.quest.Get_Can_Reward( this ))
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
}
