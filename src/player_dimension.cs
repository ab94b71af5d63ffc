/*
 * Tracks the player's dimension state: the current dimension index (0 is base, non-zero is
 * parallel), the chosen difficulty, the highest cleared difficulty, per-difficulty clear counts,
 * and whether the dimension door is open. These are saved and loaded through the Refresher events.
 * dimension_state combines the index with the ship's fake-base flag, and the is_base_dimension and
 * is_in_target_dimension queries read it. In the portal flow, open_portal picks a difficulty and
 * opens the door (resetting parallel progress the first time), enter_portal asks the ship to move
 * to the other index, and clear_dimension records the clear and closes the door. The multiplier
 * methods scale currency rewards and fish HP by difficulty.
 */
using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

/// <summary>
/// This pair is editable in the Inspector and links a difficulty to a condition checker;
/// max_possible_difficulty reads a list of these pairs.
/// </summary>
[Serializable]
public class Dimension_Difficulty_Unlock_Pair
{
    public int difficulty;
    public DimensionalConditionChecker conditionChecker;
};

public class player_dimension : MonoBehaviour {
	public enum Dimension_State
	{
		Base, Parallel, Fake_Base // Fake_Base colors base dimension, perform parallel dimension's functions(fake entering, no text messages)
	}

	/// <summary>
	/// Acts as a wildcard in is_in_target_dimension; the clamps in open_portal and lower_difficulty
	/// keep real difficulties at 1 or above.
	/// </summary>
	public const int ANY_DIMENSION_DIFFICULTY = 0;

	/// <summary>
	/// 0 means base, and any other value is treated as parallel by dimension_state and
	/// switch_dimension.
	/// </summary>
	[HideInInspector]
	public int solid_current_dimension;

	/// <summary>
	/// max_possible_difficulty reads indices 0 to 7 of difficulty_unlock_conditions, so the list
	/// needs at least this many entries.
	/// </summary>
	public const int MAX_DIFFICULTY = 8;
	public List<Dimension_Difficulty_Unlock_Pair> difficulty_unlock_conditions;

	[HideInInspector]
	public int current_dimension_difficulty;

	[HideInInspector]
	public int highest_cleared_dimension;

	/// <summary>
	/// Only Load creates this dictionary, so add_clear_count and get_dimension_cleared_count depend
	/// on Load having run.
	/// </summary>
	Dictionary<int, int> dimension_cleared_count; // <key=>level difficulty, value=>clear count>

	public const float fish_hp_mult_factor = 1.00023f;

	/// <summary>
	/// Maps 0 to 1 and every other value to 0, so it always toggles between base and the first
	/// parallel index.
	/// </summary>
	public int solid_other_dimension { get { return ( (solid_current_dimension == 0) ? 1 : 0 ); } }
	/// <summary>
	/// With deceived_by_fake_dimension true, Fake_Base also counts as base.
	/// </summary>
	public bool is_base_dimension( bool deceived_by_fake_dimension = false ){
		return ( deceived_by_fake_dimension ? (dimension_state == Dimension_State.Base || dimension_state == Dimension_State.Fake_Base) : (dimension_state == Dimension_State.Base) );
	}

    public bool is_in_target_dimension( Dimension_Type target, int target_dimension_difficulty ){
        return is_in_target_dimension( target, false, target_dimension_difficulty );
    }
	/// <summary>
	/// Example: with target Parallel and difficulty 3, being in Parallel or in Fake_Base (not
	/// deceived) at difficulty 3 gives true, and difficulty 2 gives false.
	/// </summary>
	public bool is_in_target_dimension( Dimension_Type target, bool deceived_by_fake_dimension = false, int target_dimension_difficulty = ANY_DIMENSION_DIFFICULTY ){
		switch (target) {
		case Dimension_Type.Base:
			return is_base_dimension( deceived_by_fake_dimension );
		case Dimension_Type.Parallel:
            if (target_dimension_difficulty == ANY_DIMENSION_DIFFICULTY) {
                return !is_base_dimension(deceived_by_fake_dimension);
            }
            else {
                return !is_base_dimension(deceived_by_fake_dimension) && current_dimension_difficulty == target_dimension_difficulty;
            }
		case Dimension_Type.Both:
			return true;
		default:
			return false;
		}
	}

	public int max_possible_difficulty {
		get {
			// Starts at 1 and takes the highest difficulty whose condition passes, then caps it at
			// highest_cleared_dimension + 1. Example: conditions pass up to 5 and highest cleared
			// is 2, so the result is 3.
			int maxUnlocked = 1;
			for (int i = 0; i < MAX_DIFFICULTY; ++i){
				if (difficulty_unlock_conditions[i].conditionChecker.check_condition() && 
					difficulty_unlock_conditions[i].difficulty >= maxUnlocked) {
					maxUnlocked = difficulty_unlock_conditions[i].difficulty;
				}
			}
			return Mathf.Min(highest_cleared_dimension + 1, maxUnlocked);
		}
	}

