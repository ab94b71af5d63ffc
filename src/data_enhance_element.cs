/*
 * Enhancement asset carrying an UpgradeManager. name_withoutPrefix removes every "enhance_" in the
 * asset name, so "enhance_atk" gives "atk".
 */
using UnityEngine;

[System.Serializable]
public class data_enhance_element : ScriptableObject
{
    public const string PREFIX = "enhance_";

    public UpgradeManager upgrade_manager = new UpgradeManager();

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }
}
