using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hidden fishing spots and the groups that share out how many of them are placed at once.
/// </summary>
public class data_hidden
{
    public List<data_hidden_element> list { get; private set; }
    public List<data_hidden_group> groups { get; private set; }

    public void Load()
    {
        list = Resources.LoadAll("SO/hidden", typeof(data_hidden_element)).Cast<data_hidden_element>().ToList();
        groups = Resources.LoadAll("SO/hidden_group", typeof(data_hidden_group)).Cast<data_hidden_group>().ToList();
    }

    /// <summary>
    /// Returns null for a null or empty name, and also when no element matches; withPrefix picks
    /// whether name is compared against the asset name or name_withoutPrefix.
    /// </summary>
    public data_hidden_element Get_element(string name, bool withPrefix)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        if (withPrefix)
        {
            return list.Where(item => item.name == name).FirstOrDefault();
        }
        else
        {
            return list.Where(item => item.name_withoutPrefix == name).FirstOrDefault();
        }
    }
}
