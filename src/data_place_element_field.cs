/*
 * Field place that resolves its boss, rare and alternative fish through naming conventions or a
 * rank-ordered list. Boss and rare fish are looked up in the global fish dictionary under
 * "fish_boss_" or "fish_rare_" plus the id without prefix. A missing rare fish falls back to the
 * boss. another_avaliable_boss returns the highest-ranked list entry whose quest is done and whose
 * rank rule matches the player, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class data_place_element_field : data_place_element
{
    public ObscuredBool boss_once;

    [System.Serializable]
    public class FishRankPair
    {
        public data_fish_element fish;
        public int rank;
        public bool appear_only_same_rank;
        public data_quest_element need_quest;
    }
    public List<FishRankPair> another_fish_list;

    public bool multiple_boss
    {
        get
        {
            // A null or empty list means the place has only its single named boss.
            return another_fish_list != null && another_fish_list.Count > 0;
        }
    }

    public data_fish_element fish_rare
    {
        get
        {
            string fish_rare_name = string.Format("fish_rare_{0}", name_noPrefix);
            if (data.ins.fish.dic.ContainsKey(fish_rare_name))
            {
                return data.ins.fish.dic[fish_rare_name];
            }
            return fish_boss;
        }
    }

    public data_fish_element fish_boss
    {
        get
        {
            // The dictionary indexer throws KeyNotFoundException if no boss fish exists for this
            // id.
            return data.ins.fish.dic[string.Format("fish_boss_{0}", name_noPrefix)];
        }
    }

    public data_fish_element another_avaliable_boss
    {
        get
        {
            if (multiple_boss)
            {
                // Sorts the serialized list itself, in ascending rank order, on every call. This
                // lets the backward loop below try the highest rank first.
                another_fish_list.Sort((a, b) =>
                {
                    if (a.rank < b.rank)
                        return -1;
                    else if (a.rank == b.rank)
                        return 0;
                    else
                        return 1;
                });

                // Example: ranks 3, 5 and 8 with player rank 6 and no same-rank flags. Index 2
                // (rank 8) fails, index 1 (rank 5) passes, so the rank-5 fish is returned.
                for (int i = another_fish_list.Count - 1; i >= 0; i--)
                {
                    if (another_fish_list[i].need_quest != null && player.ins.quest.done.Contains(another_fish_list[i].need_quest) == false)
                        continue;

                    // Same-rank entries match only an exact rank; the others match once the player
                    // has reached their rank.
                    if (another_fish_list[i].appear_only_same_rank)
                    {
                        if (player.ins.character.rank == another_fish_list[i].rank)
                        {
                            return another_fish_list[i].fish;
                        }
                    }
                    else
                    {
                        if (player.ins.character.rank >= another_fish_list[i].rank)
                        {
                            return another_fish_list[i].fish;
                        }
                    }

                }
            }
            return null;
        }
    }
}
