/*
 * Defines what a quest asks for: a target asset, a count, a place and a dimension. Get_Language
 * picks a language key by the target's runtime type and fills it with progress, count and
 * localized name.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class data_quest_element_task {
    public ScriptableObject so;
    public ObscuredInt num; // 수량 등 추가 조건

    public data_place_element place; // 해당 위치에서만 퀘스트 완료 가능

    public Dimension_Type task_active_dimension;

    [ConditionalEnumShow("task_active_dimension", true, Dimension_Type.Parallel)] // Parallel의 경우만 난이도 적용 포탈을 확인해야 하므로 EnumShow.
    public int task_active_dimension_difficulty;

    public bool isExist {
        get {
            return so != null;
        }
    }

    /// <summary>
    /// now is the current progress; fish, currency, record and skill keys take now and num, while
    /// skin and place keys take only the name.
    /// </summary>
    public string Get_Language(int now) {
        if (so is data_fish_element) {
            var data = (data_fish_element)so;
            // The fish key is built from the fish type, so each type needs its own task_fish_
            // entry.
            return stringFormat.get_language("task_fish_" + data.type.ToString(), now, num, stringFormat.get_language(data.name));
        } else
        if (so is data_currency_element) {
            var data = (data_currency_element)so;
            return stringFormat.get_language("task_cur", now, num, stringFormat.get_language(data.name), data.quad);
        } else
        if (so is data_skin_element) {
            var data = (data_skin_element)so;
            return stringFormat.get_language("task_skin_set", stringFormat.get_language(data.name));
        }
        else
        if (so is data_place_element) {
            var data = (data_place_element)so;
            return stringFormat.get_language("task_place", stringFormat.get_language(data.name));
        }
        else
        if (so is data_record_element) {
            var data = (data_record_element)so;
            return stringFormat.get_language("task_record", now, num, stringFormat.get_language(data.name));
        }
        else
        if (so is data_skill_element) {
            var data = ( data_skill_element )so;
            return stringFormat.get_language("task_skill", now, num, stringFormat.get_language(data.name));
        }

        // When so is null or of none of these types, only the progress number is shown.
        return now.ToString();
    }

    public bool player_in_target_dimension
    {
        get
        {
            // Delegates to the player's dimension state with this task's dimension and difficulty.
            return player.ins.dimension.is_in_target_dimension(task_active_dimension, task_active_dimension_difficulty);
        }
    }
}
