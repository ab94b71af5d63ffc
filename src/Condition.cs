/*
 * Decides whether a set of game-state conditions holds. DimensionalConditionChecker either returns
 * a fixed answer or, in Check_Conditions mode, ANDs every Condition in its list. Each Condition
 * reads the player singleton's dimension, rank, quest and ship state at the moment it is checked
 * and compares that state with one of its own target fields. Add_Condition builds entries from
 * code, while the serializable fields let the same entries be set in the Inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DimensionalConditionChecker {
    /// <summary>
    /// Always_Valid is the first member of Check_Mode, so a checker whose mode was never set passes
    /// every check.
    /// </summary>
    public Check_Mode check_mode;
    [Tooltip("각종 컨디션 체크리스트, AND 체크")]
    public List<Condition> conditions;

    /// <summary>
    /// The target_dimension argument is stored in target_difficulty, which is the field that
    /// Parallel_Difficulty, Parallel_Difficulty_Is_Not and Highest_Cleared_Dimension compare
    /// against. Condition.target_dimension and deceived_by_fake_base keep their defaults.
    /// </summary>
    public void Add_Condition(Condition.Condition_Type type, int target_rank = 0, int target_dimension = 0, data_quest_element target_quest = null, data_place_element target_place = null) {
        Condition temp = new Condition();
        temp.type = type;
        temp.target_rank = target_rank;
        temp.target_difficulty = target_dimension;
        temp.target_quest = target_quest;
        temp.target_place = target_place;

        // The list is created on first use, so a checker that came without a serialized list can
        // still take entries.
        if(conditions == null) {
            conditions = new List<Condition>();
        }
        conditions.Add(temp);
    }

    public bool check_condition() {
        switch (check_mode) {
            case Check_Mode.Always_Invalid:
                return false;

            case Check_Mode.Always_Valid:
                return true;

            case Check_Mode.Check_Conditions:
                return this.check_condition_internal();

            // Only a value outside the three named modes reaches this branch, and it fails.
            default:
                break;
        }

        return false;
    }

    bool check_condition_internal() {
        // A null or empty list fails, so Check_Conditions with no entries returns false rather
        // than true.
        if (this.conditions != null && this.conditions.Count > 0) {

            // 리스트에 등록된 컨디션들 모두 체크, 하나라도 false면 false(AND)
            foreach (var item in this.conditions) {
                if (item.check_condition() == false) {
                    return false;
                }
            }

            return true;
        }
        return false;
    }

    [System.Serializable]
    public class Condition {
        public Condition_Type type;    // 조건 타입
        public bool deceived_by_fake_base;  // 가베 차원에서도 '가짜 평차' 상태에서는 평차의 결과를 가져올지 여부(즉, 평차의 랭킹을 가져오는지)

        public int target_rank;         // 타입 0, 1, 2, 3 일 경우 번호
        public int target_dimension;
        public int target_difficulty;   // 타입 6, 9, 10 일 경우 번호
        public data_quest_element target_quest; // 타입 7 일 경우 번호
        public data_place_element target_place;     // 타입 8 일 경우 번호

        /// <summary>
        /// The first seven members take 0 to 6 by position, and the last four take 9, 7, 8 and 10
        /// as written. Unity stores enum fields by their number, so renumbering a member changes
        /// the meaning of conditions that are already saved.
        /// </summary>
        public enum Condition_Type {
            Rank_Over,
            Rank_Base_Over,
            Reach_Rank,
            Reach_Rank_Base,
            Base_Dimension,
            Parallel_Dimension,
            Parallel_Difficulty,
            Parallel_Difficulty_Is_Not = 9,
            Clear_Quest = 7,
            Arrive_Place = 8,
            Highest_Cleared_Dimension = 10,
        }

        public bool check_condition() {
            // The rank is read for every type, including types that ignore it.
            int rank = get_current_dimension_rank();

            switch (this.type) {
                case Condition_Type.Base_Dimension:
                    return player.ins.dimension.is_base_dimension(this.deceived_by_fake_base);

                case Condition_Type.Parallel_Dimension:
                    return player.ins.dimension.is_base_dimension(this.deceived_by_fake_base) == false;

                case Condition_Type.Parallel_Difficulty:
                    return player.ins.dimension.current_dimension_difficulty == target_difficulty;

                case Condition_Type.Parallel_Difficulty_Is_Not:
                    return player.ins.dimension.current_dimension_difficulty != target_difficulty;

                // 이상
                case Condition_Type.Rank_Over:
                    // This passes at or above the target. With target_rank 3, a rank of 3 or 4
                    // passes.
                    return rank >= target_rank;

                // 이상, 평차기준
                case Condition_Type.Rank_Base_Over:
                    // This uses base_rank whatever the dimension state or the
                    // deceived_by_fake_base flag.
                    return (int)player.ins.character.base_rank >= target_rank;

                case Condition_Type.Reach_Rank:
                    // This needs exact equality. With target_rank 3, a rank of 4 passes Rank_Over
                    // but fails here.
                    return rank == target_rank;

                case Condition_Type.Reach_Rank_Base:
                    return (int)player.ins.character.base_rank == target_rank;

                case Condition_Type.Clear_Quest:
                    // This passes once target_quest is in the player's done collection.
                    return player.ins.quest.done.Contains(this.target_quest);

                case Condition_Type.Arrive_Place:
                    // This passes only while the ship's current place equals target_place.
                    return (player.ins.ship.place == target_place);

                case Condition_Type.Highest_Cleared_Dimension:
                    // target_difficulty is the threshold here. With a value of 2, the check passes
                    // once the highest cleared dimension is 2 or more.
                    return player.ins.dimension.highest_cleared_dimension >= target_difficulty;

                default:
                    break;
            }

            return false;
        }

        /// <summary>
        /// 현재 차원 난이도는 한계차원이면 평차, 반대면 병차.
        /// </summary>
        int get_current_dimension_rank() {
            // Only the Fake_Base state looks at deceived_by_fake_base: true returns base_rank and
            // false returns parallel_rank. Every other state returns the ordinary character rank.
            switch (player.ins.dimension.dimension_state) {
                case player_dimension.Dimension_State.Fake_Base:
                    // 가베 차원에서는, 평민주점 이벤트에서 가베데스크 엔딩 체크를 위해 특별 처리. 이 경우 그냥 평차 랭크를 받아옴.
                    return deceived_by_fake_base == true ? (int)player.ins.character.base_rank : (int)player.ins.character.parallel_rank;

                default:
                    return (int)player.ins.character.rank;
            }
        }
    }

    public enum Check_Mode {
        Always_Valid,
        Always_Invalid,
        Check_Conditions
    }
}
