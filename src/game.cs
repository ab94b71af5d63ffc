/*
 * Runs the fishing loop as a coroutine state machine on one scene component. Each state has one
 * coroutine, and Set_State stops the running one, starts the next and asks the UI to refresh.
 * Player input comes in through PointerDown and PointerUp, which move the game out of sleep, idle,
 * charge, found and fight. Timed states count time_left down from an animation length or a setting
 * and then advance on their own. A cast runs idle, charge, shot, wait, found and initiate, then
 * either fight and fightDone or straight to done, and done goes back to shot or idle. Force_Idle
 * and Force_Shot only set flags that the running coroutine checks each frame.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class game : MonoBehaviour {

	// Singleton
	public static game ins;
	void Awake () {

		if(ins == null) {
			ins = this;
		} else {
			// Only the component is destroyed, so a duplicate leaves its GameObject behind. The
			// Refresh listener is still added for the duplicate, and removed when it is destroyed.
			Destroy(this);
		}

		// The listener is added in Awake and removed in OnDestroy, so it lasts exactly as long as
		// this component.
		Refresher.Initiate.AddListener(Refresh_Initiate);
	}
	void OnDestroy () {
		Refresher.Initiate.RemoveListener(Refresh_Initiate);
	}
	// Singleton

	// State machin
	public enum state {
		none,
		sleep,
		sleepToIdle,
		idle,
		charge,
		shot,
		wait,
		waitToIdle,
		found,
		initiate,
		fight,
		fightDone,
		done
	}
	// State machin

	// Variable
	// Public
	public state state_now { get; private set; }
	/// <summary>
	/// This one countdown is shared by every timed state. Only one state coroutine runs at a time,
	/// so the states never compete for it.
	/// </summary>
	[HideInInspector]
	public ObscuredFloat time_left;
	/// <summary>
	/// For normal fish this counts down from fish.life to zero. For legend and infinite fish,
	/// Fight_Attack adds damage to it instead, so it grows as a running total.
	/// </summary>
	public double life_left { get; private set; }
	public float charge_now { get; private set; }
	/// <summary>
	/// This is the upper bound for charge_now. It is 1 until mastery_chargepin reaches level 1, and
	/// after that it follows the pin slider's normalized value, which lies in 0..1. For example, a
	/// slider at 60% caps the charge at 0.6.
	/// </summary>
	public float charge_max { 
		get {
			if((int)player.ins.mastery.dic["mastery_chargepin"] < 1) {
				return 1;// Max 100%
			} else {
				return ui.ins.center.pin.slider_pin.normalizedValue;
			}
		}
	}
	/// <summary>
	/// Crit accumulator used by fight taps in PointerDown. It gains crit_rate on each tap and pays
	/// out one crit each time it passes 1.
	/// </summary>
	ObscuredFloat crit_now;

	public bool started { get; private set; }

	/// <summary>
	/// The number of fight taps made within the last second. Each tap adds one through IE_Add_tps
	/// and takes it back one second later.
	/// </summary>
	public ObscuredInt tps { get; private set; }
	/// <summary>
	/// PointerDown only counts a tap while tps is below 7, so tps peaks at 7 and this rate stays
	/// between 0 and 1. For example, 3 taps gives about 0.43.
	/// </summary>
	public float tps_rate { get { return (int)tps / 7f; } }

	public ObscuredBool auto { get; private set; }
	public ObscuredBool success { get; private set; }
	bool _fish_notice;
	public bool fish_notice {
		get {
			return _fish_notice;
		}
		set {
			_fish_notice = value;
		}
	}
	// Public

	// Private
	IEnumerator coroutine;
	// Private

	// Case
	public game_fish fish;
	public game_fish_legend fish_legend;
	public game_fish_infinite fish_infinite;
	
	public game_turret[] turret;

	public game_character character;
	public game_balloon balloon;
	public game_sonar sonar;
	public game_automove automove;
	public game_helper helper;

	// Variable

	// Function
	// Refresh
	void Refresh_Initiate() {
		// Puts the machine back to sleep and clears the crit progress left over from earlier
		// fights.
		Set_State(state.sleep);
		crit_now = 0;
	}
	// Refresh
	// Update
	void Update() {
		// In godmode, every frame of a fight acts as a tap. The tps limit in PointerDown still
		// holds these to 7 per second.
		if(godmod.ins.isGodmod && state_now == state.fight) {
			PointerDown();
		}
	}
	// Update
	// State Machin
	public bool Is_Fighting_Legend {
		get {
			return
				fish.fish != null &&
				fish.fish.type == data_fish.Type.legend &&
				(	state_now == state.found ||
					state_now == state.fight ||
					state_now == state.initiate ||
					state_now == state.fightDone ||
					state_now == state.done
				);
		}
	}
	public bool isFighting {
		get {
			return
				state_now == state.found ||
				state_now == state.fight ||
				state_now == state.initiate ||
				state_now == state.fightDone ||
				state_now == state.done;
		}
	}
	void Set_State(state targetState) {
		
		// Stops the previous state's coroutine so its loop cannot keep running alongside the new
		// state. The IE_Add_tps coroutines are started directly and not stored here, so this does
		// not stop them.
		if(coroutine != null) StopCoroutine(coroutine);

		switch(targetState) {
		case state.sleep : coroutine = IE_Sleep();break;
		case state.sleepToIdle : coroutine = IE_SleepToIdle();break;
		case state.idle : coroutine = IE_Idle();break;
		case state.charge : coroutine = IE_Charge();break;
		case state.shot : coroutine = IE_Shot();break;
		case state.wait : coroutine = IE_Wait();break;
		case state.waitToIdle : coroutine = IE_WaitToIdle();break;
		case state.found : coroutine = IE_Found();break;
		case state.initiate : coroutine = IE_Initiate();break;
		case state.fight : coroutine = IE_Fight();break;
		case state.fightDone : coroutine = IE_FightDone();break;
		case state.done : coroutine = IE_Done();break;
		}

		// state_now is set before StartCoroutine, which runs the new coroutine at once up to its
		// first yield. If that first part calls Set_State again, as IE_Idle does for a pending
		// forced shot, the newer state is the one that remains.
		state_now = targetState;
		StartCoroutine(coroutine); 
		Refresher.UI.Invoke();

    }
	/// <summary>
	/// The loop body always ends in yield break, so this runs once. It adds a tap, waits one
	/// second, removes the tap and clamps the count at zero.
	/// </summary>
	IEnumerator IE_Add_tps() {
		while(true) {
			tps++;
			anim.ins.character.Anim_Set_tps(tps_rate);
			anim.ins.fish.Anim_Touch();
			sound.ins.Play_Sfx("sfx_pop_neg");
			yield return new WaitForSeconds(1f);

			tps--;
			anim.ins.character.Anim_Set_tps(tps_rate);
			if((int)tps < 0) { tps = 0; }
			yield break;
		}
	}
	IEnumerator IE_Sleep() {
		charge_now = 0;
		anim.ins.character.Anim_Play(anim_character.state.sleep);
		anim.ins.pet.ResetAndSleep();

		yield return null;
	}
	IEnumerator IE_SleepToIdle() {
		charge_now = 0;
		anim.ins.character.Anim_Play(anim_character.state.sleep_to_idle);
		anim.ins.pet.sleeping = false;
		anim.ins.pet.fighting = false;
		yield return null;

		// The length is read one frame after Anim_Play. Every animation-timed state here follows
		// the same pattern.
		time_left = (ObscuredFloat)anim.ins.character.Anim_Length;
		while(time_left > 0) {
			yield return null;
			time_left -= Time.deltaTime;
		}

		// The start tutorial is shown only for a player with no successful catch yet who is still
		// at the starting position.
		if(player.ins.record.Get_Dic("record_fish_success").isZero && player.ins.ship.isStartPos) {
			ui.ins.popup.Add_tutorial("tutorial_start");
		}
		player.ins.quest.Add_Quest_List(data.ins.quest.Get_Uncleared_Quest_List());
		Set_State(state.idle);

	}
	/// <summary>
	/// Checked each frame by charge, wait and found, and cleared when idle begins. Force_Idle sets
	/// it only outside idle, and Force_Shot clears it.
	/// </summary>
	bool forceIdle;
	public void Force_Idle () {
		if(state_now != state.idle) {
			forceIdle = true;
		}
	}
	public void Force_Idle_cancel () {
		forceIdle = false;
	}
	/// <summary>
	/// This state stays here until PointerDown starts a charge or a forced shot arrives. A forced
	/// shot fires at full charge_max, and only at mastery_chargepin level 2 or higher. The flag is
	/// cleared on every pass either way.
	/// </summary>
	IEnumerator IE_Idle() {
		forceIdle = false;
		charge_now = 0;
		anim.ins.character.Anim_Play(anim_character.state.idle);
		anim.ins.fish.Anim_Play(anim_fish.state.idle);
		anim.ins.pet.sleeping = false;
		anim.ins.pet.fighting = false;

		while(true) {
			if(forceShot) {
				if((int)player.ins.mastery.dic["mastery_chargepin"] >= 2) {
					charge_now = charge_max;
					Set_State(state.shot);
				}
				forceShot = false;
			}

			yield return null;
		}
	}
	/// <summary>
	/// charge_now rises by deltaTime/2, so going from 0 to a cap of 1 takes 2 seconds, and a cap of
	/// 0.6 takes 1.2 seconds. The loop never ends by itself: PointerUp moves it to shot, and
	/// forceIdle moves it to idle.
	/// </summary>
	IEnumerator IE_Charge() {
		if(addon.ins.setting.tip == 1) {
			ui.ins.alert.alert("alert_tip_fish_charge", 4f, false);
		}
		
		anim.ins.character.Anim_Play(anim_character.state.charge);
		anim.ins.pet.sleeping = false;
		anim.ins.pet.fighting = false;

		charge_now = 0;
		sound.ins.Play_Channel("fishing", "sfx_fish_charge", false, sound.group_type.sfx);

		while(true) {
			anim.ins.character.Anim_Set_charge(charge_now);
			charge_now += Time.deltaTime / 2f;
			charge_now = Mathf.Clamp (charge_now, 0, charge_max);
			if(charge_now >= charge_max) {
				// Once the charge is full, the charge sound is stopped on every remaining frame.
				sound.ins.Stop_Channel("fishing");
			}

			if(forceIdle) {
				Set_State(state.idle);
			}

			yield return null;
		}
	}
	bool forceShot;
	/// <summary>
	/// The request is accepted only at mastery_chargepin level 2 or higher, during idle or
	/// waitToIdle. IE_Idle does not clear forceShot when it starts, so a request made during
	/// waitToIdle fires as soon as idle begins.
	/// </summary>
	public void Force_Shot () {
		if((int)player.ins.mastery.dic["mastery_chargepin"] >= 2) {
			forceIdle = false;
			if(state_now == state.waitToIdle || state_now == state.idle) {
				forceShot = true;
			}
		}
	}
	IEnumerator IE_Shot() {
		// Stops the charge sound in case the button was released before the charge was full.
		sound.ins.Stop_Channel("fishing");
		anim.ins.character.Anim_Play(anim_character.state.shot);
		anim.ins.fish.Anim_Play(anim_fish.state.idle);
		anim.ins.pet.sleeping = false;
		anim.ins.pet.fighting = false;
		yield return null;

		time_left = (ObscuredFloat)anim.ins.character.Anim_Length;
		while(time_left > 0) {
			yield return null;
			time_left -= Time.deltaTime;
		}

		Set_State(state.wait);
	}
	IEnumerator IE_Wait() {
		// The wait is a random time between the two settings, divided by the fish skill
		// multiplier. For example, a roll of 4.5 with a multiplier of 1.5 gives a 3-second wait.
		time_left = (ObscuredFloat)Random.Range( (float)data.ins.setting.time_wait_min, (float)data.ins.setting.time_wait_max);
		time_left = (ObscuredFloat)(time_left / player.ins.skill.Get_mult_now(data.ins.skill.fish));
		while(true) {
			if(time_left <= 0) { break;	}
			yield return null;
			time_left = (ObscuredFloat)(time_left - Time.deltaTime);
			if(forceIdle) {
				Set_State(state.waitToIdle);
				yield break;
			}
		}

		Set_State(state.found);
	}
	IEnumerator IE_WaitToIdle() {
		if(addon.ins.setting.tip == 1) {
			ui.ins.alert.alert("alert_tip_fish_waitToIdle", 4f, false);
		}
		
		anim.ins.character.Anim_Play(anim_character.state.wait_to_idle);
		yield return null;

		time_left = (ObscuredFloat)anim.ins.character.Anim_Length;
		while(time_left > 0) {
			yield return null;
			time_left -= Time.deltaTime;
		}

		Set_State(state.idle);
	}
	IEnumerator IE_Found() {
		if(addon.ins.setting.tip == 1) {
			ui.ins.alert.alert("alert_tip_fish_found_vibrate", 7f, false);
		}

		// charge_now still holds the value from the last charge, because shot and wait do not
		// reset it. Recasts that go straight from done to shot reuse it too.
		fish.Set_Fish(charge_now);
		player.ins.dimension.onEnterFakeDimension();

		// The vibration and bell play only when the catch cannot be auto-resolved, that is when
		// mastery_auto is below 2 or the fish cannot be auto-caught.
		if((int)player.ins.mastery.dic["mastery_auto"] < 2 || !fish.canAuto) {
			addon.ins.setting.Vibrate_Play();
			sound.ins.Play_Sfx("sfx_fx_bell");
		}

		anim.ins.character.Anim_Play(anim_character.state.found);

		time_left = (ObscuredFloat)((float)(data.ins.setting.time_found) / player.ins.skill.Get_mult_now(data.ins.skill.fish));
		// The found window is time_found divided by the skill multiplier. When auto is unavailable
		// and boost is off, it is raised to at least 2 seconds. For example, 3 / 2 = 1.5 becomes
		// 2.
		if(time_left <= 2 && ((int)player.ins.mastery.dic["mastery_auto"] < 2 || !fish.canAuto) && !player.ins.skill.dic[data.ins.skill.fish].boost_enabled) {
			time_left = 2f;
		}
		while(time_left > 0) {
			yield return null;
			
			// Leaving the required place ends the window early. The flow still continues to
			// initiate below.
			if(fish.fish.need_place != null && !player.ins.ship.isPlace(fish.fish.need_place)) {
				ui.ins.alert.alert("alert_fish_needPlace",true);
				break;
			}
			
			time_left -= Time.deltaTime;
			if(forceIdle) {
				Set_State(state.waitToIdle);
				yield break;
			}
		}

		// Letting the window run out counts as auto, unless the fish cannot be auto-caught and
		// character autofight is on. A tap during found sets auto to false through PointerDown
		// instead.
		if(!fish.canAuto && character.autofight) {
			auto = false;
			Set_State(state.initiate);
		} else {
			auto = true;
			Set_State(state.initiate);
		}
	}
	IEnumerator IE_Initiate() {
		// For hidden, legend and infinite fish, only a non-auto start succeeds. Hidden fish go
		// straight to done, while legend and infinite fish enter the fight on success.
		if(fish.fish.type == data_fish.Type.hidden) {			
			success = !auto;
			if(success) {
				anim.ins.character.Anim_Play(anim_character.state.initiate_success);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_success);
			} else {
				anim.ins.character.Anim_Play(anim_character.state.initiate_fail);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_fail);
			}
			yield return null;

			// On success it waits for the fish clip, and on failure for the character clip.
			time_left = (ObscuredFloat)(success ? anim.ins.fish.Anim_Length : anim.ins.character.Anim_Length);
			while(time_left > 0) {
				yield return null;
				time_left -= Time.deltaTime;
			}

			Set_State(state.done);

		} else if(fish.fish.type == data_fish.Type.legend) {			
			success = !auto;
			if(success) {
				anim.ins.character.Anim_Play(anim_character.state.initiate_success);
				anim.ins.fish.Anim_Play(anim_fish.state.initiate_fight);
			} else {
				anim.ins.character.Anim_Play(anim_character.state.initiate_fail);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_fail);
			}
			yield return null;

			time_left = (ObscuredFloat)(success ? anim.ins.fish.Anim_Length : anim.ins.character.Anim_Length);
			while(time_left > 0) {
				yield return null;
				time_left -= Time.deltaTime;
			}

			if(success) {
				cam.ins.game.Set_State(cam_game.State.fight_legend);
				Set_State(state.fight);
			} else {
				Set_State(state.done);
			}
		} else if(fish.fish.type == data_fish.Type.infinite) {
			success = !auto;
			if(success) {
				anim.ins.character.Anim_Play(anim_character.state.initiate_success);
				anim.ins.fish.Anim_Play(anim_fish.state.initiate_fight);
			} else {
				anim.ins.character.Anim_Play(anim_character.state.initiate_fail);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_fail);
			}
			yield return null;

			time_left = (ObscuredFloat)(success ? anim.ins.fish.Anim_Length : anim.ins.character.Anim_Length);
			while(time_left > 0) {
				yield return null;
				time_left -= Time.deltaTime;
			}

			if(success) {
				cam.ins.game.Set_State(cam_game.State.fight_legend);
				Set_State(state.fight);
			} else {
				Set_State(state.done);
			}
		} else if(auto) {
			if(fish.fish.type == data_fish.Type.hidden) {	// hidden fish is always auto change to success
				success = true;
			} else {
				// An auto catch of an ordinary fish never fights. Its outcome comes from
				// Auto_Success, which is given the fish and its level.
				success = player.ins.fish.Auto_Success(fish.fish, fish.lv);
			}
			if(success) {
				anim.ins.character.Anim_Play(anim_character.state.initiate_success);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_success);
			} else {
				anim.ins.character.Anim_Play(anim_character.state.initiate_fail);
				anim.ins.fish.Anim_Play(anim_fish.state.auto_fail);
			}
			yield return null;

			time_left = (ObscuredFloat)anim.ins.character.Anim_Length;
			while(time_left > 0) {
				yield return null;
				time_left -= Time.deltaTime;
			}

			Set_State(state.done);
		} else {
			// A manual start on an ordinary fish always leads to a fight. Boss fish also switch
			// the camera to the boss view.
			anim.ins.character.Anim_Play(anim_character.state.initiate_success);
			anim.ins.fish.Anim_Play(anim_fish.state.initiate_fight);
			if(fish.fish.type == data_fish.Type.boss) {
				cam.ins.game.Set_State(cam_game.State.fight_boss);
			}
			yield return null;

			time_left = (ObscuredFloat)anim.ins.character.Anim_Length;
			while(time_left > 0) {
				yield return null;
				time_left -= Time.deltaTime;
			}

			Set_State(state.fight);
		}
	}
	/// <summary>
	/// Calls made outside the fight state are ignored. For normal fish, damage is cut to the life
	/// that remains, so the reported number never exceeds it. For example, with 30 life left, a hit
	/// of 50 reports 30 and leaves 0.
	/// </summary>
	public void Fight_Attack(double damage, bool isCrit) {
		if(state_now != state.fight) {
			return;
		}

		if(isCrit) {
			damage = damage * player.ins.status.crit_mult;
		}

		if(fish.fish.type == data_fish.Type.legend || fish.fish.type == data_fish.Type.infinite) {
			life_left += damage;
		} else {
			if(life_left <= damage) {
				damage = life_left;
				life_left = 0;
			} else {
				life_left -= damage;	
			}
		}
		ui.FishDmg(damage, isCrit);
	}
	/// <summary>
	/// Counts as a failure and skips the rest of the fight. It does nothing outside the fight
	/// state.
	/// </summary>
	public void Fight_Giveup() {
		if(state_now != state.fight) {
			return;
		}

		success = false;
		Set_State(state.fightDone);
	}
	IEnumerator IE_Fight() {
		if(addon.ins.setting.tip == 1) {
			ui.ins.alert.alert("alert_tip_fish_fight", 7f, false);
		}

		anim.ins.character.Anim_Play(anim_character.state.fight);
		anim.ins.fish.Anim_Play(anim_fish.state.fight);
		anim.ins.pet.sleeping = false;
		anim.ins.pet.fighting = true;

		var len = turret.Length;
		for(int i = 0; i < len; i++) {
			turret[i].Init_Fight();
		}

		// The fight length and the fish's life come from the fish set in found.
		time_left = (ObscuredFloat)fish.time;
		life_left = fish.life;

		sound.ins.Play_Channel("fish_fight", "ambient_fish_fight", true, sound.group_type.ambient);
		
		// With no bgm of its own, the fish plays a track whose name is built from its type.
		if( fish.fish.bgm == null) {
			sound.ins.Play_Channel("fish_fight_2", "bgm_fish_fight_"+fish.fish.type, true, sound.group_type.bgm);
		} else {
			sound.ins.Play_Channel("fish_fight_2", fish.fish.bgm, true, sound.group_type.bgm);
		}
		
		anim.ins.fish.Play_Particle_Water(true);

		if(fish.fish.type == data_fish.Type.legend) {
			fish_legend.Play();

			while(time_left > 0) {
				yield return null;
				if(fish.fish.need_place != null && !player.ins.ship.isPlace(fish.fish.need_place)) {
					ui.ins.alert.alert("alert_fish_needPlace",true);
					break;
				}
				time_left -= Time.deltaTime;
				if(time_left < 0) {
					time_left = 0;
				}
			}

			// Legend fights always end as a success, whether the timer ran out or the player left
			// the required place.
			success = true;

		} else if(fish.fish.type == data_fish.Type.infinite) {
			fish_infinite.Play();

			while(time_left > 0) {
				yield return null;
				if(fish.fish.need_place != null && !player.ins.ship.isPlace(fish.fish.need_place)) {
					ui.ins.alert.alert("alert_fish_needPlace",true);
					break;
				}
				time_left -= Time.deltaTime;
				if(time_left < 0) {
					time_left = 0;
				}
			}

			success = true;

		} else {
			while(time_left > 0 && life_left > 0) {
				yield return null;
				if(fish.fish.need_place != null && !player.ins.ship.isPlace(fish.fish.need_place)) {
					ui.ins.alert.alert("alert_fish_needPlace",true);
					break;
				}
				time_left -= Time.deltaTime;
				if(time_left < 0) {
					time_left = 0;
				}
			}

			// A normal fight succeeds only if life reached zero. Running out of time or leaving
			// the place with life remaining is a failure.
			success = life_left <= 0;
		}

		Set_State(state.fightDone);
	}
	IEnumerator IE_FightDone () {
		cam.ins.game.Set_State(cam_game.State.idle);
		sound.ins.Stop_Channel("fish_fight");
		sound.ins.Stop_Channel("fish_fight_2");
		anim.ins.fish.Play_Particle_Water(false);

		if(success) {
			anim.ins.character.Anim_Play(anim_character.state.fight_success);
			anim.ins.fish.Anim_Play(anim_fish.state.fight_success);
		} else {
			anim.ins.character.Anim_Play(anim_character.state.fight_fail);
			anim.ins.fish.Anim_Play(anim_fish.state.fight_fail);
		}
		yield return null;

		// Waits for whichever of the two result clips is longer.
		time_left = (ObscuredFloat)Mathf.Max(anim.ins.character.Anim_Length, anim.ins.fish.Anim_Length);
		while(time_left > 0) {
			yield return null;
			time_left -= Time.deltaTime;
		}

		Set_State(state.done);
	}
	IEnumerator IE_Done() {
		// Hands the result to the fish object before the scene is cleared.
		fish.Finish_Fish(success);
		anim.ins.fish.UnSet_Fish();
		player.ins.dimension.onExitFakeDimension();
		if(success) {
			sound.ins.Play_Sfx("sfx_fx_success");
			anim.ins.character.Anim_Play(anim_character.state.done_success);
			// pet.fighting is set only in IE_Fight, so the pet reacts to the result only after a
			// real fight.
			if(anim.ins.pet.fighting) {
				anim.ins.pet.fighting_success();
			}
		} else {
			sound.ins.Play_Sfx("sfx_fx_fail");
			anim.ins.character.Anim_Play(anim_character.state.done_fail);
			if(anim.ins.pet.fighting) {
				anim.ins.pet.fighting_fail();
			}
		}

		time_left = (ObscuredFloat)((float)data.ins.setting.time_done / player.ins.skill.Get_mult_now(data.ins.skill.fish));
		while(time_left > 0) {
			yield return null;
			time_left -= Time.deltaTime;
		}

		// Unless the ship is unfishable, the next cast starts at shot and skips charging.
		if(player.ins.ship.isUnFishable) {
			Set_State(state.idle);
		} else {
			Set_State(state.shot);
		}
	}
	// State Machin

	public void PointerDown() {
		// Input is ignored until player data has loaded.
		if(!player.isLoaded) { return; }
		
		switch(state_now) {
			case state.idle: {
				data_place_element select = player.ins.ship.place_now;
				if(select != null) {
					// Harbor, special, monument and farm places block casting and show an alert
					// only while tips are on. Other place types, or having no place at all, start
					// a charge.
					switch(select.type) {
					case data_place.Type.harbor :
						if (addon.ins.setting.tip > 0) {
							ui.ins.alert.alert("alert_is_harbor", true);
						}
						break;
					case data_place.Type.special :
						if (addon.ins.setting.tip > 0) {
							ui.ins.alert.alert("alert_is_special", true);
						}
						break;
					case data_place.Type.monument :
						if (addon.ins.setting.tip > 0) {
							ui.ins.alert.alert("alert_is_monument", true);
						}
						break;
					case data_place.Type.farm :
						if (addon.ins.setting.tip > 0) {
							ui.ins.alert.alert("alert_is_farm", true);
						}
						break;
					default : 
				
						Set_State(state.charge);
				
						break;
					}
				} else {

					Set_State(state.charge);

				}

				break;
			}
			case state.sleep: {
				Set_State(state.sleepToIdle);

				break;
			}
			case state.found: {
				auto = false;
				Set_State(state.initiate);

				break;
			}
			case state.fight: {
				// Each tap deals a fifth of dps_total, and at most 7 taps count per second. For
				// example, a dps_total of 100 gives 20 per tap and up to 140 per second before
				// crits.
				if(tps < 7) {
					bool isCrit = false;

					// With a crit_rate of 0.4, crit_now goes 0.4, 0.8, 1.2 over the first three
					// taps. The fourth tap then crits and drops it to 0.2 before adding 0.4 again.
					if((float)crit_now > 1) {
						isCrit = true;
						crit_now -= 1;
					}

					crit_now += player.ins.status.crit_rate;

					Fight_Attack(player.ins.character.dps_total / 5d, isCrit);

					StartCoroutine(IE_Add_tps());

				}

				break;
			}
		}
	}
	public void PointerUp() {
		if(!player.isLoaded) { return; }

		switch(state_now) {
			case state.charge: {

				// Releasing the button during a charge fires the shot with the charge reached so
				// far.
				Set_State(state.shot);

				break;
			}
		}
	}
	/// <summary>
	/// Closes open UI and picks the camera: the idle view when started is true, or the start view
	/// when it is false. It also stops the water particles if the fish animator exists, stores the
	/// flag, and requests an interval ad.
	/// </summary>
	public void Start_Game (bool started) {
		ui.ins.warning.Close();
		ui.ins.window.CloseAll();
		ui.ins.tab_bottom.Close_All();
		cam.ins.Set_Mod(cam.mode.main);
		ui.ins.myAnim.SetBool("started", started);
		if(started) {
			cam.ins.game.Set_State(cam_game.State.idle);
		} else {
			cam.ins.game.Set_State(cam_game.State.start);
		}
		if(anim.ins != null && anim.ins.fish != null) {
			anim.ins.fish.Play_Particle_Water(false);
		}
		this.started = started;
		UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Interval, "intervalmainmenu");
	}
	// Function
}
