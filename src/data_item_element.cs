/*
 * Item asset holding an icon, a list of currency rewards and a stackable flag, with helpers for
 * the reward total and the short name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class data_item_element : ScriptableObject {
    public const string PREFIX = "item_";

    public Sprite icon;
    public List<CurNumPair> reward;
    public ObscuredBool stackable;

    public double Get_Reward_NumSum
    {
        get {
            if (reward.Count == 0) {
                return 0;
            }

            double sum = 0;
            foreach (var r in reward) {
                sum += r.num;
            }

            return sum;
        }
    }

    public string name_noPrefix {
        get {
            // Every occurrence of item_ is removed, so item_gem gives gem.
            return this.name.Replace(PREFIX, string.Empty);
        }
    }
}
