/*
 * Holds the player's currency balances in a dictionary keyed by currency name. A currency marked
 * constant has one entry; every other currency has a second entry under key + "_parallel".
 * get_currency picks between them with the same Base/Fake_Base rule the character uses. Load
 * rebuilds the dictionary from the data definitions and the save, and Save writes every entry. The
 * CurNumPair helpers route all adds and spends through get_currency, so they hit the current
 * dimension's balance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SimpleJSON_Ex;
using BigInteger = System.Numerics.BigInteger;
using Scrollbar = UnityEngine.UI.Scrollbar;

public class player_currency : MonoBehaviour
{
	private Dictionary<string, player_currency_element> dic = new Dictionary<string, player_currency_element>();

	private void Awake()
	{
		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}

	public player_currency_element Get_dic(string name)
	{
		// Only the base key is checked; a match is then resolved through get_currency, so the
		// parallel entry may be returned. Unknown names give null.
		return dic.ContainsKey(name) ? get_currency(name) : null;
	}

	/// <summary>
	/// Unlike Get_dic, these properties go straight to get_currency with no key check.
	/// </summary>
	public player_currency_element gold { get { return get_currency("cur_gold"); } }
	public player_currency_element gem { get { return get_currency("cur_gem"); } }
	public player_currency_element diamond { get { return get_currency("cur_diamond"); } }
	public player_currency_element potion { get { return get_currency("cur_potion"); } }
	public player_currency_element mana { get { return get_currency("cur_mana"); } }
	public player_currency_element mastery { get { return get_currency("cur_mastery"); } }
	public player_currency_element amber { get { return get_currency("cur_amber"); } }
	public player_currency_element dimension { get { return get_currency("cur_dimension"); } }
	public player_currency_element autosell { get { return get_currency("cur_autosell"); } }
	public player_currency_element trace { get { return get_currency("cur_trace"); } }
	public player_currency_element essence { get { return get_currency("cur_essence"); } }
	public player_currency_element vip { get { return get_currency("cur_vip"); } }

	private player_currency_element get_currency(string key)
	{
		// The data definition's constant flag decides whether the dimension matters.
		bool isConstant = data.ins.currecny.Get_Dic(key).constant;
		if (isConstant == false)
		{
			return 
				(player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
				? dic[key]
				: dic[key + "_parallel"];
		}
		else
			return dic[key];
	}
	public void Load()
	{
		// Entries come only from data keys, so saved currencies with no definition are not loaded.
		dic = new Dictionary<string, player_currency_element>();
		var dic_El = data.ins.currecny.dic.Keys;
		foreach (var key in dic_El)
		{
			add_currency_to_dic(key);
			var element = dic[key].element;
			if (element.constant == false)
				add_parallel_currency_to_dic(key);
		}
	}
	private void add_currency_to_dic(string key)
	{
		// A missing saved balance falls back to the definition's init value, with 0 used.
		if (player.ins.json["currency"][key] != null)
			dic.Add(key, new player_currency_element(key, player.ins.json["currency"][key].AsDouble, player.ins.json["currency_used"][key].AsDouble));
		else
			dic.Add(key, new player_currency_element(key, data.ins.currecny.dic[key].init, 0));
	}
	private void add_parallel_currency_to_dic(string key)
	{
		var key_plus = key + "_parallel";
		if (player.ins.json["currency"][key_plus] != null)
			dic.Add(key_plus, new player_currency_element(key, player.ins.json["currency"][key_plus].AsDouble, player.ins.json["currency_used"][key_plus].AsDouble));
		else
			dic.Add(key_plus, new player_currency_element(key, data.ins.currecny.dic[key].init, 0));
	}

	public void Save()
	{
		foreach (var element in dic)
		{
			// The dictionary key, suffix included, becomes the json key, matching what Load reads.
			player.ins.json["currency"][element.Key].AsDouble = element.Value.num;
			player.ins.json["currency_used"][element.Key].AsDouble = element.Value.num_used;
		}
	}

	public void reset_parallel_currency()
	{
		var keys = data.ins.currecny.dic.Keys;

		foreach (var key in keys)
		{
			// Only parallel entries are reset; base and constant balances are untouched.
			var element = dic[key].element;
			if (element.constant == false)
				dic[key + "_parallel"].Reset();
		}
	}

	public bool Can_Add(CurNumPair pair) { return get_currency(pair.currency.name).Can_Add(pair.num); }
	public void Add(CurNumPair pair, Vector3? effect_pos, bool isWorldPos) { get_currency(pair.currency.name).Add(pair.num, effect_pos, isWorldPos); }
	public void Add_Mail(CurNumPair pair, Vector3? effect_pos, bool isWorldPos, string overflow) { get_currency(pair.currency.name).Add_Mail(pair.num, effect_pos, isWorldPos, overflow); }
	public bool Can_Adds(List<CurNumPair> list)
	{
		// Each pair is checked against the current balance on its own, so two pairs of the same
		// currency are not summed. An empty list returns true.
		foreach(var pair in list)
			if(!Can_Add(pair))
				return false;
		return true;
	}
	public void Adds(List<CurNumPair> pair_list) { Adds(pair_list, null, false); }
	public void Adds(List<CurNumPair> pair_list, Vector3? effect_pos, bool isWorldPos)
	{
		// No pre-check happens here; each Add caps at the maximum separately.
		foreach (var pair in pair_list)
			get_currency(pair.currency.name).Add(pair.num, effect_pos, isWorldPos);
	}
	public void Adds_Mail(List<CurNumPair> pair_list, Vector3? effect_pos, bool isWorldPos, string overflow)
	{
		foreach (var pair in pair_list)
			get_currency(pair.currency.name).Add_Mail(pair.num, effect_pos, isWorldPos, overflow);
	}
	public bool Can_Use(CurNumPair pair) { return get_currency(pair.currency.name).Can_Use(pair.num); }
	public void Use(CurNumPair pair) { get_currency(pair.currency.name).Use(pair.num); }
	public bool Can_Uses(List<CurNumPair> pair_list)
	{
		foreach (var pair in pair_list)
			if (!get_currency(pair.currency.name).Can_Use(pair.num))
				return false;
		return true;
	}
	public void Uses(List<CurNumPair> pair_list)
	{
		// Spends without checking first; Can_Uses is the separate check.
		foreach (var pair in pair_list)
			Use(pair);
	}
}
