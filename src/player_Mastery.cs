/*
 * Keeps the player's level for each mastery type in a dictionary keyed by mastery name, and saves
 * and loads it with the Refresher events. The inventory reads these levels for its slot and stack
 * limits. Add raises one level, paying the next level's price in the cur_mastery currency.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON_Ex;

public class player_mastery : MonoBehaviour
{
    #region MAIN
    #region FUNC
    private void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }
    public Dictionary<string, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> dic { get; protected set; }
    public void Load()
    {
        dic = new Dictionary<string, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt>();
        // Only names from the mastery data are loaded. Saved names missing from the data are
        // dropped, and new names start at level 0.
        foreach (string key in data.ins.mastery.dic.Keys)
        {
            if (player.ins.json["mastery"][key] != null)
            {
                dic.Add(key, player.ins.json["mastery"][key].AsInt);
            }
            else dic.Add(key, 0);
        }
    }
    public void Save()
    {
        JSONNode o = new JSONClass();
        foreach (KeyValuePair<string, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt> pair in dic)
        {
            o[pair.Key].AsInt = (int)pair.Value;
        }
        player.ins.json["mastery"] = o;
    }
    // 숙련도 올림.
    public void Add(data_mastery_element element)
    {
        if (!dic.ContainsKey(element.name)) return;
        // The current level is also the index of the next level's entry, so a mastery with 3
        // levels is maxed once it reaches 3.
        if (element.levels.Length <= dic[element.name])
        {
            ui.ins.alert.alert("alert_mastery_lv", true);
            return;
        }

        player_currency_element currency = player.ins.currency.Get_dic("cur_mastery");

        // At level 1, the price is read from levels[1], the entry for reaching level 2.
        if (!currency.Can_Use(element.levels[dic[element.name]].price))
        {
            ui.ins.alert.alert("alert_no_mastery", true);
            return;
        }
        currency.Use(element.levels[dic[element.name]].price);
        // The currency is spent before the level is raised, and this succeeds only after Can_Use
        // has passed.
        dic[element.name]++;

        sound.ins.Play_Sfx("sfx_fx_upgrade");
        Refresher.UI.Invoke();
    }
    #endregion
    #region FUNC_SUB
    #endregion
    #endregion
}
