/*
 * Catalog of skin assets, loaded lazily from Resources/SO/skin on first access with prevent_load
 * entries filtered out. Skins are then grouped by type and by name. Name lookups fall back to a
 * type's first enumerated skin when the name is missing.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class data_skin
{
    public enum Type
    {
        rod, hat, hair, body, ship, inven, skill, pet, turret_00, turret_01, turret_02, turret_03,
    }

    private List<data_skin_element> _list;
    private Dictionary<Type, Dictionary<string, data_skin_element>> _dic = null;

    public List<data_skin_element> list
    {
        get
        {
            if(_list == null)
            {
                var raw_list = Resources.LoadAll("SO/skin", typeof(data_skin_element)).Cast<data_skin_element>();
                _list = raw_list
                    .Where(skin => skin.prevent_load == false)
                    .ToList();
            }
            return _list;
        }
    }

    public Dictionary<Type, Dictionary<string, data_skin_element>> dic
    {
        get
        {
            if(_dic == null)
            {
                _dic = new Dictionary<Type, Dictionary<string, data_skin_element>>();

                foreach (data_skin_element item in list)
                {
                    // Goes through the dic property while _dic is already assigned, so the null
                    // check stops any recursion.
                    if (!dic.ContainsKey(item.type))
                    {
                        dic.Add(item.type, new Dictionary<string, data_skin_element>());                        
                    }
                    if (!dic[item.type].ContainsKey(item.name))
                    {
                        dic[item.type].Add(item.name, item);
                    }
                }
            }
            return _dic;
        }
    }

    public data_skin_element Get_Default(Type type)
    {
        // Takes the first entry the type's dictionary enumerates; throws if the type has no loaded
        // skins.
        return dic[type].First().Value;
    }

    public data_skin_element Get_dic(Type type, string name, bool withPrefix)
    {
        if (!withPrefix)
        {
            // Example: type hat with name red becomes skin_hat_red.
            name = string.Format("skin_{0}_{1}", type.ToString(), name);
        }

        if (dic[type].ContainsKey(name))
        {
            return dic[type][name];
        }

        return Get_Default(type);
    }

    public data_skin_element Get_item(string name)
    {
        // Searches the filtered list by exact asset name; First throws if nothing matches.
        return list.Where(item => item.name == name).First();
    }
}
