/*
 * Loads tutorial assets from Resources/SO/tutorial into a name-keyed dictionary arranged by each
 * asset's order field. Looks up their prefabs, or the tutorials due at a reached rank. Set_Dic
 * must run before either lookup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class data_tutorial
{
    public System.Collections.Generic.Dictionary<string, data_tutorial_element> dic { get; private set; }

    public void Set_Dic()
    {
        List<Object> list = Resources.LoadAll("SO/tutorial", typeof(data_tutorial_element)).ToList();

        dic = new Dictionary<string, data_tutorial_element>();

        foreach (Object obj in list)
        {
            data_tutorial_element item = (data_tutorial_element)obj;
            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }

        // Rebuilds the dictionary from the sorted pairs so entries are inserted in ascending
        // order; duplicates were already dropped by name.
        dic = dic.OrderBy(item => item.Value.order).ToDictionary(v => v.Key, v => v.Value);
    }

    public GameObject Get_Dic(string name)
    {
        if (!dic.ContainsKey(name))
        {
            return null;
        }

        return dic[name].prefab;
    }

    public List<data_tutorial_element> Get_Reached_Rank_Tutorial(int rank_reached)
    {
        // Keeps rank-triggered tutorials whose popup rank equals the reached rank and whose
        // dimension fits. Every kept item shares that rank, and OrderBy is stable, so they stay in
        // dictionary order.
        List<data_tutorial_element> _returnList = dic.Values.Where(
            (data_tutorial_element item) =>
                item.activate_on_rank_reached == true && item.popup_rank == rank_reached
                && item.popup_in_right_dimension == true
            ).OrderBy(item => item.popup_rank).ToList();

        return _returnList;
    }
}
