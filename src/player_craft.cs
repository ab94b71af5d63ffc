/*
 * Keeps the player's progress for each craft recipe in data.ins.craft as a list of
 * player_craft_element. The list is rebuilt on Load and written back on Save through the Refresher
 * events. Lookups find an element by recipe or by name, and Get_level_sum totals levels over a
 * subset.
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

public class player_craft : MonoBehaviour
{
	public List<player_craft_element> elements;

	private void Awake()
	{
		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}
	public void Load()
	{
		// The list is rebuilt in data order, and each element receives its own json subnode; the
		// element constructor handles missing keys.
		elements = new List<player_craft_element>();
		foreach (var element in data.ins.craft.elements)
			elements.Add(new player_craft_element(element, player.ins.json["craft"][element.name_withoutPrefix]));
	}
	public void Save()
	{
		// Replacing the whole "craft" node drops saved entries for any recipe no longer in the
		// list.
		player.ins.json["craft"] = new JSONClass();
		foreach (var element in elements)
			player.ins.json["craft"][element.element.name_withoutPrefix] = element.toJson();
	}

	public player_craft_element Get_element(data_craft_element element)
	{
		// Returns null when no element matches. The name overload uses First, which throws
		// InvalidOperationException instead.
		return elements.Where(el => el.element == element).FirstOrDefault();
	}
	public player_craft_element Get_element(string name)
	{
		return elements.Where(el => el.element.name == name).First();
	}
	public int Get_level_sum(List<data_craft_element> list)
	{
		// Only elements whose recipe appears in list are counted; an empty list sums to 0.
		var sum_elements = System.Linq.Enumerable.Select(
			elements.Where(element => list.Contains(element.element)),
			element => (int)element.lv);
		return System.Linq.Enumerable.Sum(sum_elements);
	}

	public void Godmod_All()
	{
		if (godmod.ins.isGodmod == false)
			return;

		// Acts as a toggle: if any element is below its maximum level (needs.Count), all are
		// raised to the maximum; if all are already at the maximum, all are reset to 0.
		bool isFull = true;

		foreach (var e in elements)
			if (e.lv != e.element.needs.Count)
			{
				isFull = false;
				e.lv = e.element.needs.Count;
			}

		if (isFull)
			foreach(var e in elements)
				e.lv = 0;
	}
}