	public int get_dimension_cleared_count(int difficulty) { 
		if( dimension_cleared_count.ContainsKey( difficulty ) ) {
			return dimension_cleared_count[difficulty];
		}
		return 0;
	}

	/// <summary>
	/// clear_info is rebuilt from the dictionary on every save, one object per difficulty, in the
	/// dictionary's enumeration order.
	/// </summary>
	private void Save(){
		player.ins.json["dimension"]["current"].AsInt = solid_current_dimension;
		player.ins.json["dimension"]["current_difficulty"].AsInt = current_dimension_difficulty;

		player.ins.json["dimension"]["clear_info"] = new JSONArray ();
		int index = 0;
		foreach (int key in dimension_cleared_count.Keys) {
			player.ins.json["dimension"]["clear_info"][index]["difficulty"].AsInt = key;
			player.ins.json["dimension"]["clear_info"][index]["clear_count"].AsInt = dimension_cleared_count[key];
			index++;
		}

		player.ins.json["dimension"]["highest_cleared_dimension"].AsInt = highest_cleared_dimension;
        player.ins.json["dimension"]["door_active"].AsBool = dimension_door_active;
	}

	private void Load(){
		// With no saved "dimension" node, every field resets to its starting value (base,
		// difficulty 0, door closed).
		if (player.ins.json["dimension"] != null) {
			solid_current_dimension = player.ins.json["dimension"]["current"].AsInt;
	
			dimension_cleared_count = new Dictionary<int, int> ();
			if (player.ins.json ["dimension"] ["clear_info"] != null) {
				int count = player.ins.json ["dimension"] ["clear_info"].Count;
				for (int i = 0; i < count; i++) { 
					int difficulty = player.ins.json ["dimension"] ["clear_info"] [i] ["difficulty"].AsInt;
					int clear_count = player.ins.json ["dimension"] ["clear_info"] [i] ["clear_count"].AsInt;
					// Dictionary.Add throws if clear_info contains the same difficulty twice; Save
					// writes each key once.
					dimension_cleared_count.Add (difficulty, clear_count);
				}
			}
			current_dimension_difficulty = player.ins.json["dimension"]["current_difficulty"].AsInt;
			highest_cleared_dimension = player.ins.json["dimension"]["highest_cleared_dimension"].AsInt;
            dimension_door_active = player.ins.json["dimension"]["door_active"].AsBool;
        } else {
			solid_current_dimension = 0;
			dimension_cleared_count = new Dictionary<int, int> ();
			current_dimension_difficulty = 0;
			highest_cleared_dimension = 0;
			dimension_door_active = false;
		}
	}

	/// <summary>
	/// Only writes the index; moveto_parallel_dimension and moveto_base_dimension save first and
	/// raise the refresh events.
	/// </summary>
	private void move_dimension(int nextDimension){
		solid_current_dimension = nextDimension;
	}

	public void set_difficulty(int target_difficulty) {
		current_dimension_difficulty = target_difficulty;
	}

	public void init_parallel_infos() {
        // Resets the parallel state of fish, ship, every turret, currency, character and pet, then
        // forces a global save so the reset is persisted.
        player.ins.fish.reset_parallel_fish();
		player.ins.ship.reset_parallel_ship();
		foreach(player_turret pt in player.ins.turret) { pt.reset_parallel_turret(); }
		player.ins.currency.reset_parallel_currency();
		player.ins.character.reset_parallel_character();
		player.ins.pet.reset_parallel_pet();
        
		Refresher.Save.Invoke();
	}

	float dimension_currency_factor_a = 2.0f;
	float dimension_currency_factor_b = 1.001f;
	public float get_dimension_currency_mult(int boss_fish_lv)
	{
		// Returns 0 only in plain Base; Fake_Base is not deceived here, so it still gets the
		// parallel multiplier.
		if (is_base_dimension()) { return 0.0f; }
		
		var fish_mult = Mathf.Pow (dimension_currency_factor_a, (float)(current_dimension_difficulty - 1));
		var boss_fish_lv_mult = Mathf.Pow (dimension_currency_factor_b, (float)boss_fish_lv);

		// Example: difficulty 3 and boss level 100 give 100 × 2² × 1.001¹⁰⁰ ≈ 100 × 4 × 1.105 ≈
		// 442.
		var result = (float)boss_fish_lv * fish_mult * boss_fish_lv_mult;
		return result;
	}

	public float get_fish_hp_mult(int lv) {
		// Fake_Base counts as base here, so fish in a fake base keep normal HP.
		if (is_base_dimension(true)) { return 1f; }
		
		float shouldBeMultiplied = Mathf.Pow(fish_hp_mult_factor, (float)(current_dimension_difficulty - 1));

		var interval_mult = Mathf.Pow(shouldBeMultiplied, (float)lv);

		float common_mult = Mathf.Pow(2, (float)(current_dimension_difficulty - 1));

		// Example: difficulty 2 and level 1000 give 1.00023¹⁰⁰⁰ × 2 ≈ 1.259 × 2 ≈ 2.52; difficulty
		// 1 always gives 1.
		return interval_mult * common_mult;
	}

