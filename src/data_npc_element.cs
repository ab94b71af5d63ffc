/*
 * Gives an npc asset its icons, loaded on each access from Resources paths built from the asset
 * name, and its dialogue keys. Dialogue keys are the language table keys of the form
 * name_rank_rest, collected once into a cache and then filtered by rank.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class data_npc_element : ScriptableObject {
    [NonSerialized]
    private List<string> _dialogue_id_list;

    public Sprite icon_small {
        get {
            return UnityEngine.Resources.Load (icon_small_load_path, typeof(Sprite)) as Sprite;
        }
    }

    public Sprite icon_big {
        get {
            return UnityEngine.Resources.Load (icon_big_load_path, typeof(Sprite)) as Sprite;
        }
    }

    public string icon_small_load_path {
        get {
            return string.Format("Icon/npc/small/{0}", this.name );
        }
    }

    public string icon_big_load_path {
        get {
            return string.Format("Icon/npc/big/{0}", this.name );
        }
    }

    public List<string> get_dialogues_by_rank(int minRank) {
        // For npc_a, key npc_a_3_1 has rank 3 and is kept when minRank is 3 or more; the kept keys
        // are sorted as strings.
        return dialogue_id_list.Where(dialog => data_npc_element.parse_rank(dialog, this.name) <= minRank).OrderBy(dialog => dialog).ToList();
    }

    private List<string> dialogue_id_list {
        get {
            // An empty cache is rebuilt too, so an npc with no matching keys rescans the whole
            // language table on every call.
            if (_dialogue_id_list == null || _dialogue_id_list.Count == 0) {
                _dialogue_id_list = new List<string>();
                foreach (var lang_key in stringFormat.lang_json.Keys) {
                    if (validity_check(lang_key, this.name) == true) {
                        _dialogue_id_list.Add(lang_key);
                    }
                }
            }
            return _dialogue_id_list;
        }
    }

    private static bool validity_check(string key, string data_npc_elem_name) {
        var parsed = parse_rank_and_index(key, data_npc_elem_name);
        if (parsed == null) {
            return false;
        }
        return true;
    }

    private static string[] parse_rank_and_index(string key, string data_npc_elem_name) {
        // The suffix must split on underscore into at least two parts, so npc_a_3 alone is
        // rejected.
        if (key.StartsWith(data_npc_elem_name + "_")) {
            var suffix = key.Replace(data_npc_elem_name + "_", string.Empty);
            var arr = suffix.Split('_');
            if (arr == null || arr.Length < 2) {
                return null;
            }
            return arr;
        }
        return null;
    }

    private static int parse_rank(string key, string data_npc_elem_name) {
        var parsed = parse_rank_and_index(key, data_npc_elem_name);
        if (parsed == null) {
            // Keys in the cached list already passed validity_check, so -1 does not arise for
            // them.
            return -1;
        }
        // A first part that is not a number (another npc's key) ranks above every rank.
        int rank;
        return int.TryParse(parsed[0], out rank) ? rank : int.MaxValue;
    }
}
