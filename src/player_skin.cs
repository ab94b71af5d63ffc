/*
 * Keeps the player's owned skins per type, each skin's rank and the selected skin per type. Load
 * and Save map these to the player JSON through Refresher events, and Buy, Upgrade, Craft and the
 * Add methods change ownership and rank during play. A preview skin is substituted into selected
 * without touching _selected, which is what Save stores. The stats list turns a type's rank total
 * into a bonus read through Get_Stat, such as the skill duration bonus in player_skill.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using SimpleJSON_Ex;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class player_skin : MonoBehaviour {
  [HideInInspector]
  public data_skin_element preview;
  
  public Dictionary<data_skin.Type, List<data_skin_element>> dic { get; private set; }
  public Dictionary<data_skin_element, ObscuredInt> rank { get; private set; }
  public Dictionary<data_skin.Type, data_skin_element> _selected { get; private set; }
  /// <summary>
  /// While previewing, a fresh dictionary is built with the preview replacing its type's entry;
  /// otherwise _selected itself is returned.
  /// </summary>
  public Dictionary<data_skin.Type, data_skin_element> selected {
    get {
      if (preview == null) {
        return _selected;
      }
      else {
        Dictionary<data_skin.Type, data_skin_element> result = new Dictionary<data_skin.Type, data_skin_element>();
        foreach(data_skin.Type key in _selected.Keys) {
          if (key == preview.type)
            result.Add(key, preview);
          else
            result.Add(key, _selected[key]);
        }
        return result;
      }
    }
    
    set { _selected = value; }
  }
  /// <summary>
  /// Builds a new flattened list on each call.
  /// </summary>
  public List<data_skin_element> list {
    get {
      return dic.Values.SelectMany(x => x).ToList();
    }
  }
  public List<player_skin_stat> stats;
  
  void Awake() {
    Refresher.Save.AddListener(Save);
    Refresher.Load.AddListener(Load);
  }
  
  public void Load() {
    IEnumerable<data_skin.Type> keys = data.ins.skin.dic.Keys;
    dic = new Dictionary<data_skin.Type, List<data_skin_element>>();
    rank = new Dictionary<data_skin_element, ObscuredInt>();
    selected = new Dictionary<data_skin.Type, data_skin_element>();
    
    foreach (data_skin.Type key in keys) {
      if (!dic.ContainsKey(key)) dic.Add(key, new List<data_skin_element>());
      
      // An empty saved list falls back to the type's default skin at its minimum rank.
      int count = player.ins.json["skin"][key.ToString()].Count;
      if (count > 0) {
        for (int i = 0; i < count; i++) {
          data_skin_element element = data.ins.skin.Get_dic(key, player.ins.json["skin"][key.ToString()][i].Value, false);
          // Duplicate saved names are skipped, so each skin is owned and ranked once.
          if (!dic[key].Contains(element)) {
            dic[key].Add(element);
            
            rank.Add(element, player.ins.json["skin_rank"][element.name].AsInt);
            // A saved rank below rank_min is lifted to it.
            if (rank[element] < element.rank_min) rank[element] = element.rank_min;
          }
        }
      }
      else {
        data_skin_element element = data.ins.skin.Get_Default(key);
        dic[key].Add(element);
        rank.Add(element, element.rank_min);
      }
      
      selected.Add(key, data.ins.skin.Get_dic(key, player.ins.json["skin_selected"][key.ToString()].Value, false));
    }
  }
  public void Save() {
    JSONNode json = new JSONClass();
    JSONNode json_rank = new JSONClass();
    
    // Owned skins are stored by name_withoutPrefix per type, ranks by full name, matching what
    // Load reads.
    IEnumerable<data_skin.Type> keys = dic.Keys;
    foreach (data_skin.Type key in keys) {
      int count = dic[key].Count;
      for (int i = 0; i < count; i++) {
        json[key.ToString()][i] = dic[key][i].name_withoutPrefix;
        json_rank[dic[key][i].name].AsInt = Get_Rank(dic[key][i]);
      }
    }
    
    player.ins.json["skin"] = json;
    player.ins.json["skin_rank"] = json_rank;
    
    JSONNode json_selected = new JSONClass();
    // Reads _selected rather than selected, so a preview is never persisted.
    foreach (KeyValuePair<data_skin.Type, data_skin_element> item in _selected) {
      json_selected[item.Key.ToString()] = item.Value.name_withoutPrefix;
    }
    
    player.ins.json["skin_selected"] = json_selected;
  }
  
  public int Get_RankSum(data_skin.Type type) {
    int result = 0;
    foreach (data_skin_element element in dic[type]) {
      // Each owned skin counts its rank plus one: ranks 0 and 2 give 1 + 3 = 4.
      result += (1 + Get_Rank(element));
    }
    return result;
  }
  public int Get_Rank(data_skin_element skin) {
    if (rank.ContainsKey(skin))
      return rank[skin];
    
    return 0;
  }
  
  public player_skin_stat Get_Stat(data_skin.Type type) {
    return stats.Where(stat => stat.type == type).FirstOrDefault();
  }
  public string stats_toString(data_skin_element element) {
    return stats_toString(element, Get_Rank(element));
  }
  public string stats_toString(data_skin_element element, int rank) {
    // Percent bonus of one skin: mult 0.05 at rank 2 gives 0.05 × 3 × 100 = 15.
    return stringFormat.get_language(string.Format("info_stat_skin_{0}", element.type.ToString()), Get_Stat(element.type).mult * (rank + 1) * 100);
  }
  
  public void Set_Skin(data_skin_element element) {
    if (!dic[element.type].Contains(element)) return;
    
    selected[element.type] = element;

    player.ins.quest.Add_Task(element.name, 1);
    
    Refresher.Skin.Invoke();
    Refresher.UI.Invoke();
  }
  public void Buy(data_skin_element element, Vector3? effect_pos, bool isWorldPos, bool isEvents) {
    if (dic[element.type].Contains(element)) {
      ui.ins.alert.alert("alert_have_skin", true);
      return;
    }
    
    // Event purchases need event data on the skin and pay its skin_price in the event currency
    // instead of the regular price.
    if (isEvents && element.events == null) {
      MyDebug.Log("IS NOT EVENTS SKIN!!");
      return;
    }
    
    CurNumPair pair = new CurNumPair();
    if(isEvents) {
      pair.currency = element.events.currency;
      pair.num = element.events.skin_price;
    }
    else {
      pair = element.price;
    }
    player_currency_element currency = player.ins.currency.Get_dic(pair.currency.name);
    // On shortfall nothing is spent and the skin is not granted.
    if (!currency.Can_Use(pair.num)) {
      ui.ins.alert.alert("alert_no_currency", true);
      return;
    }
    currency.Use(pair.num);
    
    dic[element.type].Add(element);
    // A new skin starts at rank_min unless a rank is already recorded, which is kept.
    if (!rank.ContainsKey(element))
      rank.Add(element, element.rank_min);
    
    if (effect_pos != null) ui.Effect(element, (Vector3)effect_pos, isWorldPos);
    addon.ins.social.Achievement_progress("YOUR_ACHIEVEMENT_ID", "IOS", 100);
    
    Refresher.UI.Invoke();
  }
  public void Upgrade(data_skin_element element) {
    if (!dic[element.type].Contains(element)) return;
    
    if (!rank.ContainsKey(element))
      rank.Add(element, 0);
    
    // The price depends on the current rank; each success adds one rank and one to the rank
    // record, up to rank_max.
    if (rank[element] >= element.rank_max) {
      return;
    }
    
    CurNumPair pair = element.price_upgrade(rank[element]);
    player_currency_element currency = player.ins.currency.Get_dic(pair.currency.name);
    if (!currency.Can_Use(pair.num)) {
      ui.ins.alert.alert("alert_no_currency", true);
      return;
    }
    currency.Use(pair.num);
    
    rank[element] += 1;
    
    player.ins.record.Add_num("record_skin_rank", 1);
    sound.ins.Play_Sfx("sfx_fx_upgrade");
    Refresher.UI.Invoke();
  }
  /// <summary>
  /// Grants the skin free and sets its rank directly to the given value; no refresh event is
  /// raised.
  /// </summary>
  public void Craft(data_skin_element element, int rank) {
    if(!dic[element.type].Contains(element)) {
      dic[element.type].Add(element);
    }
    
    if(!this.rank.ContainsKey(element)) {
      this.rank.Add(element, element.rank_min);
    }
    
    this.rank[element] = rank;
  }
  public void Adds(List<data_skin_element> elements, Vector3? effect_pos, bool isWorldPos) {
    int count = elements.Count;
    // Every skin shares the same effect position; owned ones are skipped by Add.
    for(int i = 0; i < count; i++) {
      Add(elements[i], effect_pos, isWorldPos);
    }
  }
  public void Add(data_skin_element element) {
    if (dic[element.type].Contains(element)) return;
    
    dic[element.type].Add(element);
    if (!rank.ContainsKey(element))
      rank.Add(element, element.rank_min);
  }
  public void Add(data_skin_element element, Vector3? effect_pos, bool isWorldPos = false) {
    if (dic[element.type].Contains(element)) return;
    
    dic[element.type].Add(element);
    if (!rank.ContainsKey(element))
      rank.Add(element, element.rank_min);
    
    // As in Buy, a null position shows no effect.
    if (effect_pos != null) ui.Effect(element, (Vector3)effect_pos, isWorldPos);
  }
  public void Godmod_AllSkin() {
    // Acts as a toggle: missing skins are granted and all ranks raised to rank_max; if nothing
    // needed changing, every type resets to its default skin at rank_min.
    if (!godmod.ins.isGodmod) return;
    
    // Stays true only if every skin was already owned at rank_max.
    bool isRefresh = true;
    foreach (data_skin_element element in data.ins.skin.list) {
      if (!dic[element.type].Contains(element)) {
        dic[element.type].Add(element);
        
        rank.Add(element, element.rank_max);
        ui.Effect(element, Vector3.zero, true);
        
        isRefresh = false;
      }
      
      if (!rank.ContainsKey(element))
        rank.Add(element, 0);
      
      if (rank[element] < element.rank_max) {
        rank[element] = element.rank_max;
        isRefresh = false;
      }
    }
    
    if (isRefresh) {
      IEnumerable<data_skin.Type> keys = data.ins.skin.dic.Keys;
      rank.Clear();
      foreach (data_skin.Type key in keys) {
        dic[key].Clear();
        
        data_skin_element element = data.ins.skin.Get_Default(key);
        dic[key].Add(element);
        rank.Add(element, element.rank_min);
      }
    }
  }
}

[System.Serializable]
public class player_skin_stat {
  public data_skin.Type type;
  public ObscuredFloat mult;
  public ObscuredInt rank;
  public data_quest_element quest;
  
  public player_skin_stat(data_skin.Type type, float mult) {
    this.type = type;
    this.mult = mult;
  }
  
  public bool canUse() {
    // Applies when its rank requirement is within the character's base rank and it has no quest or
    // that quest is done.
    return rank <= player.ins.character.base_rank && (quest == null || player.ins.quest.done.Contains(quest));
  }
  public float multSum {
    get {
      // Rank sum 4 with mult 0.05 gives 0.2, a 20 percent bonus.
      return player.ins.skin.Get_RankSum(type) * mult;
    }
  }
  public string multSum_toString() {
    return stringFormat.get_language(string.Format("info_stat_skin_{0}", type.ToString()), player.ins.skin.Get_Stat(type).multSum * 100);
  }
}