	/// <summary>
	/// Recomputed on every read from the index and the ship's fake-base flag; nothing is cached.
	/// </summary>
	public Dimension_State dimension_state{
		get
		{
			if( solid_current_dimension == 0 ) { return Dimension_State.Base; }

			if (player.ins.ship.Entered_Fake_Base_Dimension) {
				return Dimension_State.Fake_Base;
			} else {
				return Dimension_State.Parallel;
			}
		}
	}

    public bool dimension_door_active { get; protected set; }

    void Awake () {
		Refresher.Save.AddListener (Save);
		Refresher.Load.AddListener (Load);
	}

	//// Commands
	public void switch_dimension(){
        if (solid_current_dimension == 0) {
            // in base dimension
            moveto_parallel_dimension();
        } else {
            // in parallel dimension
            moveto_base_dimension();
        }
	}

    public void moveto_parallel_dimension() {
        // Saving before the index changes persists the state reached in the dimension being left.
        player.ins.Save();

        player.ins.dimension.move_dimension(1);
        
        Refresher.AfterDimensionChanged.Invoke();
        Refresher.UI.Invoke();
    }

    public void moveto_base_dimension() {
        player.ins.Save();

        player.ins.dimension.move_dimension(0);
        
        Refresher.AfterDimensionChanged.Invoke();
        Refresher.UI.Invoke();
    }

    private void open_dimension_door (int target_difficulty) {
		// Only the first opening while the door is closed resets parallel progress; reopening an
		// active door just changes the difficulty.
		if (!player.ins.dimension.dimension_door_active) { 
			dimension_door_active = true;
			init_parallel_infos();
		}
		current_dimension_difficulty = target_difficulty;
	}
    
    public void clear_dimension() {
		// Counts the clear under the difficulty played, raises the record if needed, and closes
		// the door without changing the dimension index.
		add_clear_count ();
        
		if (current_dimension_difficulty > highest_cleared_dimension) {
			highest_cleared_dimension = current_dimension_difficulty;
		}
        
        close_portal();
    }

	private void add_clear_count () {
		if (dimension_cleared_count.ContainsKey(current_dimension_difficulty)) {
			dimension_cleared_count[current_dimension_difficulty] += 1;
		} else {
			dimension_cleared_count.Add(current_dimension_difficulty, 1);
		}
	}

	public void onEnterFakeDimension(){
		// The UI refreshes for a fake-base switch only when the index is non-zero.
		if( solid_current_dimension != 0 ){ Refresher.UI.Invoke(); }
	}
	public void onExitFakeDimension (){
		if( solid_current_dimension != 0 ){ Refresher.UI.Invoke(); }
	}

	//////////////////////////////////////////////////////////////////////////////////
	// Dimension Door Commands
	//////////////////////////////////////////////////////////////////////////////////
	public data_quest_element portal_quest_need;
	/// <summary>
	/// False when no quest is assigned; otherwise true once that quest is in the player's done
	/// list.
	/// </summary>
	public bool portal_unlocked { get { return portal_quest_need!=null && player.ins.quest.done.Contains(portal_quest_need); } }

	public void enter_portal () {
		player.ins.ship.Portal( player.ins.dimension.solid_other_dimension );
	}

	// 차원문을 열고 바로 진입하지 않으며, 매번 base dimension을 통해서만 차원 이동이 가능하도록 변경함.
	public void open_portal (){
		// Because max_possible_difficulty never exceeds highest_cleared_dimension + 1, this clamp
		// always lands on max_possible_difficulty. Example: highest cleared 2 and max possible 2
		// give 2.
		int dimension_difficulty_level = player.ins.dimension.highest_cleared_dimension + 1;
		dimension_difficulty_level = Mathf.Clamp(dimension_difficulty_level, 1, max_possible_difficulty);
		open_dimension_door (dimension_difficulty_level);
		Refresher.UI.Invoke ();
	}

	// level이 감소하는 형태도 있다면 max_possible_diff 함수 쪽에 들어갈 내용을 수정해야 합니다.
	public void lower_difficulty () {
		// Example: 3 becomes 2, and 1 becomes 0, which is clamped back to 1; the result is also
		// capped by max_possible_difficulty, then saved.
		int dimension_target_difficulty = player.ins.dimension.current_dimension_difficulty - 1 ;
		dimension_target_difficulty = Mathf.Clamp(dimension_target_difficulty, 1, max_possible_difficulty);
		set_difficulty (dimension_target_difficulty);
		Refresher.UI.Invoke ();
		Refresher.Save.Invoke ();
	}

	public void close_portal(){
		dimension_door_active = false;
		Refresher.UI.Invoke ();
	}

}
