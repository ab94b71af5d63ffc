/*
 * Record asset mapping a rank index to an amount needed and a reward. Explicit entries come first,
 * then a repeating term entry, optionally capped by reward_term_rank_max.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;


[System.Serializable]
public class data_record_element : ScriptableObject
{
    [System.Serializable]
    public struct NeedRewardPair
    {
        public ObscuredInt need;
        public CurNumPair reward;
    }

    public NeedRewardPair[] reward;
    public NeedRewardPair reward_term;
    public ObscuredInt reward_term_rank_max;

    public int reward_need_now(int rank)
    {
        // Negative ranks are clamped to the first explicit entry.
        if(rank < 0)
        {
            rank = 0;
        }

        if (reward.Length > rank)
        {
            return reward[rank].need;
        }
        else
        {
            // Example: 3 explicit entries and a cap of 2 make ranks 3 and 4 use the term, while
            // rank 5 returns -1. A cap of zero or less repeats the term without limit.
            if (reward_term_rank_max <= 0 || reward_term_rank_max + reward.Length > rank)
            {
                return reward_term.need;
            }
            return -1;
        }
    }

    public int reward_need_max
    {
        get
        {
            // Twice the term's need minus one, so a need of 50 gives 99.
            return reward_term.need * 2 - 1;
        }
    }

    public CurNumPair reward_now(int rank)
    {
        if(rank < 0)
        {
            rank = 0;
        }

        if (reward.Length > rank)
        {
            return reward[rank].reward;
        }
        else
        {
            if (reward_term_rank_max <= 0 || reward_term_rank_max + reward.Length > rank)
            {
                return reward_term.reward;
            }
            // Past the cap there is no reward, mirroring the -1 from reward_need_now.
            return null;
        }
    }
}
