/*
 * Tracks the hidden elements currently placed on the map and persists them with a saved random
 * value. Each group is filled up to a target count picked from the elements its rank allows, and
 * the stored rand chooses each pick before being replaced by a new random value. Using an element
 * removes it and refills its group, and the map is refreshed afterwards. Distance queries compare
 * element positions with the ship against the sonar reach or sight range.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON_Ex;
using CodeStage.AntiCheat.ObscuredTypes;

public class player_hidden : MonoBehaviour {
    public List<data_hidden_element> elements { get; private set; }
    /// <summary>
    /// Saved and loaded, so the next pick after a reload is the same one that would have been made
    /// before it.
    /// </summary>
    public ObscuredFloat rand { get; private set; }

    void Awake() {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
        Refresher.Initiate.AddListener(Initiate);

        // Load clears this list, so it is created here to exist before the first Load event.
        elements = new List<data_hidden_element>();
    }

    void Load() {
        elements.Clear();
        if (player.ins.json["hidden"]["elements"] != null) {
            int count = player.ins.json["hidden"]["elements"].Count;
            for (int i = 0; i < count; i++) {
                // Names that Get_element cannot resolve are dropped rather than kept as null.
                var element = data.ins.hidden.Get_element(player.ins.json["hidden"]["elements"][i].Value, false);
                if (element != null) {
                    elements.Add(element);
                }
            }
        }

        if (player.ins.json["hidden"]["rand"] != null) {
            rand = player.ins.json["hidden"]["rand"].AsFloat;
        }
    }

    void Save() {
        // With no elements, the saved array is left as it was.
        if (elements.Count > 0) {
            player.ins.json["hidden"]["elements"] = new JSONArray();
            foreach (var element in elements) {
                player.ins.json["hidden"]["elements"].Add(element.name_withoutPrefix);
            }
        }
        player.ins.json["hidden"]["rand"].AsFloat = rand;
    }

    void Initiate() {
        Set_elements();
    }

    // element
    public void Use_element(data_hidden_element element) {
        if (!elements.Contains(element))
            return;

        elements.Remove(element);

        // reset element
        Set_elements(element.group);

        map.ins.Refresh_Hidden();
    }

    /* element & group */
    public void Set_elements() {
        foreach (var group in data.ins.hidden.groups) {
            Set_elements(group);
        }

        map.ins.Refresh_Hidden();
    }

    public void Set_elements(data_hidden_group group) {
        List<data_hidden_element> candidates = group.elements_canUse((int)player.ins.character.rank);
        // Target count is the usable candidates times the group multiplier, floored: 5 candidates
        // at 0.5 give 2, and 0 skips the group.
        int num = Mathf.FloorToInt(candidates.Count * group.num_mult_inGroup);
        if (num > 0) {
            var elements_per_group = elements.Where(el => el.group == group).ToList();
            // Only a shortfall is filled; a group already at or above its target is left
            // untouched.
            int diff = num - elements_per_group.Count;
            if (diff > 0) {
                // Elements already placed are excluded, so one element is never placed twice.
                candidates = candidates.Except(elements_per_group).ToList();
                for (int i = 0; i < diff; ++i) {
                    // Index is rand times count, floored and kept below count; with 4 candidates
                    // and rand 0.9 the index is 3.
                    var element = candidates[Mathf.Min(Mathf.FloorToInt((float)rand * candidates.Count), candidates.Count - 1)];
                    // A new value is drawn after each pick, so consecutive picks differ.
                    rand = Random.value;

                    elements.Add(element);
                    candidates.Remove(element);
                }
            }
        }
    }

    /// <summary>
    /// Uses sonar_reach, while Get_elements_inSight uses sonar_distance; both measure from the
    /// ship's current position.
    /// </summary>
    public List<data_hidden_element> Get_elements_inReach() {
        float distance = player.ins.status.sonar_reach;

        var list = elements.Where(el => Vector2.Distance(el.position, player.ins.ship.position) <= distance).ToList();
        return list;
    }

    public List<data_hidden_element> Get_elements_inSight() {
        float distance = player.ins.status.sonar_distance;

        var list = elements.Where(el => Vector2.Distance(el.position, player.ins.ship.position) <= distance).ToList();
        return list;
    }

    public float Get_Distance(data_hidden_element element) {
        return Vector2.Distance(element.position, player.ins.ship.position);
    }

    public bool Get_isInSight(data_hidden_element element) {
        return Get_Distance(element) <= player.ins.status.sonar_distance;
    }
}
