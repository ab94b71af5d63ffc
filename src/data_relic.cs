/*
 * Loads all relic assets from Resources/SO/relic into a list. Also defines the relic asset, which
 * has a level cap, a rank requirement and an item cost that grows exponentially with level.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class data_relic
{
    public List<data_relic_element> list { get; private set; }
    public void LoadAll()
    {
        list = Resources.LoadAll("SO/relic", typeof(data_relic_element)).Cast<data_relic_element>().ToList();
    }
}

[System.Serializable]
public class data_relic_element : ScriptableObject
{
    public string info;
    public Sprite icon;

    public ObscuredInt lv_max;
    public ObscuredInt need_rank;
    public ObscuredInt need_base;
    public ObscuredFloat need_mult;
    public ObscuredFloat stat_mult;
    public ItemNumPair needItem;

    public int Get_needNum(int lv_now)
    {
        // Cost is need_base times need_mult raised to the level, rounded up. For example, base 10,
        // mult 1.5 and level 2 give ceil(22.5) = 23.
        return (int)System.Math.Ceiling((int)need_base * System.Math.Pow((float)need_mult, lv_now));
    }

    public string name_withoutPrefix
    {
        get {
            return name.Replace("relic_", string.Empty);
        }
    }
}
