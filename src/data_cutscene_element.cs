using UnityEngine;

[System.Serializable]
public class data_cutscene_element : ScriptableObject
{
    public const string PREFIX = "cutscene_";

    /// <summary>
    /// The cutscene root, carrying a cutscene_mgr.
    /// </summary>
    public GameObject prefab;

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }
}
