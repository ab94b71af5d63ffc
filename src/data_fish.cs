using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// list keeps every fish asset in load order; dic keeps the first asset for each name.
/// </summary>
public class data_fish
{
    public List<data_fish_element> list { get; private set; }
    public Dictionary<string, data_fish_element> dic { get; private set; }

    public void Set_Dic()
    {
        list = Resources.LoadAll("SO/fish", typeof(data_fish_element)).Cast<data_fish_element>().ToList();

        dic = new Dictionary<string, data_fish_element>();
        foreach (data_fish_element item in list)
        {
            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }
    }

    /// <summary>
    /// The names are keys: saves, records (record_fish_{type}_success), fight music
    /// (bgm_fish_fight_{type}) and sprites (text_{type}) are built from them.
    /// </summary>
    public enum Type
    {
        nor,
        rare,
        boss,
        legend,
        hidden,
        infinite,
    }
}
