using UnityEngine;

/// <summary>
/// A farm skin, unlocked by crafting its craft to level 1 or more.
/// </summary>
[System.Serializable]
public class data_farm_element : ScriptableObject
{
    public const string PREFIX = "farm_";

    public data_farm.Type type;
    public data_craft_element craft;
    public GameObject prefab;

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }
}
