/*
 * Keeps the player's level for each enhance definition. player_enhance creates one
 * player_enhance_element per entry in data.ins.enhance.list on Load, taking "lv" from the player
 * JSON keyed by name_withoutPrefix, and writes levels back under the same keys on Save. Each
 * element spends currency to raise its level up to the manager's current cap, refunds currency to
 * lower it, and turns the level into a stat value through the buff formula. The finders look up
 * elements by data reference or by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

public class player_enhance_element{
	public ObscuredInt lv;

	//////////////////////////////////////////////////////////////////////////////////
	// Constructor
	//////////////////////////////////////////////////////////////////////////////////
	public player_enhance_element(data_enhance_element data, JSONNode json){
		this.element = data;

		this.lv = 0;
		// A missing "lv" leaves the level at 0, so new definitions start unupgraded.
		if(json["lv"] != null) { this.lv = json["lv"].AsInt; }
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Properties
	//////////////////////////////////////////////////////////////////////////////////
	public data_enhance_element element{get; private set;}

	//////////////////////////////////////////////////////////////////////////////////
	// Load Save
	//////////////////////////////////////////////////////////////////////////////////
	public JSONNode toJson(){
		JSONNode temp = new JSONClass();

		temp["lv"].AsInt = this.lv; 
		return temp;
	}

	//////////////////////////////////////////////////////////////////////////////////
	// LV
	//////////////////////////////////////////////////////////////////////////////////
	public bool isLvMax {
		// The cap is read from upgrade_manager on each access rather than stored.
		get {
			var maxLv = element.upgrade_manager.lv_max_now;
			if (lv >= maxLv) {
				return true;
			}
			return false;
		}
	}

    public CurNumPair Upgrade_need {
        get {
            // The cost is for the current level, so after Upgrade this returns the cost of the
            // next step.
            return element.upgrade_manager.upgrade_cost_formular.getUpgradeCost((int)lv);
        }
    }

    public void Upgrade(){
		// The cap is checked first, then affordability. Currency is spent before the level rises,
		// and an unaffordable upgrade only shows an alert.
		if( lv >= element.upgrade_manager.lv_max_now ){ return; }

		CurNumPair upgradeCost = Upgrade_need;
		if( ! player.ins.currency.Can_Use( upgradeCost ) ){ ui.ins.alert.alert("alert_no_currency", true); return; }

		player.ins.currency.Use(upgradeCost);

		sound.ins.Play_Sfx("sfx_fx_upgrade");
		lv += 1;
	}

    public CurNumPair Refund_need {
        get {
            return element.upgrade_manager.upgrade_cost_formular.getRefundCost((int)lv);
        }
    }

	public void Refund(){
		// At level 0 nothing happens. The refund is priced at the current level before it drops;
		// if the currency cannot take the amount, an alert shows and the level stays.
		if( lv <= 0 ){ return; }

		CurNumPair refundCost = Refund_need;
		if( player.ins.currency.Can_Add(refundCost) ){
			player.ins.currency.Add(refundCost, Vector3.zero, true);
			lv -= 1;
		}else{
			ui.ins.alert.alert("alert_max_amber", true);
		}
	}
	


	//////////////////////////////////////////////////////////////////////////////////
	// Status
	//////////////////////////////////////////////////////////////////////////////////
	public float Get_stat_now () {
		return element.upgrade_manager.buff_stat_formular.Calculate (lv);
	}

	public string Get_Stat_Info() {
		float temp = 0;
		data_place_upgrade.BuffFormular.ApplyType buff_op_type = element.upgrade_manager.buff_stat_formular.op_type;

		// Example: an additive stat of 0.05 displays as 5, and a multiplicative stat of 1.2
		// displays as 20; "0.##" shows at most two decimals.
		if (buff_op_type == data_place_upgrade.BuffFormular.ApplyType.Value) { // computation type is addition method
			temp = Get_stat_now () * 100;
		} else {
			temp = (Get_stat_now () - 1) * 100; // product computation type
		}
		return stringFormat.get_language ("info_" + element.name, temp.ToString ("0.##"));

	}
}

public class player_enhance : MonoBehaviour {
	void Awake(){
		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Properties
	//////////////////////////////////////////////////////////////////////////////////
	public List<player_enhance_element> list { get; private set; }


	//////////////////////////////////////////////////////////////////////////////////
	// Load Save
	//////////////////////////////////////////////////////////////////////////////////
	public void Load(){
		// The list is rebuilt from the data definitions, so saved levels for names that are no
		// longer defined are ignored.
		list = new List<player_enhance_element>();

		foreach(data_enhance_element data in data.ins.enhance.list){
			list.Add( new player_enhance_element(data, player.ins.json["enhance"][ data.name_withoutPrefix ]) );
		}
	}
	public void Save(){
		// The whole object is replaced, so only the elements currently in the list are written.
		player.ins.json["enhance"] = new JSONClass();

		foreach(player_enhance_element pe in list){
			player.ins.json["enhance"][ pe.element.name_withoutPrefix ] = pe.toJson();
		}
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Finders
	//////////////////////////////////////////////////////////////////////////////////
	public float Get_stat_now(data_enhance_element element){
		return Get_element(element).Get_stat_now();
	}
	public float Get_stat_now(string element){
		return Get_element(element).Get_stat_now();
	}
	public player_enhance_element Get_element(data_enhance_element element){
		// FirstOrDefault gives null for an element not in the list, so Get_stat_now with such an
		// element throws a NullReferenceException.
		return list.Where(el=> el.element == element).FirstOrDefault();
	}
	public player_enhance_element Get_element(string name){
		// This matches element.name, not name_withoutPrefix, and First throws
		// InvalidOperationException when nothing matches.
		return list.Where(el=> el.element.name == name).First();
	}


	//////////////////////////////////////////////////////////////////////////////////
	// Cheats
	//////////////////////////////////////////////////////////////////////////////////
	public void Godmod_AllMax(){
		// Does nothing unless god mode is on; otherwise it jumps each level to the current cap at
		// no cost.
		if( ! godmod.ins.isGodmod ) { return; }

		foreach(player_enhance_element pe in list){
			pe.lv = pe.element.upgrade_manager.lv_max_now;
		}
	}
}
