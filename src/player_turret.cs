using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One ship turret's level, kept apart for the base and parallel worlds like the character's; its
/// number is its place in player.turret and picks its row in data.ins.setting.turret. A turret
/// fights once base_rank reaches its need_rank.
/// </summary>
public class player_turret : MonoBehaviour
{
    private ObscuredInt lv_base;
    private ObscuredInt lv_parallel;

    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    int no { get { return System.Array.IndexOf(player.ins.turret, this); } }

    data_setting_turret setting { get { return data.ins.setting.turret[no]; } }

    void Load()
    {
        // Levels start at 1, as the rod's do; saves without the key keep that.
        load_lv(out lv_base, "base");
        load_lv(out lv_parallel, "parallel");
    }

    void load_lv(out ObscuredInt target, string key)
    {
        target = 1;
        if (player.ins.json["turret"][no.ToString()][key]["lv"] != null)
            target = player.ins.json["turret"][no.ToString()][key]["lv"].AsInt;
    }

    void Save()
    {
        player.ins.json["turret"][no.ToString()]["base"]["lv"].AsInt = lv_base;
        player.ins.json["turret"][no.ToString()]["parallel"]["lv"].AsInt = lv_parallel;
    }

    /// <summary>
    /// Base and Fake_Base read and write the base level; every other state the parallel one.
    /// </summary>
    public ObscuredInt lv
    {
        get
        {
            if (player.ins.dimension.is_base_dimension(true))
                return lv_base;
            return lv_parallel;
        }
        set
        {
            if (player.ins.dimension.is_base_dimension(true))
                lv_base = value;
            else
                lv_parallel = value;
        }
    }

    public bool canUse
    {
        get { return player.ins.character.base_rank >= setting.need_rank; }
    }

    /// <summary>
    /// Damage per second at a level: dps_base * lv * dps_mult^lv, raised by the turret's enhance and
    /// by the skins of its turret type. A locked turret deals none.
    /// </summary>
    public double dps(int lv)
    {
        if (!canUse)
            return 0;

        data_setting_turret s = setting;
        double ret = (float)s.dps_base * lv * Mathf.Pow((float)s.dps_mult, lv);

        if (s.enhance != null)
        {
            player_enhance_element enhance = player.ins.enhance.Get_element(s.enhance);
            if (enhance != null)
                ret *= 1 + enhance.Get_stat_now();
        }

        player_skin_stat skin = player.ins.skin.Get_Stat((data_skin.Type)((int)data_skin.Type.turret_00 + no));
        if (skin != null)
            ret *= 1 + skin.multSum;

        return ret;
    }

    /// <summary>
    /// One volley: a second's damage for each second of the attack term.
    /// </summary>
    public double damage
    {
        get { return dps(lv) * setting.attack_term; }
    }

    /// <summary>
    /// Buys one level with gold, up to the same cap as the rod.
    /// </summary>
    public void Upgrade()
    {
        if (!canUse)
            return;

        if (lv >= player.ins.status.overLv_max_now())
        {
            ui.ins.alert.alert("alert_lvMax", true);
            return;
        }
        double gold_need = setting.gold_need(lv);
        if (!player.ins.currency.gold.Can_Use(gold_need))
        {
            ui.ins.alert.alert("alert_no_gold", true);
            return;
        }

        player.ins.currency.gold.Use(gold_need);
        lv++;
        sound.ins.Play_Sfx("sfx_fx_upgrade");
        Refresher.UI.Invoke();
    }

    public void reset_parallel_turret()
    {
        lv_parallel = 1;
    }

    public void Godmod_LvMax()
    {
        if (!godmod.ins.isGodmod)
            return;

        lv = player.ins.status.overLv_max_now();
    }
}
