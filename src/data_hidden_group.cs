using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class data_hidden_group : ScriptableObject
{
    /// <summary>
    /// Share of the usable spots placed at once: 7 usable at 0.5 places 3.
    /// </summary>
    public float num_mult_inGroup;

    /// <summary>
    /// The group's spots whose fish the rank already allows.
    /// </summary>
    public List<data_hidden_element> elements_canUse(int rank)
    {
        return data.ins.hidden.list.Where(el => el.group == this && el.fish.rank_min <= rank).ToList();
    }
}
