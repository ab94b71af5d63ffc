using UnityEngine;

/// <summary>
/// The player's derived stats, worked out on every read from the parts that raise them: the pet,
/// skin ranks (hat, hair, inven), monument upgrades, the bought buff, rank and the rampage level.
/// A monument whose formula is a Value adds to the stat; any other formula multiplies it. A part
/// the data lacks leaves the stat at its base.
/// </summary>
public class player_status
{
    public const float CRIT_RATE_BASE = 0.1f;
    public const float CRIT_MULT_BASE = 2f;
    /// <summary>
    /// Mana per second.
    /// </summary>
    public const float MANA_REGEN_BASE = 0.2f;
    public const int RAMPAGE_MAXLV_BASE = 5;
    public const float RAMPAGE_MULT_PER_LV = 0.1f;
    /// <summary>
    /// Gold and experience while the bought buff runs.
    /// </summary>
    public const float BUFF_MULT = 2f;

    public const string MONUMENT_GOLD = "place_monument_gold";
    public const string MONUMENT_EXP = "place_monument_exp";
    public const string MONUMENT_CRIT = "place_monument_crit";
    public const string MONUMENT_TRACE = "place_monument_trace";
    public const string MONUMENT_BALLOON = "place_monument_balloon";
    public const string MONUMENT_MANA = "place_monument_mana";
    public const string MONUMENT_RAMPAGE = "place_monument_rampage";

    // Damage
    /// <summary>
    /// The active pet multiplies the character's dps (and so the rod's).
    /// </summary>
    public float dps_mult
    {
        get { return player.ins.pet.isActivated ? player.ins.pet.dps_mult : 1f; }
    }

    public float crit_rate
    {
        get { return CRIT_RATE_BASE + skin_multSum(data_skin.Type.hat); }
    }

    public float crit_mult
    {
        get { return monument(MONUMENT_CRIT, CRIT_MULT_BASE); }
    }

    // Rewards
    public float gold_mult
    {
        get { return monument(MONUMENT_GOLD, 1f + skin_multSum(data_skin.Type.inven)) * buff_mult; }
    }

    public float exp_mult
    {
        get { return monument(MONUMENT_EXP, 1f + skin_multSum(data_skin.Type.hair)) * buff_mult; }
    }

    public float trace_mult
    {
        get { return monument(MONUMENT_TRACE, 1f); }
    }

    public float balloon_mult
    {
        get { return monument(MONUMENT_BALLOON, 1f); }
    }

    public float mana_regen
    {
        get { return monument(MONUMENT_MANA, MANA_REGEN_BASE); }
    }

    // Rampage
    public int rampage_maxLv
    {
        get { return Mathf.RoundToInt(monument(MONUMENT_RAMPAGE, RAMPAGE_MAXLV_BASE)); }
    }

    /// <summary>
    /// Each rampage level adds a tenth to the catch's gold and experience.
    /// </summary>
    public float rampage_mult_now
    {
        get { return 1f + (int)game.ins.character.rampage_lv * RAMPAGE_MULT_PER_LV; }
    }

    // Level cap
    /// <summary>
    /// Levels (character, rod, pet, turrets) may pass the rank's level max by exp_lvDiff_max, the
    /// distance at which this rank's highest fish stop giving experience.
    /// </summary>
    public int overLv_max_now()
    {
        return data.ins.setting.max_lv + data.ins.setting.exp_lvDiff_max;
    }

    /// <summary>
    /// 1 up to the rank's level max, then falling evenly to 0 at overLv_max_now.
    /// </summary>
    public float exp_overLv_penalty
    {
        get
        {
            int lv_max = data.ins.setting.max_lv;
            int over = (int)player.ins.character.lv - lv_max;
            if (over <= 0)
                return 1f;

            return Mathf.Clamp01(1f - over / (float)(overLv_max_now() - lv_max));
        }
    }

    // Sonar
    public bool sonar_enabled
    {
        get { return player.ins.character.base_rank >= data.ins.setting.sonar_rank; }
    }

    /// <summary>
    /// Sight range: base times mult for every base rank past the sonar rank.
    /// </summary>
    public float sonar_distance
    {
        get { return data.ins.setting.sonar_distance_base * Mathf.Pow(data.ins.setting.sonar_distance_mult, sonar_ranks); }
    }

    /// <summary>
    /// Reach for hidden catches, grown the same way as the sight range.
    /// </summary>
    public float sonar_reach
    {
        get { return data.ins.setting.sonar_reach_base * Mathf.Pow(data.ins.setting.sonar_reach_mult, sonar_ranks); }
    }

    int sonar_ranks
    {
        get { return Mathf.Max(0, player.ins.character.base_rank - data.ins.setting.sonar_rank); }
    }

    // Parts
    float buff_mult
    {
        get { return player.ins.www.Check_Buff() ? BUFF_MULT : 1f; }
    }

    float skin_multSum(data_skin.Type type)
    {
        player_skin_stat stat = player.ins.skin.Get_Stat(type);
        return stat == null ? 0f : stat.multSum;
    }

    /// <summary>
    /// Applies a monument's upgrade to a stat; a monument that is not constant counts in the world
    /// the player is in, as its currency would.
    /// </summary>
    float monument(string name, float value)
    {
        player_place_element element = player.ins.place.Get_dic(name);
        if (element == null || !element.place.upgradable_place)
            return value;

        if (!element.place.constant && !player.ins.dimension.is_base_dimension(true))
            element = player.ins.place.Get_dic(name + "_parallel");

        float stat = element.Get_Stat_Sum();
        if (element.place.upgrade_manager.buff_stat_formular.op_type == data_place_upgrade.BuffFormular.ApplyType.Value)
            return value + stat;
        return value * stat;
    }
}
