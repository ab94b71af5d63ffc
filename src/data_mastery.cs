/*
 * Loads mastery assets into a name-keyed dictionary, keeping the first asset for a repeated name,
 * then rebuilds it with entries inserted in ascending order value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class data_mastery {
	public Dictionary<string,data_mastery_element> dic {get; private set;}

	public void Set_Dic() {
		UnityEngine.Object[] objs = Resources.LoadAll("SO/mastery", typeof(data_mastery_element));
		dic = new Dictionary<string, data_mastery_element>();

		foreach (var o in objs) {
			var data = ((data_mastery_element)o); // key is inside elem.
			if (dic.ContainsKey(data.name) == false) {
				dic.Add(data.name, data);
			}
  		}
  		dic = dic.OrderBy(item => item.Value.order).ToDictionary(v => v.Key, v => v.Value);
	}
}
