/*
 * Handles farm timers and farm skin choices. time_gold and time_portal store timestamps taken from
 * player.ins.time.passed: gold rewards build up from time_gold up to a cap, and the portal is
 * usable again once its cooldown has passed since time_portal. Farm stats come from the craft
 * levels of the farm elements of a type, multiplied by that type's status factor, and they stretch
 * the reward cap (sub) and boost the reward rate (gold). selected maps each farm type to a chosen
 * skin, where null means the default prefab.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

public class player_farm : MonoBehaviour {
	void Awake(){
		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Properties
	//////////////////////////////////////////////////////////////////////////////////
	public ObscuredDouble time_gold;
	/// <summary>
	/// Saved timestamps that are missing load as 0, which counts elapsed time from the start of the
	/// player clock.
	/// </summary>
	public ObscuredDouble time_portal;
	public data_craft_element craft; // sometimes player can point out invisible elements

	/// <summary>
	/// Indexing this dictionary throws for a missing key, and Load adds a key for every
	/// data_farm.Type, so Save, Set_selected and the getters depend on Load having run.
	/// </summary>
	public Dictionary<data_farm.Type, data_farm_element> selected 
		= new Dictionary<data_farm.Type, data_farm_element>();

	//////////////////////////////////////////////////////////////////////////////////
	// Load Save
	//////////////////////////////////////////////////////////////////////////////////
	public void Load(){

		this.time_gold = 0;
		if(player.ins.json["farm"]["time_gold"] != null){
			this.time_gold = player.ins.json["farm"]["time_gold"].AsDouble;
		}

		this.time_portal = 0;
		if(player.ins.json["farm"]["time_portal"] != null){
			this.time_portal = player.ins.json["farm"]["time_portal"].AsDouble;
		}
		
		this.craft = null;
		// craft becomes null when the stored name no longer resolves.
		if(player.ins.json["farm"]["craft"] != null){
			this.craft = data.ins.craft.Get_element( player.ins.json["farm"]["craft"].Value );
		}
		
		foreach(data_farm.Type type in System.Enum.GetValues( typeof(data_farm.Type) )){
			
			// Types without a saved choice get a null entry, keeping the key set complete.
			if( ! selected.ContainsKey(type) ) { selected.Add(type, null); }
			
			if( player.ins.json["farm"]["selected"][type.ToString()].Value != null ) {
				selected[type] = data.ins.farm.Get_element( player.ins.json["farm"]["selected"][type.ToString()].Value );
			}
		}
	}
	public void Save(){
		player.ins.json["farm"]["time_gold"].AsDouble = this.time_gold;
		player.ins.json["farm"]["time_portal"].AsDouble = this.time_portal;
			
		// When craft is null, the JSON "craft" entry is not cleared.
		if(craft != null){
			player.ins.json["farm"]["craft"] = craft.name_withoutPrefix;
		}
		
		// Rebuilt on each save; null selections are left out.
		player.ins.json["farm"]["selected"] = new JSONClass();
		foreach(data_farm.Type type in System.Enum.GetValues( typeof(data_farm.Type) )){
			if( selected[type] != null ) {
				player.ins.json["farm"]["selected"][type.ToString()] = selected[type].name_withoutPrefix;
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Import Craft Info
	//////////////////////////////////////////////////////////////////////////////////
	public int Get_level_sum(data_farm.Type type){
		// Gathers the craft element behind every farm element of this type and asks the craft
		// system for their summed level.
		List<data_craft_element> craft_elements = 
			data.ins.farm.elements.Where(element=>element.type==type)
				.Select(element=>element.craft)
					.ToList();

		int result = player.ins.craft.Get_level_sum( craft_elements );
		return result;
	}
	public float Get_status_sum(data_farm.Type type){
		// Example: a level sum of 12 and a factor of 0.05 give 0.6, which the text shows as 60.
		return Get_level_sum( type ) * data.ins.farm.status[type];
	}


	public string Get_status_sum_text(data_farm.Type type){
		string label = stringFormat.get_language("total");
		string value = stringFormat.get_language(string.Format("stat_craft_farm_{0}", type), (Get_status_sum(type)*100) );

		return string.Format("{0} : {1}", label, value);
	}

	public int Get_level(data_farm_element element){
		// Reads the level of the craft element behind the farm element; Set_selected refuses
		// levels of 0 or below.
		return (int) player.ins.craft.Get_element(element.craft).lv;
	}
	public float Get_status(data_farm_element element){
		return Get_level(element) * data.ins.farm.status[element.type];
	}

	public string Get_status_text(data_farm_element element){
		return stringFormat.get_language(string.Format("stat_craft_farm_{0}", element.type), (Get_status(element)*100) );
	}


	//////////////////////////////////////////////////////////////////////////////////
	// Portal
	//////////////////////////////////////////////////////////////////////////////////
	public bool portal_isReady{ get{ return player.ins.time.passed >= this.time_portal + portal_time_cool; }}
	/// <summary>
	/// Not clamped, so this goes negative once the portal is ready; reward_time_need clamps at 0
	/// instead.
	/// </summary>
	public double portal_time_left{ get{ return this.time_portal  + portal_time_cool - player.ins.time.passed; }}
	public double portal_time_cool{ get{ return (double)data.ins.farm.portal_time_base; } }

	public void portal_use(){
		// While on cooldown nothing changes; otherwise the cooldown restarts from now.
		if(! portal_isReady) {return;}

		this.time_portal = player.ins.time.passed;
	}
		

	//////////////////////////////////////////////////////////////////////////////////
	// Reward
	//////////////////////////////////////////////////////////////////////////////////
	public bool reward_canGet { get { return player.ins.time.passed - this.time_gold  > data.ins.farm.reward_time_min; }}

	/// <summary>
	/// Example: a base of 3600 and a sub status sum of 0.5 give a cap of 5400.
	/// </summary>
	public double reward_time_max{ get {return data.ins.farm.reward_time_max_base * (1+Get_status_sum(data_farm.Type.sub));} }
	public bool reward_isFull{ get {return player.ins.time.passed >= time_gold + reward_time_max;} }

	public double reward_time_need{ get {
		double timePass = time_gold + reward_time_max - player.ins.time.passed;
		// Clamped so the value stays at 0 once the stock is full.
		if(timePass<0){ timePass = 0; }
			return timePass;
		}
	}

	public void Get_reward( Vector3? effect_pos, bool isWorldPos = true){
		double timePass = player.ins.time.passed - this.time_gold;
		double timeToStock = reward_time_max;

		if( timePass < data.ins.farm.reward_time_min ){return;}
		// Time beyond the cap earns nothing, and resetting time_gold afterwards discards it.
		if( timePass > timeToStock ) { timePass = timeToStock; }

		// Example: a mult base of 0.01, a gold status sum of 0.2 and 1000 elapsed give 0.01 × 1.2
		// × 1000 = 12, which scales both the gold and the exp amounts.
		double rate = data.ins.farm.reward_mult_base * (1+Get_status_sum(data_farm.Type.gold))  *  timePass;

		// Gold
		CurNumPair reward = new CurNumPair(player.ins.currency.gold.element, 0);
		reward.num = data.ins.setting.Get_gold( player.ins.fish.bestRecord) * player.ins.status.gold_mult * rate;
		player.ins.currency.Add( reward, effect_pos, isWorldPos);

		// Exp
		double expTemp = data.ins.setting.Get_exp( player.ins.fish.bestRecord, (int)player.ins.character.lv ) * player.ins.status.exp_mult * rate;
		player.ins.character.Add_Exp((float)expTemp);

		ui.ins.alert.alert("alert_currency_get", true, reward.currency.toStringFormat(reward.num) );
		
		// Restarting the timer here means the next reward needs reward_time_min to pass again.
		this.time_gold = player.ins.time.passed;
	}
	


	//////////////////////////////////////////////////////////////////////////////////
	// Skin
	//////////////////////////////////////////////////////////////////////////////////
	public void Set_selected(data_farm_element element){
		// validate
		if(Get_level(element) <= 0){ return; }
		// Reselecting the current skin returns early, with no sound or skin refresh.
		if(selected[element.type] == element){ return; }

		selected[element.type] = element;
		sound.ins.Play_Sfx( "sfx_wood_neg");
		
		Refresher.Skin.Invoke();
	}
	public GameObject Get_selected_prefab(data_farm.Type type){
		// A null selection falls back to the type's default prefab; Get_selected_name returns null
		// in that case.
		if(selected[type] != null){ return selected[type].prefab; }
		return data.ins.farm.prefab_default(type);
	}
	public string Get_selected_name(data_farm.Type type){
		if(selected[type] != null){ return selected[type].name; }
		return null;
	}
}
