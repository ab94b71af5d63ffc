/*
 * Loads every npc asset into a list, which keeps repeated names, and a dictionary, which keeps the
 * first asset per name; lookups return null for an unknown name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class data_npc {
    public List<data_npc_element> list;

	public Dictionary<string,data_npc_element> dic { get; protected set; } // 모든 npc를 key-value 형태로 보관.

    public void Set_Dic() {
		UnityEngine.Object[] objs = Resources.LoadAll("SO/npc", typeof(data_npc_element));
        list = new List<data_npc_element>();
		dic = new Dictionary<string, data_npc_element>();

		foreach (var o in objs) {
			var data = ((data_npc_element)o);
            list.Add(data);
			if (dic.ContainsKey(data.name) == false) {
				dic.Add(data.name, data);
			}
		}
    }

    public data_npc_element Get_Dic(string name) {
        if (dic.ContainsKey(name)) {
            return dic[name];
        }
        
        return null;
    }

    public data_npc_element Get_Default {
        get {
           // The default npc is looked up by the fixed key npc_default, so it is null when no
           // asset has that name.
           return Get_Dic("npc_default");
        }
    }
}
