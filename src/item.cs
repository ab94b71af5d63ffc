using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;


public struct ItemNeedOwnPair {

    public data_item_element item;
    public ObscuredInt need;
    public ObscuredInt own;

    public ItemNeedOwnPair(data_item_element item, int need, int own) {
        this.item = item;
        this.need = need;
        this.own = own;
    }
}

/// <summary>
/// 아이템 갯수별로 쉽게 랜덤 돌릴 수 있도록 클래스화 함. <br />
/// 인클루드를 통해 element에 아이템 스크립터블 오브젝트를 쉽게 넣고 그 갯수를 줄 수 있음.
/// </summary>
[System.Serializable]
public class ItemNumPair {
    public data_item_element element;
    public ObscuredInt num;

    public ItemNumPair() {
        element = null;
        num = 0;
    }

    public ItemNumPair(string name, int num) { 
        // The name is looked up with the second argument false, and element may come back null
        // when the name is unknown.
        element = data.ins.item.Get_element(name, false);
        this.num = num;
    }

    public ItemNumPair(data_item_element element, int num) {
        this.element = element;
        this.num = num;
    }
}
#region old

/// <summary>
/// 잠깐 잠시 동안만 사용합니다 , 전 list<itemnumpair>을 상속받아 만들어 사용하셔도 되고, 자기에게 맞는것으로 연동시키시면 됩니다.
/// </summary>
[System.Serializable]
public class ItemNumPair_List {
    public List<ItemNumPair> lists = new List<ItemNumPair>();

    public ItemNumPair_List() {
        lists = new List<ItemNumPair>();
    }

    /// <summary>
    /// Each key of the JSON object is an item name and its value is the count.
    /// </summary>
    public ItemNumPair_List(SimpleJSON_Ex.JSONNode json) {
        Set_Json(json);
    }

    public void Set_Json(SimpleJSON_Ex.JSONNode json) {
        List<string> list = json.Keys.ToList();
        foreach (string s in list) {
            // A name the item data no longer has is skipped.
            var pair = new ItemNumPair(s, json[s].AsInt);
            if (pair.element != null) {
                lists.Add(pair);
            }
        }
    }

    public SimpleJSON_Ex.JSONNode Get_Json() {
        SimpleJSON_Ex.JSONNode json = new SimpleJSON_Ex.JSONClass();

        foreach (ItemNumPair item in lists) {
            // Two pairs that share a name overwrite each other.
            json[item.element.name_noPrefix].AsInt = item.num;
        }

        return json;
    }

    /// <summary>
    /// Merges counts by element reference so each element appears at most once.
    /// </summary>
    public void Add(ItemNumPair item) {
        foreach (ItemNumPair i in lists) {
            if (i.element == item.element) {
                // ItemNumPair is a class, so this updates the stored entry in place.
                i.num += item.num;
                return;
            }
        }
        lists.Add(item);
    }

    public int Get_num(data_item_element item) {
        foreach (ItemNumPair i in lists) {
            if (i.element == item) {
                return i.num;
            }
        }
        return 0;
    }
}
#endregion
