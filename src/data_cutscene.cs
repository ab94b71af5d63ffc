using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class data_cutscene
{
    private List<data_cutscene_element> list;

    public void Load()
    {
        list = Resources.LoadAll("SO/cutscene", typeof(data_cutscene_element)).Cast<data_cutscene_element>().ToList();
    }

    /// <summary>
    /// Looks up by name_withoutPrefix, as saved; null when nothing matches.
    /// </summary>
    public data_cutscene_element Get_element(string name)
    {
        return list.Where(item => item.name_withoutPrefix == name).FirstOrDefault();
    }
}
