/*
 * Load fills list with every data_enhance_element asset found under Resources/SO/enhance; until
 * Load runs, list is null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class data_enhance
{
    public List<data_enhance_element> list { get; private set; }

    public void Load()
    {
        list = Resources.LoadAll("SO/enhance", typeof(data_enhance_element)).Cast<data_enhance_element>().ToList();
    }
}
