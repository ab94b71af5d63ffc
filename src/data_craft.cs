using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class data_craft
{
    public List<data_craft_element> elements { get; private set; }

    public void Load()
    {
        elements = Resources.LoadAll("SO/craft", typeof(data_craft_element)).Cast<data_craft_element>().ToList();
    }

    /// <summary>
    /// Looks up by name_withoutPrefix, as saved; null when nothing matches.
    /// </summary>
    public data_craft_element Get_element(string name)
    {
        return elements.Where(item => item.name_withoutPrefix == name).FirstOrDefault();
    }
}
