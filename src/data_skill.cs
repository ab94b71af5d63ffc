/*
 * Loads all skill assets from Resources/SO/skill into both a list and a name-keyed dictionary, and
 * offers shortcuts for three named skills. Set_Dic must run before any lookup. The list keeps
 * every asset, while the dictionary keeps only the first asset per name.
 */
using System.Collections.Generic;
using UnityEngine;

public class data_skill
{
    public System.Collections.Generic.Dictionary<string, data_skill_element> dic { get; protected set; }

    public List<data_skill_element> list;

    public void Set_Dic()
    {
        Object[] listObject = Resources.LoadAll("SO/skill", typeof(data_skill_element));
        list = new List<data_skill_element>();
        dic = new Dictionary<string, data_skill_element>();

        foreach (Object obj in listObject)
        {
            data_skill_element item = (data_skill_element)obj;

            list.Add(item);

            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }
    }

    /// <summary>
    /// Unknown names return null, so each shortcut below is null when its asset is absent.
    /// </summary>
    public data_skill_element Get_Dic(string name)
    {
        if (dic.ContainsKey(name))
        {
            return dic[name];
        }

        return null;
    }

    public data_skill_element fish
    {
        get
        {
            return Get_Dic("skill_fish");
        }
    }

    public data_skill_element speed
    {
        get
        {
            return Get_Dic("skill_speed");
        }
    }

    public data_skill_element haste
    {
        get
        {
            return Get_Dic("skill_haste");
        }
    }
}
