using System;
using System.Collections.Generic;

/// <summary>
/// The endless fish: reaching a target level in one fight pays that level's rewards once.
/// </summary>
[Serializable]
public class data_fish_infinite_element : data_fish_element
{
    public List<LvRewardPair> reward_list;

    /// <summary>
    /// Pays every reward whose target level is above the best record so far and within the level
    /// reached in this fight. Must run before the record is raised by Add_fish.
    /// </summary>
    public void check_reward()
    {
        int lv_before = player.ins.fish.get_fish_bestrecord(name);
        int lv_reached = game.ins.fish_infinite.lv_now;

        foreach (LvRewardPair pair in reward_list)
        {
            if (pair.target_level <= lv_before || pair.target_level > lv_reached)
            {
                continue;
            }

            if (pair.reward != null)
            {
                player.ins.skin.Add(pair.reward);
            }
            if (pair.reward_currency != null && pair.reward_currency.Count > 0)
            {
                player.ins.currency.Adds(pair.reward_currency);
            }
        }
    }

    [Serializable]
    public class LvRewardPair
    {
        public int target_level;
        public data_skin_element reward;
        public List<CurNumPair> reward_currency;
    }
}
