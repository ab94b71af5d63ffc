/*
 * Loads all place assets into a list and a name-keyed dictionary, and names the place types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class data_place {
	public List<data_place_element> list {get ; private set;}
	public Dictionary<string,data_place_element> dic {get; private set;}

	public void Set_Dic() {
		list = Resources.LoadAll( "SO/place", typeof(data_place_element) ).Cast<data_place_element>().ToList();

		dic = new Dictionary<string, data_place_element>();
		foreach (var d in list) {
            // Places flagged prevent_load stay in the list but never enter the dictionary; for a
            // repeated name the first one is kept.
            if (d.prevent_load)
            {
                continue;
            }

			if (dic.ContainsKey(d.name) == false) {
				dic.Add(d.name, d);
			}
		}
	}

    public enum Type
    {
        harbor,
        field,
        special,
        monument,
        legend,
        farm,
    }
}
