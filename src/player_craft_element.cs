/*
 * Tracks one recipe's progress: a level that indexes the recipe's per-level needs, plus the items
 * deposited toward that level. Items arrive one unit at a time through Add_item, and Done consumes
 * them and advances the level once isFull holds. When lv reaches needs.Count the recipe is
 * complete, and the item methods then do nothing or return false or null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SimpleJSON_Ex;
using BigInteger = System.Numerics.BigInteger;
using Scrollbar = UnityEngine.UI.Scrollbar;

public class player_craft_element
{
	public data_craft_element element;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv;
	public ItemNumPair_List items;

	public player_craft_element(data_craft_element data, JSONNode json)
	{
		element = data;
		// Defaults to level 0 and an empty item list when the saved keys are absent.
		lv = 0;
		if (json["lv"] != null)
			lv = json["lv"].AsInt;

		items = new ItemNumPair_List();
		if (json["items"] != null)
			items = new ItemNumPair_List(json["items"]);
	}
	public JSONNode toJson()
	{
		var json = new JSONClass();
		json["lv"].AsInt = lv;
		json["items"] = items.Get_Json();
		return json;
	}
	public bool Need_item(data_item_element item)
	{
		if (element.needs.Count <= lv)
			return false;

		// True only while the current level needs more of this item than is deposited; at
		// completion it is always false.
		var need = element.needs[lv].Get_num(item);
		var own = items.Get_num(item);
		return need > own;
	}
	public void Add_item(data_item_element item)
	{ 
		if (element.needs.Count <= lv)
			return;

		// Adds one unit without checking whether the item is needed; Need_item makes that check.
		items.Add(new ItemNumPair(item, 1));
	}
	public void Done()
	{ 
		if (element.needs.Count <= lv)
			return;

		if (isFull)
		{
			lv++;
			// All deposited items are cleared, including any surplus beyond what the level needed.
			items.lists.Clear();
		}
	}
	public bool isFull
	{
		get
		{ 
			// True when every need of the current level is met. At completion the loop is skipped
			// and true is returned.
			bool isFull = true;
			if (lv < element.needs.Count)
				foreach (var x in element.needs[lv].lists)
				{
					if (items.Get_num(x.element) < x.num)
					{
						isFull = false;
						break;
					}
				}
			return isFull;
		}
	}

	public ItemNumPair_List Get_Needs()
	{
		if (element.needs.Count <= lv)
			return null;

		return element.needs[lv];
	}
	public List<ItemNeedOwnPair> Get_NeedOwnPairs(out float rate)
	{
		rate = 0;
		int sum_need = 0;
		int sum_own = 0;
		var pair_list = Get_Needs();
		if (pair_list == null)
			return null;

		var listItemPair = new List<ItemNeedOwnPair>();
		foreach (var item in pair_list.lists)
		{
			var own = items.Get_num(item.element);
			listItemPair.Add(new ItemNeedOwnPair(item.element, item.num, own));
			sum_need += item.num;
			sum_own += own;
		}

		// Example: needs of 3 A and 2 B with 3 A and 1 B deposited give 4/5 = 0.8. Surplus of one
		// item adds to the total, so rate can exceed 1. At completion this returns null with rate
		// 0.
		rate = (float)sum_own / (float)sum_need;
		return listItemPair;
	}

	public void Godmod_Full()
	{ 
		if (godmod.ins.isGodmod == false)
			return;

		// Replaces the deposits with a list built from the current level's needs as JSON, so the
		// list matches the requirement exactly.
		items = new ItemNumPair_List(element.needs[lv].Get_Json());
	}
}
