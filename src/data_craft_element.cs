using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class data_craft_element : ScriptableObject
{
    public const string PREFIX = "craft_";

    /// <summary>
    /// Items needed for each level; needs.Count is the top level.
    /// </summary>
    public List<ItemNumPair_List> needs;

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }
}
