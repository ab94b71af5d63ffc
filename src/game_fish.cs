/*
 * Picks a fishing encounter and settles its result. Set_Fish chooses the fish from one of two
 * sources: a hidden fish in sonar reach, or a normal, rare, boss or legend fish decided by the
 * current place and random rolls. It also sets the fish's level, time and life. Finish_Fish pays
 * rewards, spends place charge, adds quests and records, updates game_helper's streak counters and
 * then clears the state through Reset_Fish. During a fight, game_fish_infinite and
 * game_fish_legend run coroutines that step level counters up against game.ins.life_left, and
 * Finish_Fish reads their lv_now and amber_num. Set_Fish must run before Finish_Fish, which does
 * nothing while fish is null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;

/// <summary>
/// Holds the current encounter in properties that only Set_Fish and Reset_Fish write, so other code
/// reads them without changing them.
/// </summary>
public class game_fish : MonoBehaviour {
	/// <summary>
	/// Length in seconds of the bonus window that a legend catch opens, since Update subtracts
	/// Time.deltaTime from the timer.
	/// </summary>
	public const float TIME_LEGEND_BONUS_MAX = 60f;

	/// <summary>
	/// Remaining bonus time. Update stops subtracting once it is at or below zero, so it can end
	/// slightly negative, for example 0.01 - 0.016 = -0.006.
	/// </summary>
	public ObscuredFloat time_legend_bonus;

	void Awake(){
		// Resets the encounter whenever the global Initiate event fires.
		Refresher.Initiate.AddListener (Refresh_Init);
	}
	void Refresh_Init(){
		Reset_Fish ();
	}
	/// <summary>
	/// Gets up rank .
	/// </summary>
	/// <value>If add rank.</value>
	public ObscuredBool rank_add{ get; private set; }
	/// <summary>
	/// Gets the lv.
	/// </summary>
	/// <value>The lv.</value>
	public ObscuredInt lv{ get; private set; }
	/// <summary>
	/// Gets the fish.
	/// </summary>
	public data_fish_element fish{ get; private set; }
	/// <summary>
	/// Gets the time.
	/// </summary>
	public ObscuredFloat time{ get; private set; }
	/// <summary>
	/// Gets the life.
	/// </summary>
	public ObscuredDouble life{ get; private set; }
	/// <summary>
	/// Gets the now place.
	/// </summary>
	public data_place_element now_place{ get; private set; }
	/// <summary>
	/// Gets the now hidden.
	/// </summary>
	public data_hidden_element now_hidden{ get; private set; }
	/// <summary>
	/// Gets the auto avaliable.
	/// </summary>
	public ObscuredBool canAuto{ get; private set; }

	void Update(){
		// The timer only counts down and is refilled only by a successful legend catch in
		// Finish_Fish.
		if ((float)time_legend_bonus > 0f) {
			time_legend_bonus -= Time.deltaTime;
		}
	}
	/// <summary>
	/// Set the fish.
	/// </summary>
	public void Set_Fish(float charge){
		// Clearing fish first lets the null check below decide whether the place-based selection
		// runs. The sonar path leaves fish null when no hidden element is in reach.
		fish = null;
		if (game.ins.sonar.isActive) {
			List<data_hidden_element> hiddens = player.ins.hidden.Get_elements_inReach();
			if (hiddens.Count > 0) {
				// Takes the first reachable hidden element. Its fish gets the player's best record
				// as its level, zero time and life, and no auto.
				now_hidden = hiddens.First ();
				fish = now_hidden.fish;

				rank_add = false;
				lv = player.ins.fish.bestRecord;
				time = 0f;
				life = 0;

				// No place is tied to a hidden catch, so Finish_Fish spends no place charge for
				// it.
				now_place = null;

				canAuto = false;
			}
		}
		if (fish == null) {
			// The ship's current place. When it is null, the fish stays a normal one.
			now_place = player.ins.ship.place_now;

			data_fish.Type fish_type = data_fish.Type.nor;
			rank_add = false;

			if (now_place == null) {
				fish_type = data_fish.Type.nor;
				rank_add = false;
			} else if(now_place.type == data_place.Type.field){
				data_place_element_field now_place_element = now_place as data_place_element_field;

				// At a field of the character's own rank, Range(0,100) yields 0–99, so values
				// below 80 give an 80% chance of a boss that also raises rank.
				if (now_place.rank == player.ins.character.rank) {
					if (UnityEngine.Random.Range (0, 100) < 80) {
						fish_type = data_fish.Type.boss;
						rank_add = true;
					}
				} else if (player.ins.place.Get_dic (now_place).charge_isReady) {
					bool isClear = false;
					if (player.ins.quest.Has_Task (now_place_element.fish_boss.name, out isClear) && !isClear) {
						fish_type = data_fish.Type.boss;
					} else if (player.ins.quest.Has_Task (now_place_element.fish_rare.name, out isClear) && !isClear) {
						fish_type = data_fish.Type.rare;
					} else if (now_place_element.boss_once) {
						fish_type = data_fish.Type.rare;
					} else {
						// The body skin bonus widens both chances. With multSum 0.5, body_charge
						// is 1.5, so num ≤ 45 (45%) hits, and the place rand must reach 85 for a
						// boss instead of a rare. With multSum 0 these are 30% and 90.
						float body_charge = 1f + player.ins.skin.Get_Stat (data_skin.Type.body).multSum;

						float num = UnityEngine.Random.Range (0f, 100f);
						MyDebug.Log (string.Format ("num:{0} / place:{1}", num, player.ins.place.Get_dic (now_place).rand));
						if (num <= 30f*body_charge) {
							if (player.ins.place.Get_dic (now_place).rand >= (100f-10f*body_charge)) {
								fish_type = data_fish.Type.boss;
							} else {
								fish_type = data_fish.Type.rare;
							}
						}
					}
				} else if (now_place_element.multiple_boss && now_place_element.another_avaliable_boss != null) {
					fish_type = now_place_element.another_avaliable_boss.type;
				}
			} else if (now_place.type == data_place.Type.legend && player.ins.place.place_legend == now_place) {
				fish_type = data_fish.Type.legend;
			}

			// The upper level is lerped by charge between the rank's min and max levels.
			// Mathf.Lerp clamps charge to 0–1. For example, min 10, max 20 and charge 0.3 give 13.
			int lv_max = Mathf.RoundToInt (Mathf.Lerp (data.ins.setting.Get_lvMin ((int)player.ins.character.rank), data.ins.setting.Get_lvMax ((int)player.ins.character.rank), charge));
			int lv_min = data.ins.setting.Get_lvMin ((int)player.ins.character.rank);

			switch (fish_type) {
			case data_fish.Type.nor:
				// Draws from normal fish unlocked by rank and in the right dimension. Integer
				// Range excludes its upper bound, so the pool needs at least one fish for the
				// index to be valid.
				List<data_fish_element> normal_list = data.ins.fish.list.Where (normals => normals.rank_min <= player.ins.character.rank && normals.type == data_fish.Type.nor && normals.resides_in_right_dimension).ToList();
                fish = normal_list [UnityEngine.Random.Range (0, normal_list.Count)];
				break;
			case data_fish.Type.rare:
				data_place_element_field place_field_rare = now_place as data_place_element_field;
				fish = place_field_rare.fish_rare;
				// Rare fish are never below the max level of the place's rank.
				lv_min = Mathf.Max (data.ins.setting.Get_lvMax ((int)place_field_rare.rank), lv_min);
				break;
			case data_fish.Type.boss:
				data_place_element_field place_field_boss = now_place as data_place_element_field;
				if (place_field_boss.multiple_boss && place_field_boss.another_avaliable_boss != null) {
					fish = place_field_boss.another_avaliable_boss;
				} else {
					fish = place_field_boss.fish_boss;
				}
				// Bosses get the same floor, taken from the place's rank.
				lv_min = Mathf.Max (data.ins.setting.Get_lvMax ((int)now_place.rank), lv_min);
				break;
			case data_fish.Type.legend:
				if (player.ins.place.place_legend_upgrade) {
					fish = data.ins.fish.dic ["fish_legend_essence"];
				} else {
					fish = data.ins.fish.dic ["fish_legend_mermaid"];
				}
				break;
			// Reached only through another_avaliable_boss.type above. It picks that boss just as
			// the boss case does, but without a level floor.
			case data_fish.Type.infinite:
				data_place_element_field place_field_infinite = now_place as data_place_element_field;
				if (place_field_infinite.multiple_boss && place_field_infinite.another_avaliable_boss != null) {
					fish = place_field_infinite.another_avaliable_boss;
				} else {
					fish = place_field_infinite.fish_boss;
				}
				break;
			}

			// The fish's time scales the life computed below and the coroutines' thresholds.
			time = fish.time;

			if (fish_type == data_fish.Type.legend || fish_type == data_fish.Type.infinite) {
				// Legend and infinite fights get level 1 and no life here. Their progress is
				// measured by game_fish_legend and game_fish_infinite.
				lv = 1;
				life = 0;
				canAuto = false;
			} else {
				// A raised floor can pass the charge-based max, for example a low charge against a
				// boss. Clamping keeps the range non-negative.
				if (lv_max < lv_min) {
					lv_max = lv_min;
				}
                // Uses u in [0,1] and p = 1 + rod multSum to compute lv = min +
                // (max-min)*(1-(1-u)^p), so a larger p skews toward max. With min 10, max 20 and u
                // 0.5, p = 1 gives 15 and p = 2 gives 17.5, which rounds to 18.
                lv = Mathf.RoundToInt (lv_min + (lv_max - lv_min) * (1 - Mathf.Pow (1 - UnityEngine.Random.Range(0f, 1f), 1f + player.ins.skin.Get_Stat (data_skin.Type.rod).multSum)));

				if (lv < 1) {
					lv = 1;
				}
				// Base life for the level, times the dimension multiplier, times the fish's time.
				// A result at or below zero is raised to 1.
				life = data.ins.setting.Get_fish_life_base (lv) * player.ins.dimension.get_fish_hp_mult (lv) * time;
				if (life <= 0) {
					life = 1;
				}

				// Auto success is judged from the fish and level before the type discount below.
				canAuto = player.ins.fish.Auto_Success (fish, lv);

				if (fish.type == data_fish.Type.nor) {
					// Normal fish lose 8% of life and rare fish 4%, so 1000 becomes 920 or 960.
					// Bosses keep full life.
					life *= 0.92f;
				} else if (fish.type == data_fish.Type.rare) {
					life *= 0.96f;
				}
			}
		}

		// Every path ends by handing the chosen fish to the animation layer.
		anim.ins.fish.Set_Fish (fish);
	}

	/// <summary>
	/// Finish the specified success.
	/// </summary>
	/// <param name="success">If set to <c>true</c> success.</param>
	public void Finish_Fish(bool success){
		// With no fish chosen there are no rewards, no reset and no UI refresh.
		if (fish == null) {
			return;
		}
		if (fish.type == data_fish.Type.hidden) {
			if (success) {
				// On success the hidden element is consumed.
				player.ins.hidden.Use_element (now_hidden);

				// Read before Add_rampage, so this catch's exp and gold use the multiplier from
				// before that call.
				float rampage_mult = player.ins.status.rampage_mult_now;

				game.ins.character.Add_rampage ();

				//속성 경험치, 금화
				player.ins.character.Add_Exp (data.ins.setting.Get_exp (lv, player.ins.character.lv) * player.ins.status.exp_mult * rampage_mult);
				player.ins.pet.Add_Exp (data.ins.setting.Get_exp (lv, player.ins.pet.lv) * player.ins.status.exp_mult * rampage_mult);

				double gold_num = data.ins.setting.Get_gold (lv) * player.ins.status.gold_mult * rampage_mult;
				player.ins.currency.gold.Add (gold_num, anim.ins.fish.prefab.pos_rod.position);

				// Adds essence only while it is below its max.
				if (player.ins.currency.essence.num < player.ins.currency.essence.element.max) {
					player.ins.currency.essence.Add (1f * player.ins.status.trace_mult, anim.ins.fish.prefab.pos_rod.position);
				}

				// Trace is gained only from the base rank that amber needs, and only while trace
				// is below its max. Any trace adds the legend sub-quest. Reaching the max vibrates
				// and rings a bell.
				if (player.ins.character.base_rank >= data.ins.setting.amber_need_rank && player.ins.currency.trace.num < player.ins.currency.trace.element.max) {
					player.ins.currency.trace.Add (1f * player.ins.status.trace_mult, anim.ins.fish.prefab.pos_rod.position);

					if (player.ins.currency.trace.num > 0) {
						player.ins.quest.Add_Quest (data.ins.quest.Get_Quest_Element ("quest_sub_legend_000"));
					}

					if (player.ins.currency.trace.num >= player.ins.currency.trace.element.max) {
						addon.ins.setting.Vibrate_Play ();
						sound.ins.Play_Sfx ("sfx_fx_bell");
					}
				}

				//발렌타인, 할로윈 등 
				if (addon.ins.www.events_skin != null) {
					data_currency_element currency_event = addon.ins.www.events_skin.currency;
					if (currency_event != null) {
                        // Integer Range(1,3) grants 1 or 2 of the event currency.
                        player.ins.currency.Get_dic (currency_event.name).Add (UnityEngine.Random.Range (1, 3), anim.ins.fish.prefab.pos_rod.position);
					}
				}

				// Web event quests are given only above the ward rank.
				if (player.ins.character.rank > data_rank.Type.ward) {
					data_quest_element quest_web_event = addon.ins.www.events_quest;
					if (quest_web_event != null) {
						player.ins.quest.Add_Quest (quest_web_event);
					}
				}

				player.ins.record.Add_num ("record_fish_hidden_success");

				if (fish.reward_item != null) {
					player.ins.inven.Add (fish.reward_item, anim.ins.fish.prefab.pos_rod.position);
				}

				player.ins.quest.Add_Quest (data.ins.quest.Get_Quest_Element ("quest_sub_farm_000"));
			} else {
				ui.ins.alert.alert ("alert_hidden_noauto");
			}

			// Runs after a hidden catch whether it succeeded or not.
			UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalboss");
		} else if (fish.type == data_fish.Type.legend) {
			if (success) {
				// A legend catch spends all trace held.
				player.ins.currency.trace.Use (player.ins.currency.trace.num);

				game.ins.character.Add_rampage ();

				// Exp and gold are multiplied by 10 and leveled by the legend coroutine's lv_now,
				// since this fish's own lv is 1.
				float legend_mult = 10;
				// After this, Set_Fish picks the essence legend and game_fish_legend triples
				// amber.
				player.ins.place.place_legend_upgrade = true;

				//속성 경험치, 금화
				player.ins.character.Add_Exp (data.ins.setting.Get_exp (game.ins.fish_legend.lv_now, player.ins.character.lv) * player.ins.status.exp_mult * legend_mult);
				player.ins.pet.Add_Exp (data.ins.setting.Get_exp (game.ins.fish_legend.lv_now, player.ins.pet.lv) * player.ins.status.exp_mult * legend_mult);

				double gold_num = data.ins.setting.Get_gold (game.ins.fish_legend.lv_now) * player.ins.status.gold_mult * legend_mult;
				player.ins.currency.gold.Add (gold_num, anim.ins.fish.prefab.pos_rod.position);

				// The amber amount is the coroutine's latest value, shared by the alert, the
				// currency and the popup.
				double amber_temp = game.ins.fish_legend.amber_num;

				ui.ins.alert.alert ("alert_currency_get", true, data.ins.currecny.amber.toStringFormat (amber_temp));

				player.ins.currency.amber.Add (amber_temp, anim.ins.fish.prefab.pos_rod.position);

				//발렌타인, 할로윈 등 
				if (addon.ins.www.events_skin != null) {
					data_currency_element currency_event = addon.ins.www.events_skin.currency;
					if (currency_event != null) {
                        player.ins.currency.Get_dic (currency_event.name).Add (UnityEngine.Random.Range (1, 3), anim.ins.fish.prefab.pos_rod.position);
					}
				}

				if (player.ins.character.rank > data_rank.Type.ward) {
					data_quest_element quest_web_event = addon.ins.www.events_quest;
					if (quest_web_event != null) {
						player.ins.quest.Add_Quest (quest_web_event);
					}
				}

				player.ins.record.Add_num ("record_fish_legend_success");

				// Starts the full legend bonus window that Update counts down.
				time_legend_bonus = TIME_LEGEND_BONUS_MAX;

				ui.ins.popup.Add_legend (amber_temp, anim.ins.fish.prefab.pos_rod.position);

				// Saves to the cloud only when autosave is on.
				if (addon.ins.setting.autosave) {
					addon.ins.ralvaren.Cloud_Save_Auto ();
				}
			} else {
				ui.ins.alert.alert ("alert_legend_noauto");
			}

			UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalboss");
		} else if (fish.type == data_fish.Type.infinite) {
			if (success) {
				// Unlike the hidden and legend branches, the infinite branch shows an ad only on
				// success.
				UnityEngine.UI.MyAdsManager.Instance.ShowAds (UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalboss");

				data_fish_infinite_element fish_infinite = fish as data_fish_infinite_element;

				game.ins.character.Add_rampage ();

				if (player.ins.character.rank > data_rank.Type.ward) {
					data_quest_element quest_web_event = addon.ins.www.events_quest;
					if (quest_web_event != null) {
						player.ins.quest.Add_Quest (quest_web_event);
					}
				}

				// The popup gets the best record before Add_fish stores this run's lv_now, so it
				// can compare old and new.
				ui.ins.popup.Add_infinite (player.ins.fish.get_fish_bestrecord(fish.name), game.ins.fish_infinite.lv_now);

				fish_infinite.check_reward ();

				player.ins.fish.Add_fish (fish_infinite, game.ins.fish_infinite.lv_now, false);
			} else {
				ui.ins.alert.alert ("alert_infinite_noauto");
			}
		} else {
			if (success) {
				if (fish.type == data_fish.Type.boss) {
					// A boss rolled at the player's own rank raises rank, grants dimension
					// currency outside the base dimension and calls Use_charge(true). Every boss
					// rerolls the place rand used in Set_Fish's boss-or-rare choice.
					if (rank_add) {
						player.ins.character.Add_Rank ();

						if (!player.ins.dimension.is_base_dimension ()) {
							player.ins.currency.dimension.Add (1f * player.ins.dimension.get_dimension_currency_mult (lv), anim.ins.fish.prefab.pos_rod.position);
						}

						player.ins.place.Get_dic (now_place).Use_charge (true);
						player.ins.place.Get_dic (now_place).Set_Rand_int (0, 100);
					} else {
						player.ins.place.Get_dic (now_place).Use_charge (false);
						player.ins.place.Get_dic (now_place).Set_Rand_int (0, 100);
					}

					UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalboss");
				} else if (fish.type == data_fish.Type.rare) {
					// Rare catches spend charge and reroll the rand the same way as a boss without
					// rank gain.
					player.ins.place.Get_dic (now_place).Use_charge (false);
					player.ins.place.Get_dic (now_place).Set_Rand_int (0, 100);

					UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalrare");
				} else if (fish.type == data_fish.Type.nor) {
					UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.Video_GetReward1, "intervalnormal");
				}

				//안내
				if (addon.ins.setting.tip == 1) {
					if (!game.ins.auto) {
						ui.ins.alert.alert ("alert_tip_fish_success", 7f, false);
					} else {
						ui.ins.alert.alert ("alert_tip_fish_success_auto", 4f, false);
					}
				}

					// Read before Add_rampage, which runs in manual play, or in auto play only
					// with mastery_auto at 3 or more.
					float rampage_mult = player.ins.status.rampage_mult_now;

					if (!game.ins.auto || (game.ins.auto && player.ins.mastery.dic["mastery_auto"] >= 3)) {
						game.ins.character.Add_rampage ();
					}

				//속성 경험치, 금화
					player.ins.character.Add_Exp (data.ins.setting.Get_exp (lv, player.ins.character.lv) * player.ins.status.exp_mult * rampage_mult);
					player.ins.pet.Add_Exp (data.ins.setting.Get_exp (lv, player.ins.pet.lv) * player.ins.status.exp_mult * rampage_mult);

					double gold_num = data.ins.setting.Get_gold (lv) * player.ins.status.gold_mult * rampage_mult;
					player.ins.currency.gold.Add (gold_num, anim.ins.fish.prefab.pos_rod.position);

				if (fish.reward_item != null) {
					player.ins.inven.Add (fish.reward_item, anim.ins.fish.prefab.pos_rod.position);
				}

				if (player.ins.character.base_rank >= data.ins.setting.amber_need_rank && player.ins.currency.trace.num < player.ins.currency.trace.element.max) {
					// Integer Range(0,3) gives 0, 1 or 2 trace, times trace_mult.
					player.ins.currency.trace.Add (UnityEngine.Random.Range (0, 3) * player.ins.status.trace_mult, anim.ins.fish.prefab.pos_rod.position);

					if (player.ins.currency.trace.num > 0) {
						player.ins.quest.Add_Quest (data.ins.quest.Get_Quest_Element ("quest_sub_legend_000"));
					}

					if (player.ins.currency.trace.num >= player.ins.currency.trace.element.max) {
						addon.ins.setting.Vibrate_Play ();
						sound.ins.Play_Sfx ("sfx_fx_bell");
					}
				}

				// Range(0,3)==0 gives essence one time in three while below its max.
				if (UnityEngine.Random.Range (0, 3) == 0 && player.ins.currency.essence.num < player.ins.currency.essence.element.max) {
					player.ins.currency.essence.Add (1f * player.ins.status.trace_mult, anim.ins.fish.prefab.pos_rod.position);
				}

				//발렌타인, 할로윈 등 
				if (addon.ins.www.events_skin != null) {
					data_currency_element currency_event = addon.ins.www.events_skin.currency;
					if (currency_event != null) {
                        player.ins.currency.Get_dic (currency_event.name).Add (UnityEngine.Random.Range (1, 3), anim.ins.fish.prefab.pos_rod.position);
					}
				}

				if (player.ins.character.rank > data_rank.Type.ward) {
					data_quest_element quest_web_event = addon.ins.www.events_quest;
					if (quest_web_event != null) {
						player.ins.quest.Add_Quest (quest_web_event);
					}
				}

				player.ins.fish.Add_fish (fish, lv, true);

				// The record is checked before it is incremented below, so this fires on the first
				// manual success made at the start position.
				if (player.ins.record.Get_Dic ("record_fish_success").isZero && player.ins.ship.isStartPos) {
					ui.ins.popup.Add_tutorial ("tutorial_move");

					addon.ins.social.Achievement_progress ("ACHIEVEMENT_ID_PLACEHOLDER", "IOS", 100);
				}

				// Called on every success. Adding the quest and trying the group initialization
				// are left to those methods.
				player.ins.quest.Add_Quest(data.ins.quest.Get_Quest_Element("quest_main_000"));
				player.ins.quest_group.tryInitialize ();

				// One chance in 20 (Range(0,20) < 1) to add an encounter quest.
				if (UnityEngine.Random.Range (0, 20) < 1) {
					player.ins.quest.Add_Encount_Quest ();
				}

				if (!game.ins.auto) {
					player.ins.record.Add_num ("record_fish_success");
				} else {
					player.ins.record.Add_num ("record_fish_success_auto");
				}

				// The key is built from the type name, for example record_fish_boss_success.
				player.ins.record.Add_num (string.Format("record_fish_{0}_success", fish.type.ToString()));

				if (!string.IsNullOrEmpty (fish.gpgs_acheivement)) {
					addon.ins.social.Achievement_progress (fish.gpgs_acheivement, fish.gc_acheivement, 100);
				}

				addon.ins.review.Show ();

				player.ins.cutscene.Show (fish.cutscene);
			} else {
				// Failures are recorded only in manual play.
				if (!game.ins.auto) {
					player.ins.record.Add_num ("record_fish_fail");
				}

				//안내
				if (addon.ins.setting.tip == 1) {
					if (!game.ins.auto) {
						if (fish.type == data_fish.Type.boss) {
							ui.ins.alert.alert ("alert_tip_fish_fail_boss", 7f, false);
						} else if (lv > player.ins.character.lv) {
							ui.ins.alert.alert ("alert_tip_fish_fail_lv", 7f, false);
						} else {
							ui.ins.alert.alert ("alert_tip_fish_fail_tap", 7f, false);
						}
					} else {
						// Because && binds before ||, this reads as normal with mastery below 1,
						// rare below 4 or boss below 5. Any of those gives the rare tip; otherwise
						// the level tip is shown.
						if (fish.type == data_fish.Type.nor && player.ins.mastery.dic["mastery_auto"] < 1 || fish.type == data_fish.Type.rare && player.ins.mastery.dic["mastery_auto"] < 4 || fish.type == data_fish.Type.boss && player.ins.mastery.dic["mastery_auto"] < 5) {
							ui.ins.alert.alert("alert_tip_fish_fail_auto_rare", 7f, false);
						} else {
							ui.ins.alert.alert("alert_tip_fish_fail_auto_lv", 7f, false);
						}
					}
				}
			}
		}

		// Each helper counter counts consecutive finishes matching its condition and drops to zero
		// on any other finish. They change only while tips are on.
		if (addon.ins.setting.tip == 1) {
			if (game.ins.charge_now < 0.08f && lv < player.ins.character.lv) {
				game.ins.helper.stat_charge_low++;
			} else {
				game.ins.helper.stat_charge_low = 0;
			}
			if (!success && game.ins.auto) {
				game.ins.helper.stat_autoFail++;
			} else {
				game.ins.helper.stat_autoFail = 0;
			}
			if (!success && !game.ins.auto) {
				game.ins.helper.stat_hard++;
			} else {
				game.ins.helper.stat_hard = 0;
			}
			if (!player.ins.ship.isUseful) {
				game.ins.helper.stat_needMove++;
			} else {
				game.ins.helper.stat_needMove = 0;
			}
		}

		// Counts every finished fish, successful or not.
		addon.ins.gc.fish_num++;

		// Clearing before the UI refresh makes listeners see no current fish.
		Reset_Fish ();

		Refresher.UI.Invoke();
	}
	/// <summary>
	/// Leaves now_hidden, canAuto and time_legend_bonus as they were.
	/// </summary>
	void Reset_Fish(){
		rank_add = false;
		lv = 0;
		fish = null;
		time = 0;
		life = 0;
		now_place = null;
	}
}

/// <summary>
/// Game fish life.
/// </summary>
public class game_fish_infinite : MonoBehaviour{
	public const double LV_MULT = 1.0007;

	/// <summary>
	/// The number of 10-level steps whose life threshold life_left has passed.
	/// </summary>
	public int rate_now;
	/// <summary>
	/// The threshold reached before the latest step, so the last step's range runs from this value
	/// to life_target_rate.
	/// </summary>
	public double life_target_rate_before;
	public double life_target_rate;

	public int lv_now;
	public double life_target_lv;

	IEnumerator cor;

	/// <summary>
	/// Stops any running coroutine first, so only one counts at a time and each Play starts from
	/// zero.
	/// </summary>
	public void Play(){
		if (cor != null) {
			StopCoroutine (cor);
			cor = null;
		}
		cor = IE_Play ();
		StartCoroutine (cor);
	}
	/// <summary>
	/// Each frame during a fight, the rate counter steps until base life at rate_now*10 times fish
	/// time reaches life_left, and the level counter steps the same way one level at a time. The
	/// counters only rise within a run.
	/// </summary>
	IEnumerator IE_Play(){
		rate_now = 0;
		life_target_rate = 1;

		lv_now = 0;
		life_target_lv = 1;

		while (game.ins.state_now == game.state.fight) {
			while (life_target_rate < game.ins.life_left) {
				rate_now++;
				life_target_rate_before = life_target_rate;
				life_target_rate = data.ins.setting.Get_fish_life_base(rate_now*10)*game.ins.fish.fish.time;
			}
			while (life_target_lv < game.ins.life_left) {
				lv_now++;
				life_target_lv = data.ins.setting.Get_fish_life_base(lv_now)*game.ins.fish.fish.time;
			}

			yield return null;
		}

		// Clearing the handle when the fight ends lets the next Play skip the stop.
		cor = null;
	}
}

/// <summary>
/// Legend.
/// </summary>
public class game_fish_legend : MonoBehaviour{
	public const double LV_MULT = 1.0007;

	public int rate_now;
	public double life_target_rate_before;
	public double life_target_rate;

	public int lv_now;
	public double life_target_lv;
	/// <summary>
	/// Amber payout recomputed each frame and read by Finish_Fish on a legend catch.
	/// </summary>
	public double amber_num;

	IEnumerator cor;

	public void Play(){
		if (cor != null) {
			StopCoroutine (cor);
			cor = null;
		}
		cor = IE_Play ();
		StartCoroutine (cor);
	}
	IEnumerator IE_Play(){
		rate_now = 0;
		life_target_rate = 1;

		lv_now = 0;
		life_target_lv = 1;

		while (game.ins.state_now == game.state.fight) {
			while (life_target_rate < game.ins.life_left) {
				rate_now++;
				life_target_rate_before = life_target_rate;
				life_target_rate = data.ins.setting.Get_fish_life_base(rate_now*10)*game.ins.fish.fish.time;
			}
			while (life_target_lv < game.ins.life_left) {
				lv_now++;
				life_target_lv = data.ins.setting.Get_fish_life_base(lv_now)*game.ins.fish.fish.time;
			}

			// Amber is rate × 1.0007^lv × (1 + place stat sum) × 3 if upgraded, then × (highest
			// cleared dimension + 1). For example, rate 5, level 100 (≈1.0725), stat sum 0.2,
			// upgraded and dimension 0 give about 19.3.
			amber_num = rate_now * System.Math.Pow (LV_MULT, lv_now) * (1 + player.ins.place.Get_dic (game.ins.fish.now_place).Get_Stat_Sum ()) * (!player.ins.place.place_legend_upgrade ? 1 : 3);
			double dimension_mult = player.ins.dimension.highest_cleared_dimension + 1;
			amber_num *= dimension_mult;

			yield return null;
		}

		cor = null;
	}
}

/// <summary>
/// Turns the streak counters kept by Finish_Fish into a tutorial choice.
/// </summary>
public class game_helper : MonoBehaviour{
	[HideInInspector]
	public int stat_charge_low;
	[HideInInspector]
	public int stat_hard;
	[HideInInspector]
	public int stat_autoFail;
	[HideInInspector]
	public int stat_needMove;
	public data_tutorial_element tuto_charge_low;
	public data_tutorial_element tuto_hard;
	public data_tutorial_element tuto_autoFail;
	public data_tutorial_element tuto_needMove;

	public data_tutorial_element tutorial_now{
		get{
			// Checks in priority order: auto failures at 5, manual failures at 3, low-charge
			// catches at 5, then needing to move at 3. It gives null when no streak has reached
			// its limit.
			if (stat_autoFail >= 5) {
				return tuto_autoFail;
			} else if (stat_hard >= 3) {
				return tuto_hard;
			} else if (stat_charge_low >= 5) {
				return tuto_charge_low;
			} else if (stat_needMove >= 3) {
				return tuto_needMove;
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Only the shown tutorial's counter is zeroed. tuto.name is read directly, so tutorial_now
	/// must be non-null before this is called.
	/// </summary>
	public void Show_Tutorial(){
		data_tutorial_element tuto = tutorial_now;
		if (tuto == tuto_charge_low) {
			stat_charge_low = 0;
		} else if (tuto == tuto_hard) {
			stat_hard = 0;
		} else if (tuto == tuto_autoFail) {
			stat_autoFail = 0;
		} else if (tuto == tuto_needMove) {
			stat_needMove = 0;
		}
		ui.ins.popup.Add_tutorial (tuto.name);

		Refresher.UI.Invoke ();
	}
}
