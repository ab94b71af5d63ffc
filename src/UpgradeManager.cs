using System;
using System.Collections.Generic;

/// <summary>
/// Level cap, cost and stat of an upgradable place or enhancement.
/// </summary>
[Serializable]
public class UpgradeManager
{
    /// <summary>
    /// Caps by base rank; the cap in effect is the lv_max of the last step the base rank has
    /// reached, and 0 before the first step.
    /// </summary>
    public List<LvMaxStep> lv_max_steps = new List<LvMaxStep>();
    public CostFormular upgrade_cost_formular = new CostFormular();
    public data_place_upgrade.BuffFormular buff_stat_formular = new data_place_upgrade.BuffFormular();

    public int lv_max_now
    {
        get
        {
            int lv_max = 0;
            int rank_reached = -1;
            foreach (LvMaxStep step in lv_max_steps)
            {
                if (step.need_rank <= player.ins.character.base_rank && step.need_rank > rank_reached)
                {
                    rank_reached = step.need_rank;
                    lv_max = step.lv_max;
                }
            }
            return lv_max;
        }
    }

    [Serializable]
    public class LvMaxStep
    {
        public int need_rank;
        public int lv_max;
    }

    /// <summary>
    /// Geometric cost, rounded up: base 10, mult 1.5 at level 2 gives ceil(22.5) = 23. A refund
    /// gives back refund_rate of what the last level cost, rounded down.
    /// </summary>
    [Serializable]
    public class CostFormular
    {
        public data_currency_element currency;
        public double cost_base;
        public double cost_mult;
        public double refund_rate;

        /// <summary>
        /// Cost of going from level lv to lv + 1.
        /// </summary>
        public CurNumPair getUpgradeCost(int lv)
        {
            return new CurNumPair(currency, Math.Ceiling(cost_base * Math.Pow(cost_mult, lv)));
        }

        /// <summary>
        /// Given back for going from level lv down to lv - 1; 0 at level 0.
        /// </summary>
        public CurNumPair getRefundCost(int lv)
        {
            if (lv <= 0)
            {
                return new CurNumPair(currency, 0);
            }
            return new CurNumPair(currency, Math.Floor(getUpgradeCost(lv - 1).num * refund_rate));
        }
    }
}
