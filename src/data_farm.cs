using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Farm settings (an asset wired in the scene) and the farm skins, loaded on first access.
/// </summary>
[Serializable]
public class data_farm : ScriptableObject
{
    /// <summary>
    /// The names are the farm prefab's child names and save keys.
    /// </summary>
    public enum Type
    {
        gold,
        sub,
    }

    /// <summary>
    /// Portal cooldown, seconds.
    /// </summary>
    public float portal_time_base;
    /// <summary>
    /// Seconds before gold can be taken.
    /// </summary>
    public float reward_time_min;
    /// <summary>
    /// Seconds of gold the farm stores, before the sub status.
    /// </summary>
    public float reward_time_max_base;
    /// <summary>
    /// Share of a fish's gold and exp paid per stored second.
    /// </summary>
    public float reward_mult_base;
    /// <summary>
    /// Status per crafted level, one per Type in enum order.
    /// </summary>
    public float[] status_per_lv;
    /// <summary>
    /// Prefab shown while no skin is selected, one per Type in enum order.
    /// </summary>
    public GameObject[] prefabs_default;

    [NonSerialized]
    private List<data_farm_element> _elements;
    [NonSerialized]
    private Dictionary<Type, float> _status;

    public List<data_farm_element> elements
    {
        get
        {
            if (_elements == null)
            {
                _elements = Resources.LoadAll("SO/farm", typeof(data_farm_element)).Cast<data_farm_element>().ToList();
            }
            return _elements;
        }
    }

    public Dictionary<Type, float> status
    {
        get
        {
            if (_status == null)
            {
                _status = new Dictionary<Type, float>();
                foreach (Type type in Enum.GetValues(typeof(Type)))
                {
                    _status.Add(type, status_per_lv[(int)type]);
                }
            }
            return _status;
        }
    }

    /// <summary>
    /// Looks up by name_withoutPrefix, as saved; null when nothing matches.
    /// </summary>
    public data_farm_element Get_element(string name)
    {
        return elements.Where(item => item.name_withoutPrefix == name).FirstOrDefault();
    }

    public GameObject prefab_default(Type type)
    {
        return prefabs_default[(int)type];
    }
}
