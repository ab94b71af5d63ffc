/*
 * Keeps each place's saved progress (level, next charge time and a stored random value) in a
 * dictionary keyed by place name. The dictionary is rebuilt from player.ins.json on Refresher.Load
 * and written back on Refresher.Save. Load makes one entry for every place in data.ins.place.dic,
 * and a second "_parallel" entry for each non-constant place. While the trace currency is full,
 * the class also picks one legend place, fixes the index for the next pick, and lets the player
 * spend essence once to mark it upgraded. player_place_element holds one entry's state and handles
 * charging, paid level upgrades and refunds, and stat text.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class player_place : MonoBehaviour
{
    /// <summary>
    /// dic is assigned only in Load, so Get_dic and the shortcut properties below only work after
    /// the load event has fired.
    /// </summary>
    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    public Dictionary<string, player_place_element> dic { get; private set; }
    /// <summary>
    /// Returns null for an unknown name instead of throwing, unlike special_002 and farm, which
    /// index dic directly.
    /// </summary>
    public player_place_element Get_dic(string name)
    {
        if(dic.ContainsKey(name) == true)
        {
            return dic[name];
        }
        return null;
    }
    /// <summary>
    /// A null place gives null; otherwise the lookup goes by the place's name.
    /// </summary>
    public player_place_element Get_dic(data_place_element place)
    {
        if(place == null)
        {
            return null;
        }
        return Get_dic(place.name);
    }

    /// <summary>
    /// Essence spent on a legend upgrade, and the minimum stored level of the legend place before
    /// that upgrade is offered.
    /// </summary>
    public const int LEGEND_ESSENCE_NUM = 250;
    public const int LEGEND_ESSENCE_LV = 8;
    private data_place_element _place_legend;
    /// <summary>
    /// Index for the next legend pick. It is drawn right after a pick, saved, and used by the
    /// following pick, so the next legend place is settled before the current one is cleared.
    /// </summary>
    private ObscuredInt place_legend_next;
    /// <summary>
    /// True once essence has been spent on the current legend place; reset to false each time a new
    /// legend place is picked.
    /// </summary>
    public ObscuredBool place_legend_upgrade;
    public data_place_element place_legend
    {
        get
        {
            // A legend place exists only while trace is at its maximum. Below that, the cached
            // choice is cleared, so a new one is picked the next time trace fills.
            if(player.ins.currency.trace.num >= player.ins.currency.trace.element.max)
            {
                if(_place_legend == null)
                {
                    // Candidates are legend-type places whose rank is at or below the player's
                    // base_rank.
                    List<data_place_element> list = data.ins.place.list.Where((data_place_element p) => p.rank <= player.ins.character.base_rank &&
                                                                                                        p.type == data_place.Type.legend).ToList();
                    // place_legend_next is an index drawn from an earlier list. If the legend list
                    // has shrunk since then, for example after base_rank changed, this index can
                    // be outside the list, so it wraps; with no legend place there is none.
                    if (list.Count == 0)
                    {
                        return null;
                    }
                    // With 3 candidates and a stored index of 4, index 4 % 3 = 1 is used. The next
                    // index is then drawn from 0 to 2, because the integer Random.Range excludes
                    // its upper bound.
                    _place_legend = list[place_legend_next % list.Count];
                    place_legend_next = UnityEngine.Random.Range(0, list.Count);
                    place_legend_upgrade = false;
                }

                return _place_legend;
            }
            //else
            _place_legend = null;
            return _place_legend;
        }
    }
    public bool legend_canUpgrade
    {
        get
        {
            // Checks the stored level of the legend entry, not lv_now. It also needs the essence
            // rank gate and at least LEGEND_ESSENCE_NUM essence, and it is false once this legend
            // place is already upgraded.
            return place_legend != null &&
                    !place_legend_upgrade &&
                    dic[place_legend.name].lv >= LEGEND_ESSENCE_LV &&
                    player.ins.character.base_rank >= data.ins.currecny.essence.rank &&
                    player.ins.currency.essence.num >= LEGEND_ESSENCE_NUM;
        }
    }
    public void Upgrade_Legend()
    {
        if (!legend_canUpgrade)
        {
            return;
        }

        // Essence and the legend fight are checked again here because the action runs only after
        // the player confirms the warning, and the state may have changed by then.
        Action action = delegate
        {
            if (!player.ins.currency.essence.Can_Use(LEGEND_ESSENCE_NUM))
            {
                ui.ins.alert.alert("alert_need_essence", true);
                return;
            }
            if (game.ins.Is_Fighting_Legend)
            {
                ui.ins.alert.alert("alert_legend_infight", true);
                return;
            }

            player.ins.currency.essence.Use(LEGEND_ESSENCE_NUM);
            player.ins.place.place_legend_upgrade = true;
            ui.ins.alert.alert("alert_place_legend_upgrade", true);
            sound.ins.Play_Sfx("sfx_fx_skill");
            Refresher.UI.Invoke();
        };
        // The warning shows the cost next to the current essence balance, and it runs the action
        // only if the player continues.
        ui.ins.warning.Add("warning_place_legend", "continue", "cancel", action, LEGEND_ESSENCE_NUM, player.ins.currency.essence.num);
    }

    void Load()
    {
        // A fresh dictionary is built on each load, so entries from earlier loads are dropped.
        dic = new Dictionary<string, player_place_element>();
        var keys = data.ins.place.dic.Keys;

        foreach (var key in keys)
        {
            load_by_key(key);
            // Non-constant places also get a parallel entry, saved under its own key.
            if (data.ins.place.dic[key].constant == false)
            {
                load_by_key_parallel(key);
            }
        }

        _place_legend = null;
        // The saved legend is restored only if its name still exists in the place data; otherwise
        // the getter picks a new one when trace is full.
        string place_legend_json = player.ins.json["place_legend"].Value;
        if (string.IsNullOrEmpty(place_legend_json) == false && data.ins.place.dic.ContainsKey(place_legend_json))
        {
            _place_legend = data.ins.place.dic[place_legend_json];
        }
        place_legend_next = 0;
        // Keys missing from the save leave the defaults of index 0 and not upgraded.
        if (player.ins.json["place_legend_next"] != null)
        {
            place_legend_next = player.ins.json["place_legend_next"].AsInt;
        }
        place_legend_upgrade = false;
        if (player.ins.json["place_legend_upgrade"] != null)
        {
            place_legend_upgrade = player.ins.json["place_legend_upgrade"].AsBool;
        }
    }
    /// <summary>
    /// A place with no saved node starts with level, charge time and rand all at 0.
    /// </summary>
    void load_by_key(string key)
    {
        if(player.ins.json["place"][key] != null)
        {
            dic.Add(key, new player_place_element(key, player.ins.json["place"][key]["time_charge_next"].AsInt,
                                                        player.ins.json["place"][key]["rand"].AsInt,
                                                        player.ins.json["place"][key]["lv"].AsInt));
        }
        else
        {
            dic.Add(key, new player_place_element(key, 0, 0, 0));
        }
    }
    void load_by_key_parallel(string key)
    {
        string key_parallel = key + "_parallel";
        if (player.ins.json["place"][key_parallel] != null)
        {
            // The element is built from the base key, so it points at the same place data as the
            // main entry; only the dictionary key and the save key carry the suffix.
            dic.Add(key_parallel, new player_place_element(key, player.ins.json["place"][key_parallel]["time_charge_next"].AsInt,
                                                        player.ins.json["place"][key_parallel]["rand"].AsInt,
                                                        player.ins.json["place"][key_parallel]["lv"].AsInt));
        }
        else
        {
            dic.Add(key_parallel, new player_place_element(key, 0, 0, 0));
        }
    }

    void Save()
    {
        // Every entry is written under its dictionary key, so parallel entries are saved
        // separately from their base place.
        foreach (var pl in dic)
        {
            player.ins.json["place"][pl.Key]["time_charge_next"].AsInt = pl.Value.time_charge_next;
            player.ins.json["place"][pl.Key]["rand"].AsInt             = pl.Value.rand;
            player.ins.json["place"][pl.Key]["lv"].AsInt               = pl.Value.lv;
        }

        // The legend name is written only while one is cached. The next index and the upgrade flag
        // are always written.
        if(_place_legend != null)
            player.ins.json["place_legend"] = _place_legend.name;
        player.ins.json["place_legend_next"].AsInt = place_legend_next;
        player.ins.json["place_legend_upgrade"].AsBool = place_legend_upgrade;
    }

    public player_place_element special_002 { get { return dic["place_special_002"]; } }
    public player_place_element farm { get { return dic["place_farm_000"]; } }

    /// <summary>
    /// Does nothing unless the godmod flag is on; otherwise it sets every entry, parallel ones
    /// included, to its current level cap.
    /// </summary>
    public void Godmod_LvAll()
    {
        if(godmod.ins.isGodmod == false)
        {
            return;
        }

        foreach (var place in dic)
        {
            place.Value.Godmod_LvMax();
        }
    }
}

/// <summary>
/// Runtime state for one place, with its static definition resolved from data.ins.place.dic by name
/// when the element is built.
/// </summary>
public class player_place_element
{
    public ObscuredInt lv;

    public player_place_element(string name, int time_charge_next, int rand, int lv)
    {
        place = data.ins.place.dic[name];

        this.time_charge_next = time_charge_next;
        this.rand             = rand;
        this.lv               = lv;
    }
    public data_place_element place { get; private set; }

    public ObscuredInt time_charge_next { get; private set; }
    public ObscuredInt rand             { get; private set; }
    /// <summary>
    /// The stored level capped at the place's current maximum; for example, a stored lv of 10 with
    /// lv_max_now 8 gives 8.
    /// </summary>
    public int lv_now { get { return Math.Min(lv, place.upgrade_manager.lv_max_now); } }

    public bool charge_isReady
    {
        get
        {
            // Places that are not chargeable are never ready. Chargeable ones are ready once the
            // player's elapsed time reaches time_charge_next.
            return place.chargeable_place && player.ins.time.passed >= time_charge_next;
        }
    }

    public int charge_time_left
    {
        get
        {
            if (charge_isReady)
            {
                return 0;
            }
            else
            {
                // Rounds the remaining time up; for example, next 100 and passed 97.5 gives 3.
                return Mathf.CeilToInt((float)(time_charge_next - player.ins.time.passed));
            }
        }
    }

    /// <summary>
    /// Passing true restarts the charge even when it is not ready. The parameterless overload only
    /// restarts a ready charge.
    /// </summary>
    public void Use_charge(bool ignoreChargeIsReady)
    {
        if (!ignoreChargeIsReady && !charge_isReady)
        {
            return;
        }

        // The next ready time is truncated to int; for example, passed 50.7 plus a charge time of
        // 30 gives 80.
        time_charge_next = (int)(player.ins.time.passed + place.charge_time_now());
    }

    public void Use_charge()
    {
        Use_charge(false);
    }

    public void Set_Rand_int(int min, int max)
    {
        // The integer Random.Range excludes max, so min 1 and max 4 gives 1, 2 or 3.
        rand = UnityEngine.Random.Range(min, max);
    }

    public CurNumPair Upgrade_need
    {
        get
        {
            // The cost depends on the stored level, not on lv_now.
            return place.upgrade_manager.upgrade_cost_formular.getUpgradeCost(lv);
        }
    }
    public void Upgrade()
    {
        // No level past the cap.
        if (lv >= place.upgrade_manager.lv_max_now)
        {
            return;
        }

        var upgrade_need = Upgrade_need;

        // If the cost cannot be paid, nothing changes and no alert is shown.
        if (player.ins.currency.Can_Use(upgrade_need))
        {
            player.ins.currency.Use(upgrade_need);
            lv++;
        }
    }
    public CurNumPair Refund_need
    {
        get
        {
            return place.upgrade_manager.upgrade_cost_formular.getRefundCost(lv);
        }
    }
    public void Refund()
    {
        // Level 0 has nothing to refund.
        if (lv <= 0)
        {
            return;
        }

        var refund_need = Refund_need;

        // If the currency cannot take the refund, an alert is shown and the level stays as it is.
        if (player.ins.currency.Can_Add(Refund_need))
        {
            player.ins.currency.Add(refund_need, Vector3.zero, true);
            lv--;
        }
        else
        {
            ui.ins.alert.alert("alert_max_amber", true);
        }
    }
    private float refund_rate = 0.9f;

    public float Get_Stat_Sum()
    {
        // The buff formula is evaluated at the capped level lv_now.
        return place.upgrade_manager.buff_stat_formular.Calculate(lv_now);
    }
    public string Get_Stat_Info()
    {
        float percentage = 0f;
        // Value formulas are shown as the sum times 100. Otherwise the sum is treated as a
        // multiplier, so 1.25 is shown as 25.
        if (place.upgrade_manager.buff_stat_formular.op_type == data_place_upgrade.BuffFormular.ApplyType.Value)
        {
            percentage = Get_Stat_Sum() * 100f;
        }
        else
        {
            percentage = (Get_Stat_Sum() - 1f) * 100f;
        }
        // Below 1000 the percentage keeps at most two decimals; larger values use the big-number
        // format.
        if (percentage < 1000f)
        {
            return stringFormat.get_language("info_" + place.name, percentage.ToString("0.##"));
        }
        else
        {
            return stringFormat.get_language("info_" + place.name, stringFormat.bigNum_toString(percentage));
        }
    }

    public data_craft_element craft
    {
        get
        {
            // Special places return their upgrade craft, farm-type places return the player's farm
            // craft, and all others return null.
            if(place is data_place_element_special)
            {
                return (place as data_place_element_special).crafts_for_upgrade;
            }

            if(place.type == data_place.Type.farm)
            {
                return player.ins.farm.craft;
            }

            //else
            return null;
        }
    }

    public int craft_lv
    {
        get
        {
            // Only special places with an upgrade craft report its player level; every other
            // place, farms included, gives 0.
            if (place is data_place_element_special)
            {
                var craft = (place as data_place_element_special).crafts_for_upgrade;
                if (craft != null)
                {
                    return (int)player.ins.craft.Get_element(craft).lv;
                }
                else
                    return 0;
            }
            else
                return 0;
        }
    }

    public void Godmod_LvMax()
    {
        if (godmod.ins.isGodmod == false)
        {
            return;
        }

        // Only under godmod: the stored level is set to the current cap.
        lv = place.upgrade_manager.lv_max_now;
    }
}
