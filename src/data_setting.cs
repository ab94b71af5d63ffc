/*
 * Game balance asset holding fixed exponential curves for damage, gold, experience and level
 * bands, plus tunable values for turrets, timings, sonar and portals. Several getters read the
 * current player's rank, potion usage or place state, so their results change with player
 * progress. Each data_setting_turret lives in the turret array and finds its own number from its
 * index there.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class data_setting : ScriptableObject
{
    private const float dps_base = 30f;
    private const float dps_mult = 1.01f;
    private const float gold_base = 10f;
    private const float gold_mult = 1.02f;
    public const float EXP_NEED_BASE = 4.8f;
    public const float EXP_NEED_MULT = 1.005f;
    private const float rod_gold_base = 8f;
    private const float rod_gold_mult = 1.008f;
    private const float lvMax_mult = 1.1f;
    private const float fish_life_mult_base = 0.8f;
    private const float fish_life_mult = 1.006f;
    public const int TPS_MAX = 5;
    public const int TPS_OVER = 2;

    private const double skill_potion_mana_base = 30;

    public const int MAX_RANK = 47;

    public ObscuredFloat rod_dps_mult;
    public data_setting_turret[] turret;
    public ObscuredFloat time_wait_min;
    public ObscuredFloat time_wait_max;
    public ObscuredFloat time_found;
    public ObscuredFloat time_done;

    public ObscuredInt rampage_need_rank;
    public ObscuredInt mastery_need_rank;
    public ObscuredInt amber_need_rank;

    public ObscuredFloat place_special_002_min;
    public ObscuredFloat place_special_002_mult;
    
    public data_quest_element pet_need_quest;
    public ObscuredFloat pet_dps_mult;
    
    public ObscuredFloat sonar_distance_base;
    public ObscuredFloat sonar_distance_mult;
    public ObscuredInt sonar_rank;
    public ObscuredFloat sonar_reach_base;
    public ObscuredFloat sonar_reach_mult;
    
    public ObscuredFloat portal_need_mana_rate;
    public ObscuredInt portal_rank;

    [HideInInspector]
    public ObscuredVector2 default_position = new Vector2(401, 176);

    /// <summary>
    /// Linear times exponential: level 10 gives 30 × 10 × 1.01^10 ≈ 331.4.
    /// </summary>
    public double Get_dps_base(int lv)
    {
        return dps_base * lv * Mathf.Pow(dps_mult, lv);
    }

    public double Get_gold(int lv)
    {
        // Level 0 gives 10, and each further level multiplies the result by 1.02.
        return gold_base * Mathf.Pow(gold_mult, lv);
    }

    public int exp_lvDiff_max
    {
        get
        {
            // Three quarters of the player's current level band, with a floor of 20. At rank 10
            // the band is 31 − 24 = 7, which rounds to 5, so the floor of 20 applies.
            int lvDiff_band = Mathf.RoundToInt((Get_lvMax(player.ins.character.rank) - Get_lvMin(player.ins.character.rank)) * 0.75f);
            int lvDiff_min = 20;

            return Mathf.Max(lvDiff_band, lvDiff_min);
        }
    }

    public float Get_exp(int lv, int lv_character)
    {
        int lv_diff = lv_character - lv;

        // Fish above the character's level count as zero difference, giving full experience.
        if (lv_diff < 0)
        {
            lv_diff = 0;
        }

        int lv_diff_max = exp_lvDiff_max;

        float exp = 0;

        if (lv_diff > lv_diff_max)
        {
            exp = 0;
        }
        else
        {
            // Quadratic falloff from 1 at equal level to 0 at the maximum difference. With a
            // maximum of 20, a 10-level gap gives (1 − 0.5)² = 0.25.
            exp = Mathf.Pow(Mathf.Lerp(1, 0, lv_diff / (float)lv_diff_max),2f);
        }

        return exp;
    }

    public double rod_gold_need(int lv)
    {
        // Rod upgrade cost is the shared gold curve multiplied by the rod's own curve.
        return data.ins.setting.Get_gold(lv) * (rod_gold_base * Mathf.Pow(rod_gold_mult, lv));
    }

    public int Get_lvMax(int rank)
    {
        // Below the top rank, the next rank's curve is used. At MAX_RANK the rank itself is used,
        // so the maximum stops growing.
        if (rank < MAX_RANK)
        {
            rank++;
        }

        // Rank 10 is bumped to 11, giving floor(11 × 1.1^11) = 31.
        return Mathf.FloorToInt(rank * Mathf.Pow(lvMax_mult, rank));
    }

    public int Get_lvMin(int rank)
    {
        // Same curve at the unbumped rank, scaled by 0.95: rank 10 gives floor(24.64) = 24.
        return Mathf.FloorToInt(rank * Mathf.Pow(lvMax_mult, rank) * 0.95f);
    }

    public double Get_fish_life_base(int lv)
    {
        // Fish life reuses the DPS curve, scaled by 0.8 × 1.006^lv.
        return Get_dps_base(lv) * Mathf.Pow(fish_life_mult, lv) * fish_life_mult_base;
    }

    public double skill_potion_correction
    {
        get
        {
            // Grows by 0.0002 per potion used and caps at 1 after 5000 uses, so skill_potion_mana
            // tops out at 60.
            double val = Mathf.Clamp01((float)(0.0002 * player.ins.currency.potion.num_used));
            return val;
        }
    }

    public double skill_potion_mana
    {
        get
        {
            return skill_potion_mana_base * (1 + skill_potion_correction);
        }
    }

    public int max_lv
    {
        get
        {
            return Get_lvMax(player.ins.character.rank);
        }
    }

    public float place_special_002_rate
    {
        get
        {
            // The player's stored rand for place_special_002 is cast to int before scaling. The
            // dictionary lookup throws if that place is missing.
            return place_special_002_min + (int)player.ins.place.dic["place_special_002"].rand * place_special_002_mult;
        }
    }
}

[System.Serializable]
public class data_setting_turret
{
    public ObscuredFloat attack_term;
    public ObscuredInt attack_split;
    public ObscuredFloat dps_base;
    public ObscuredFloat dps_mult;
    public ObscuredInt need_rank;
    public ObscuredFloat gold_base;
    public ObscuredFloat gold_mult;
    public data_enhance_element enhance;
    public Sprite icon;

    public double gold_need(int lv)
    {
        // Turret cost is the shared gold curve multiplied by this turret's own base and multiplier
        // curve.
        return data.ins.setting.Get_gold(lv) * ((float)gold_base * Mathf.Pow((float)gold_mult, lv));
    }

    public int no
    {
        get {
            // Index in the setting's turret array, or -1 when this entry is not in it.
            return System.Array.IndexOf(data.ins.setting.turret, this);
        }
    }
}
