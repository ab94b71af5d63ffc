using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Store products in load order; a product's index is the item id the server knows.
/// </summary>
public class data_iap
{
    public List<data_iap_element> elements { get; private set; }

    public void Load()
    {
        elements = Resources.LoadAll("SO/iap", typeof(data_iap_element)).Cast<data_iap_element>().ToList();
    }

    /// <summary>
    /// Without the prefix the name is the store id (name_withoutPrefix). Returns null for a null
    /// or empty name, and also when no product matches.
    /// </summary>
    public data_iap_element Get_element(string name, bool withprefix = false)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        if (withprefix)
        {
            return elements.Where(item => item.name == name).FirstOrDefault();
        }
        else
        {
            return elements.Where(item => item.name_withoutPrefix == name).FirstOrDefault();
        }
    }
}
