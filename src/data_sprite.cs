/*
 * Indexes an inspector-assigned sprite list by sprite name once Set_Dic runs; the first sprite
 * with a given name wins.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class data_sprite
{
    public List<Sprite> list;

    public System.Collections.Generic.Dictionary<string, Sprite> dic { get; private set; }

    public void Set_Dic()
    {
        dic = new Dictionary<string, Sprite>();

        foreach (Sprite item in list)
        {
            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }
    }
}
