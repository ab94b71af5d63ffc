/*
 * Keeps a level and a partial count for each relic in the data table and stores them under "relic"
 * in the player JSON, keyed by name_withoutPrefix. Load creates one element per data relic, and
 * Save rebuilds that node from the list. Add_Randoms charges gems and hands out single points to
 * relics that are below max level and unlocked by the character's base rank. Each element's Add
 * turns the points it has gathered into levels.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON_Ex;
using CodeStage.AntiCheat.ObscuredTypes;
using Ex;

public class player_relic : MonoBehaviour
{
    public const int RANDOM_NUM = 10;
    public const int RANDOM_PRICE = 30;


    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    /// <summary>
    /// Also true when avaliable_relics returns null, so a purchase is refused whenever no relic can
    /// still take a point.
    /// </summary>
    public bool is_all_relic_max { get { var avaliables = avaliable_relics(); return avaliables == null || avaliables.Count == 0; } }

    public List<player_relic_element> list { get; private set; }
    public void Load()
    {
        list = new List<player_relic_element>();
        foreach (var el in data.ins.relic.list)
        {
            list.Add(new player_relic_element(el, player.ins.json["relic"][el.name_withoutPrefix]));
        }

    }
    public void Save()
    {
        player.ins.json["relic"] = new JSONClass();
        foreach (var el in list)
        {
            player.ins.json["relic"][el.element.name_withoutPrefix] = el.toJson();
        }
    }

    public float Get_stat_now(data_relic_element element)
    {
        return Get_element(element).Get_stat_now();
    }
    public float Get_stat_now(string element)
    {
        return Get_element(element).Get_stat_now();
    }

    public player_relic_element Get_element(data_relic_element element)
    {
        return list.Where(el => el.element == element).FirstOrDefault();
    }

    public player_relic_element Get_element(string name)
    {
        return list.Where(el => el.element.name == name).First();
    }

    public void Add_Randoms(Vector3 pos_effect, bool isWorldPos)
    {
        if (is_all_relic_max)
        {
            ui.ins.alert.alert("alert_lvMax", true);
            return;
        }

        // The gem check and the charge happen once, before any draw.
        int gem_need = 300;
        if (!player.ins.currency.gem.Can_Use(gem_need))
        {
            ui.ins.alert.alert("alert_no_currency", true);
            return;
        }
        player.ins.currency.gem.Use(gem_need);

        int num = RANDOM_NUM;
        while (num-- > 0)
        {
            // The list is rebuilt on each draw because a relic can reach max level partway through
            // the loop; once none are left, the remaining draws do nothing and the gems stay
            // spent.
            var avaliables = avaliable_relics();
            if (avaliables != null && avaliables.Count > 0)
            {
                // Shuffle then FirstOrDefault picks one available relic at random for a single
                // point.
                var target = avaliables.Shuffle().FirstOrDefault();
                target.Add(1, pos_effect, isWorldPos);
            }
        }
    }

    List<player_relic_element> avaliable_relics()
    {
        // A relic qualifies while it is below lv_max and its need_rank is no higher than the
        // character's base_rank.
        var query = from el in list
                    where el.isLvMax == false
                       && (el.element.need_rank <= player.ins.character.base_rank)
                    select el;

        var avaliables = query.ToList();

        return avaliables;
    }
}

public class player_relic_element
{
    public player_relic_element(data_relic_element data, JSONNode json)
    {
        element = data;
        lv = 0;
        // A missing lv or num key leaves that value at zero, so a relic absent from the save
        // starts fresh.
        if (json["lv"] != null)
            lv = json["lv"].AsInt;
        num = 0;
        if (json["num"] != null)
            num = json["num"].AsInt;
    }

    public data_relic_element element { get; private set; }
    public ObscuredInt lv { get; private set; }
    public ObscuredInt num { get; private set; }

    public JSONNode toJson()
    {
        JSONNode json = new JSONClass();
        json["lv"].AsInt = lv;
        json["num"].AsInt = num;
        return json;
    }

    public bool isLvMax { get { return lv >= element.lv_max; } }
    public void Add(int num, Vector3 effect_pos, bool isWorldPos)
    {
        if (isLvMax)
            return;

        ui.Effect(element, num, effect_pos, isWorldPos);

        this.num += num;

        // Any surplus carries over to the next level: at lv 2 with num 4, adding 1 when
        // Get_needNum(2) is 5 ends at lv 3 with num 0.
        while (this.num >= element.Get_needNum(lv))
        {
            this.num -= element.Get_needNum(lv);
            lv++;
            sound.ins.Play_Sfx("sfx_fx_upgrade");
            // At max, the level is pinned to lv_max and any leftover count is dropped.
            if (isLvMax)
            {
                lv = element.lv_max;
                this.num = 0;
            }
        }
    }

    public void Add_withItem(Vector3 effect_pos, bool isWorldPos)
    {
        // The item is consumed before the point is added; when the item is short, the same alert
        // as for missing currency is shown.
        if (!player.ins.inven.Can_Consume(element.needItem))
        {
            ui.ins.alert.alert("alert_no_currency", true);
            return;
        }

        player.ins.inven.Consume(element.needItem);
        Add(1, effect_pos, isWorldPos);
    }
    /// <summary>
    /// The stat grows in a straight line with level: a stat_mult of 0.5 at lv 4 gives 2.
    /// </summary>
    public float Get_stat_now()
    { return element.stat_mult * lv; }



    /// <summary>
    /// These set the level directly and leave num as it is.
    /// </summary>
    public void godmod_set_max_level() { lv = element.lv_max; }
    public void godmod_reset_level() { lv = 0; }
}
