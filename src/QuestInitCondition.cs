/*
 * Decides when a quest becomes available from an init type plus a condition checker.
 * checkCondition gives false for Manual and otherwise defers to the checker. init_quest and
 * init_place pull the target quest or place out of the first matching condition, but only when the
 * init type is Prev_Quest or Arrive_Place.
 */
using UnityEngine;

[System.Serializable]
public class QuestInitCondition
{
    public QuestInitType init_type;

    [ConditionalEnumShow("init_type", true, QuestInitType.Achieve_Rank, QuestInitType.Arrive_Place, QuestInitType.Prev_Quest, QuestInitType.Random_Encount)]
    public DimensionalConditionChecker condition_checker;

    public data_quest_element init_quest
    {
        get
        {
            // Parsed as (init_type == Prev_Quest) == false, so every type other than Prev_Quest
            // returns null.
            if (init_type == QuestInitType.Prev_Quest == false)
            {
                return null;
            }
            else
            {
                // The first Clear_Quest condition supplies the quest; with none, the getter falls
                // through to null.
                foreach (var cond in condition_checker.conditions)
                {
                    if (cond.type == DimensionalConditionChecker.Condition.Condition_Type.Clear_Quest)
                    {
                        return cond.target_quest;
                    }
                }
            }
            return null;
        }
    }

    public data_place_element init_place
    {
        get
        {
            if (init_type == QuestInitType.Arrive_Place == false)
            {
                return null;
            }
            else
            {
                // Same scan as init_quest, but matching Arrive_Place and returning its target
                // place.
                foreach ( var cond in condition_checker.conditions )
                {
                    if ( cond.type == DimensionalConditionChecker.Condition.Condition_Type.Arrive_Place )
                    {
                        return cond.target_place;
                    }
                }
            }
            return null;
        }
    }

    public bool checkCondition()
    {
        if (init_type == QuestInitType.Manual) 
        { //NONE해결에 대한 보장이 없으므로 manual은 항상 false로 잡을것.
            return false;
        }
        else
        {
            return condition_checker.check_condition();
        }
    }

    public enum QuestInitType
    { // 해당 퀘스트가 출력될 조건에 대한 정보
        Manual, //스토리 등장에 사용
        Achieve_Rank,
        Arrive_Place,
        Prev_Quest,   // TARGET_NAME 퀘스트 완료 시 생성
        Random_Encount, // QuestProcessEncounter의 capsule에 맞추어 작성.
        Server_Event, // 서버에서 무조건 100% 발생하는 특정 이벤트
    }
}
