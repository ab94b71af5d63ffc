/*
 * Keeps the highest caught level for every fish, in two separate tables for the base and the
 * parallel dimension, and persists them in the player's save JSON. The public accessors read and
 * write whichever table matches the current dimension state, so catches, records and auto-success
 * checks only ever touch the active dimension. Load rebuilds both tables from the fish data list
 * and the save JSON, then derives each dimension's best record from the loaded levels. Save
 * rewrites both dimension nodes from the tables. Achievements are the exception: they are gathered
 * from both tables together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON_Ex;
using CodeStage.AntiCheat.ObscuredTypes;

public class player_fish : MonoBehaviour {
    private const string DIMENSION_BASE = "base";
    private const string DIMENSION_PARALLEL = "parallel";

    /// <summary>
    /// Maps each fish to its highest caught level, with 0 meaning the fish is known but not yet
    /// caught; Load creates both tables, so they are null before it runs.
    /// </summary>
    Dictionary<data_fish_element, ObscuredInt> dic_base, dic_parallel;
    /// <summary>
    /// Every caller going through this property acts on the current dimension, so the same fish can
    /// hold different levels in base and parallel.
    /// </summary>
    public Dictionary<data_fish_element, ObscuredInt> dic { get { return player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base ? dic_base : dic_parallel; } }
    /// <summary>
    /// Duplicates are dropped, so a fish caught in both dimensions contributes its achievement
    /// once.
    /// </summary>
    public List<string> Achievement_Fishes { get {
            return new HashSet<string>(get_achievement_fishes(dic_base).Union(get_achievement_fishes(dic_parallel))).ToList();
        } }

    /// <summary>
    /// A fish counts only once its level is above 0 and it has a non-empty achievement id.
    /// </summary>
    List<string> get_achievement_fishes(Dictionary<data_fish_element, ObscuredInt> dict_to_check) {
        var list = new List<string>();
        foreach (var fish in dict_to_check) {
            if (fish.Value > 0 && !string.IsNullOrEmpty(fish.Key.gpgs_acheivement)) {
                list.Add(fish.Key.gpgs_acheivement);
            }
        }
        return list;
    }

    /// <summary>
    /// Reads and writes route by dimension state just like dic, so a new record in parallel never
    /// raises the base record.
    /// </summary>
    public int bestRecord { get { return player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base ? bestRecord_base : bestRecord_parallel; } private set { if (player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base) bestRecord_base = value; else bestRecord_parallel = value; } }
    public ObscuredInt bestRecord_base { get; private set; }
    public ObscuredInt bestRecord_parallel { get; private set; }

    /// <summary>
    /// Registering here lets the shared save and load events drive persistence, with no direct
    /// calls from other code.
    /// </summary>
    void Awake() {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    public void Save() {
        save_base();
        save_parallel();
    }

    void save_base() {
        save_by_key(dic_base, DIMENSION_BASE);
    }
    void save_parallel() {
        save_by_key(dic_parallel, DIMENSION_PARALLEL);
    }

    /// <summary>
    /// Entries are nested by fish type and then by name without prefix, for example fish then base
    /// then nor then the fish name, holding its level.
    /// </summary>
    void save_by_key(Dictionary<data_fish_element, ObscuredInt> target_dict, string dimension_key) {
        JSONNode json_fish = new JSONClass();
        foreach (var fish in target_dict) {
            json_fish[fish.Key.type.ToString()][fish.Key.name_noPrefix].AsInt = fish.Value;
        }
        // The whole dimension node is replaced, so a fish removed from the table also disappears
        // from the save.
        player.ins.json["fish"][dimension_key] = json_fish;
    }

    public void Load() {
        load_base();
        load_parallel();
        load_bestRecord();
    }

    /// <summary>
    /// Afterwards the parallel table is empty, so every later parallel catch goes through
    /// Add_fish's new-key branch.
    /// </summary>
    public void reset_parallel_fish() {
        dic_parallel.Clear();
        bestRecord_parallel = 0;
    }

    void load_base() {
        dic_base = new Dictionary<data_fish_element, ObscuredInt>();
        load_by_key(dic_base, DIMENSION_BASE);
    }

    void load_parallel() {
        dic_parallel = new Dictionary<data_fish_element, ObscuredInt>();
        load_by_key(dic_parallel, DIMENSION_PARALLEL);
    }

    /// <summary>
    /// Every fish allowed in this dimension gets an entry, so lookups on loaded fish need no
    /// missing-key handling; the data list must not repeat a fish, since Dictionary.Add throws on a
    /// duplicate key.
    /// </summary>
    void load_by_key(Dictionary<data_fish_element, ObscuredInt> target_dict, string dimension_key) {
        var list = data.ins.fish.list.ToList();
        foreach (var fish in list) {
            // Only fish restricted to the other dimension are skipped; any other appear_dimension
            // value loads the fish into both tables.
            if (dimension_key == DIMENSION_BASE && fish.appear_dimension == Dimension_Type.Parallel) { // base, but element should appear in parallel.
                continue;
            } else if (dimension_key == DIMENSION_PARALLEL && fish.appear_dimension == Dimension_Type.Base) { // parallel, but element should appear in base. 
                continue;
            }

            // A fish absent from the save starts at level 0, which isNew and the popup logic treat
            // as not yet caught.
            if (player.ins.json["fish"][dimension_key][fish.type.ToString()][fish.name_noPrefix] != null) {
                target_dict.Add(fish, player.ins.json["fish"][dimension_key][fish.type.ToString()][fish.name_noPrefix].AsInt);
            } else {
                target_dict.Add(fish, 0);
            }
        }
    }

    /// <summary>
    /// The record is the largest stored level, and on an empty table FirstOrDefault returns the
    /// default value.
    /// </summary>
    void load_bestRecord() {
        bestRecord_base = dic_base
            .OrderByDescending(value => (int)value.Value)
            .Select(value => value.Value)
            .FirstOrDefault();

        bestRecord_parallel = dic_parallel
            .OrderByDescending(value => (int)value.Value)
            .Select(value => value.Value)
            .FirstOrDefault();
    }

    /// <summary>
    /// Catching a fish at a level only raises its stored level, and a lower or equal catch changes
    /// nothing in the table; the record check and the quest task still run on every call with a
    /// non-zero level.
    /// </summary>
    public void Add_fish(data_fish_element fish, int lv, bool show_popup = true) {
        // [S] error handling
        if (fish == null)
            return;
        // [E] error handling

        // [S] lower than min lv exception
        if (lv == 0)
            return;
        // [E] lower than min lv exception

        // add fish
        if (!dic.ContainsKey(fish)) {
            // A fish missing from the table is added silently, with no popup.
            dic.Add(fish, lv);
        } else if (lv > dic[fish]) {
            if (show_popup) {
                // An existing entry of 0 is a first catch and shows the new popup under the all or
                // half setting, while a higher level over an earlier catch shows the level-up
                // popup only under all.
                if (dic[fish] == 0) {
                    if (addon.ins.setting.popup == addon_setting.PopupType.all || addon.ins.setting.popup == addon_setting.PopupType.half)
                        ui.ins.popup.Add_Fish(fish, ui_popup.State.isNew, lv);
                } else {
                    if (addon.ins.setting.popup == addon_setting.PopupType.all)
                        ui.ins.popup.Add_Fish(fish, ui_popup.State.isUp, lv);
                }
            }

            dic[fish] = lv;
        }

        // update bestRecord
        if (bestRecord < lv) {
            // The record is checked even when the table was not raised, so it follows the level
            // passed in rather than the stored value.
            bestRecord = lv;
        }

        // update quest
        player.ins.quest.Add_Task(fish.name, 1);
    }

    /// <summary>
    /// Mastery gates automatic success by fish type, needing 1 for nor, 4 for rare and 5 for boss;
    /// other types skip the gate, so a rare fish with mastery 3 always fails.
    /// </summary>
    public bool Auto_Success(data_fish_element fish, int lv) {
        if (fish.type == data_fish.Type.nor && player.ins.mastery.dic["mastery_auto"] < 1)
            return false;
        if (fish.type == data_fish.Type.rare && player.ins.mastery.dic["mastery_auto"] < 4)
            return false;
        if (fish.type == data_fish.Type.boss && player.ins.mastery.dic["mastery_auto"] < 5)
            return false;

        // Past the gate, success needs a recorded level at least as high as the one asked for, so
        // a fish stored at 5 succeeds for level 5 but not for 6.
        return dic.ContainsKey(fish) && (dic[fish] >= lv);
    }

    /// <summary>
    /// A missing entry and a level of 0 or less both count as new.
    /// </summary>
    public bool isNew(data_fish_element fish) {
        return (!dic.ContainsKey(fish) || dic[fish] <= 0);
    }

    public int get_fish_bestrecord(string fish_name) {
        data_fish_element fish = data.ins.fish.dic[fish_name];

        if (fish != null && dic.ContainsKey(fish))
            return dic[fish];

        return 0;
    }

    /* ultimate mod */
    public void Godmod_AllFish() {
        if (!godmod.ins.isGodmod)
            return;

        // Every eligible fish is set to the maximum level for the current rank, even when its
        // stored level is higher.
        int lvMax = data.ins.setting.Get_lvMax((int)player.ins.character.rank);

        foreach (var fish in data.ins.fish.list) {
            if (fish.type == data_fish.Type.legend || fish.type == data_fish.Type.infinite) { // exclude legend, infinite fish
                continue;
            }

            Godmod_Add_fish(fish, lvMax);
        }

        // The record comes from the character's level rather than lvMax.
        bestRecord = (int)player.ins.character.lv;
    }

    void Godmod_Add_fish(data_fish_element fish, int lv) {
        // [S] error handling
        if (fish == null)
            return;
        // [E] error handling

        // [S] lower than min lv exception
        if (lv == 0)
            return;
        // [E] lower than min lv exception

        // set fish
        if (fish.rank_min >= (int)player.ins.character.rank) { // exclude fishes over current rank
            // With >=, a fish whose rank_min equals the current rank is removed as well, together
            // with its stored level.
            dic.Remove(fish);
            return;
        }

        if (!dic.ContainsKey(fish)) {
            dic.Add(fish, lv);
        } else {
            dic[fish] = lv;
        }
    }
}
