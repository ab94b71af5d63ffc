/*
 * Loads all item assets from Resources SO/item and finds one by name; Load must run before
 * Get_element.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class data_item {
	public List<data_item_element> list {get ; private set;}

	public void Load() {
		list = Resources.LoadAll( "SO/item", typeof(data_item_element) ).Cast<data_item_element>().ToList();
	}

    public data_item_element Get_element(string name, bool withPrefix) {
        if (string.IsNullOrEmpty(name) == true) {
            return null;
        }

        // true compares the full asset name, false the name with the item_ prefix removed; the
        // first match or null is returned.
        if (withPrefix == true) {
            return list.Where(item => item.name == name).FirstOrDefault();
        } else {
            return list.Where(item => item.name_noPrefix == name).FirstOrDefault();
        }
    }
}
