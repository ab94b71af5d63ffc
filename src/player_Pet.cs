/*
 * Tracks the pet's level and experience twice, once for the base dimension and once for the
 * parallel one. The public lv and exp properties route each read and write to the pair matching
 * the player's current dimension state. Experience comes in through Add_Exp, which rolls it over
 * into levels against a rising requirement and is capped by the player's current over-level limit.
 * Both pairs are saved and loaded with the Refresher events, and the pet's damage multiplier is
 * derived from the active level.
 */
using System;
using UnityEngine;
using SimpleJSON_Ex;

public class player_pet : MonoBehaviour
{
    #region VAR
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv_base;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv_parallel;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp_base;
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp_parallel;
    #endregion
    #region MAIN
    #region FUNC
    private void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }
    public void Load()
    {
        load_base();
        load_parallel();
    }
    private void load_base()
    {
        // A new or missing save starts the pet at level 1 with no experience.
        lv_base = 1;
        if(player.ins.json["pet"]["base"]["lv"] != null)
        {
            lv_base = player.ins.json["pet"]["base"]["lv"].AsInt;
        }
        exp_base = 0;
        if (player.ins.json["pet"]["base"]["exp"] != null)
        {
            exp_base = player.ins.json["pet"]["base"]["exp"].AsFloat;
        }
    }
    private void load_parallel()
    {
        lv_parallel = 1;
        if (player.ins.json["pet"]["parallel"]["lv"] != null)
        {
            lv_parallel = player.ins.json["pet"]["parallel"]["lv"].AsInt;
        }
        exp_parallel = 0;
        if (player.ins.json["pet"]["parallel"]["exp"] != null)
        {
            exp_parallel = player.ins.json["pet"]["parallel"]["exp"].AsFloat;
        }
    }
    // 펫 데이터 저장.
    public void Save()
    {
        player.ins.json["pet"]["base"]["lv"].AsInt = (int)lv_base;
        player.ins.json["pet"]["base"]["exp"].AsFloat = (float)exp_base;
        player.ins.json["pet"]["parallel"]["lv"].AsInt = (int)lv_parallel;
        player.ins.json["pet"]["parallel"]["exp"].AsFloat = (float)exp_parallel;
    }
    #endregion
    #region FUNC_SUB
    // 현재 차원 매우 중요.
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv
    {
        get
        {
            // Base and Fake_Base both use the base pet. Every other state uses the parallel one.
            if(player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
            {
                return lv_base;
            }
            else return lv_parallel;
        }
        set
        {
            if (player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
            {
                lv_base = value;
            }
            else lv_parallel = value;
        }
    }
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp
    {
        get
        {
            if (player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
            {
                return exp_base;
            }
            else return exp_parallel;
        }
        private set
        {
            if (player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
            {
                exp_base = value;
            }
            else exp_parallel = value;
        }
    }
    public float exp_need
    {
        get
        {
            // Grows exponentially with the active level, as EXP_NEED_BASE × EXP_NEED_MULT to the
            // power lv.
            return data_setting.EXP_NEED_BASE * Mathf.Pow(data_setting.EXP_NEED_MULT, (float)lv);
        }
    }
    public bool isActivated
    {
        get
        {
            // The pet works only after the configured quest is done. Until then Add_Exp and Add_Lv
            // do nothing.
            return player.ins.quest.done.Contains(data.ins.setting.pet_need_quest);
        }
    }
    public float dps_mult
    {
        get
        {
            // Each level adds the configured rate, raised by the enhance_pet stat. At rate 0.1,
            // enhance 0.5 and level 4, this gives 1 + 4 × 0.15 = 1.6.
            return 1f + (int)lv * ((float)data.ins.setting.pet_dps_mult * (1 + player.ins.enhance.Get_stat_now("enhance_pet")));
        }
    }
    public void reset_parallel_pet()
    {
        // Only the parallel pet goes back to level 1. The base pet is untouched.
        lv_parallel = 1;
        exp_parallel = 0;
    }
    public void Add_Exp(float exp_input)
    {
        if (!isActivated) return;
        // Incoming experience is scaled by the player's over-level penalty before being added.
        float exp_new_sum = (float)exp + exp_input * player.ins.status.exp_overLv_penalty;
        if(exp_new_sum < 0)
        {
            // When the penalised total would be negative, the raw input is used instead.
            exp_new_sum = exp_input;
        }
        // Keeps levelling while the total is strictly above the current need. If 250 is held
        // against a need of 100, one level is gained with 150 left, and the loop then checks 150
        // against the higher need of the new level.
        while (exp_new_sum > exp_need)
        {
            // Subtracts the need of the level being completed, before lv rises.
            exp_new_sum -= exp_need;
            Add_Lv();
            // Hitting the over-level cap drops any leftover experience.
            if((int)lv >= player.ins.status.overLv_max_now())
            {
                exp_new_sum = 0;
                break;
            }
        }
        // Writes through the private setter, so the remainder lands on the pet of the current
        // dimension.
        exp = exp_new_sum;
    }
    // 펫 레벨 상승.
    public void Add_Lv()
    {
        if (!isActivated) return;
        // Plays the upgrade animation, then raises the level of the current dimension's pet.
        anim.ins.pet.Upgrade();
        lv++;
    }
    public void Godmod_Lv_Max()
    {
        if (!godmod.ins.isGodmod) return;
        // Sets the active dimension's pet straight to the cap and leaves its experience unchanged.
        lv = player.ins.status.overLv_max_now();
    }
    #endregion
    #endregion
}
