using UnityEngine;

[System.Serializable]
public class data_hidden_element : ScriptableObject
{
    public const string PREFIX = "hidden_";

    public data_hidden_group group;
    public data_fish_element fish;
    /// <summary>
    /// Map position, compared with the ship position.
    /// </summary>
    public Vector2 position;

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }
}
