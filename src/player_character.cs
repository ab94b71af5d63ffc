/*
 * Holds the character's rank, level, rod level and experience as two separate records, one for the
 * base dimension and one for the parallel dimension. The unprefixed properties read and write
 * whichever record the current dimension state selects, and the base_ and parallel_ properties
 * read one record directly. Awake creates both records and subscribes Save and Load to the
 * Refresher events, which copy them to and from player.ins.json under "character". Add_Exp turns
 * experience into levels through Add_Lv, rod_Upgrade spends gold on the rod level, and Add_Rank
 * raises rank and either ends a parallel dimension or queues rank-up popups.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SimpleJSON_Ex;
using BigInteger = System.Numerics.BigInteger;
using Scrollbar = UnityEngine.UI.Scrollbar;

public class player_character : MonoBehaviour
{
	/// <summary>
	/// These properties resolve current_info on every access, so the same property reads a
	/// different record once the dimension state changes.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rank
	{
		get { return current_info.rank; }
		protected set { current_info.rank = value; }
	}
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv
	{
		get { return current_info.lv; }
		set { current_info.lv = value; }
	}
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rod_lv
	{
		get { return current_info.rod_lv; }
		set { current_info.rod_lv = value; }
	}
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp
	{
		get { return current_info.exp; }
		protected set { current_info.exp = value; }
	}

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt base_rank { get { return info_base.rank; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt base_lv { get { return info_base.lv; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt base_rod_lv { get { return info_base.rod_lv; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat base_exp { get { return info_base.exp; } }

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt parallel_rank { get { return info_parallel.rank; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt parallel_lv { get { return info_parallel.lv; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt parallel_rod_lv { get { return info_parallel.rod_lv; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat parallel_exp { get { return info_parallel.exp; } }

	#region private

	/// <summary>
	/// One instance exists per dimension; Load and reset_parallel_character fill it through set.
	/// </summary>
	private class info
	{
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rank;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt lv;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt rod_lv;
		public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp;

		public void set(int rank, int lv, int rod_lv, float exp)
		{
			this.rank = rank;
			this.lv = lv;
			this.rod_lv = rod_lv;
			this.exp = exp;
		}
	}
	private info info_base = null;
	private info info_parallel = null;
	#endregion

	private info current_info
	{
		get
		{
			// Base and Fake_Base both select the base record; every other state selects the
			// parallel record.
			if (player.ins.dimension.dimension_state == player_dimension.Dimension_State.Base || player.ins.dimension.dimension_state == player_dimension.Dimension_State.Fake_Base)
				return info_base;
			else
				return info_parallel;
		}
	}

	private void Awake()
	{
		// Both records must exist before Load runs, because Load calls set on them.
		info_base = new info();
		info_parallel = new info();

		Refresher.Save.AddListener(Save);
		Refresher.Load.AddListener(Load);
	}
	public void Save()
	{
		save_info_class(info_base, "base");
		save_info_class(info_parallel, "parallel");
	}
	/// <summary>
	/// Overwrites the four values for this key in the shared player json; Save calls it once with
	/// "base" and once with "parallel".
	/// </summary>
	private void save_info_class(info target, string key)
	{
		player.ins.json["character"][key]["rank"].AsInt = target.rank;
		player.ins.json["character"][key]["lv"].AsInt = target.lv;
		player.ins.json["character"][key]["rod_lv"].AsInt = target.rod_lv;
		player.ins.json["character"][key]["exp"].AsFloat = target.exp;
	}
	public void Load()
	{
		// Defaults (rank 0, level 1, rod level 1, exp 0) are applied first, so any key missing
		// from the save keeps its default, because load_info_class only overwrites keys that are
		// present.
		info_base.set(0, 1, 1, 0);
		info_parallel.set(0, 1, 1, 0);

		load_info_class(info_base, "base");
		load_info_class(info_parallel, "parallel");
	}
	private void load_info_class(info target, string key)
	{
		if (player.ins.json["character"][key]["rank"] != null)
			target.rank = player.ins.json["character"][key]["rank"].AsInt;
		if (player.ins.json["character"][key]["lv"] != null)
			target.lv = player.ins.json["character"][key]["lv"].AsInt;
		if (player.ins.json["character"][key]["rod_lv"] != null)
			target.rod_lv = player.ins.json["character"][key]["rod_lv"].AsInt;
		if (player.ins.json["character"][key]["exp"] != null)
			target.exp = player.ins.json["character"][key]["exp"].AsFloat;
	}
	public void reset_parallel_character()
	{
		// Only the parallel record is cleared; base progress is kept.
		info_parallel.set(0, 1, 1, 0);
	}

	/// <summary>
	/// Rod dps is itself a multiple of character dps. Example: character dps 100, rod_dps_mult 0.1,
	/// rod level 5, enhance and pet bonuses 0 gives a rod multiplier of 0.5, rod dps 50 and a total
	/// of 150.
	/// </summary>
	public double dps_total { get { return dps_character + dps_rod(rod_lv); } }
	public double dps_character { get { return data.ins.setting.Get_dps_base(lv) * player.ins.status.dps_mult; } }
	public double dps_rod(int rodLv) { return dps_character * dps_rod_mult(rodLv) * (1 + player.ins.skin.Get_Stat(data_skin.Type.pet).multSum); }
	public float dps_rod_mult(int rodLv) { return data.ins.setting.rod_dps_mult * rodLv * (1 + player.ins.enhance.Get_stat_now("enhance_rod")); }
	
	/// <summary>
	/// The requirement grows exponentially with level, and it is read again after every Add_Lv, so
	/// each pass of Add_Exp's loop uses the new level's requirement.
	/// </summary>
	public float exp_need { get { return data_setting.EXP_NEED_BASE * Mathf.Pow(data_setting.EXP_NEED_MULT, lv); } }
	/// <summary>
	/// Applies the same gold and cap checks as rod_Upgrade, but shows no alerts.
	/// </summary>
	public bool rod_canUpgrade
	{
		get
		{
			if (!player.ins.currency.Get_dic("cur_gold").Can_Use(data.ins.setting.rod_gold_need(rod_lv)))
				return false;
			else if (rod_lv >= player.ins.status.overLv_max_now())
				return false;
			return true;
		}
	}
	/// <summary>
	/// 경험치 추가
	/// </summary>
	/// <param name="exp_input"></param>
	public void Add_Exp(float exp_input)
	{
		MyDebug.Log(player.ins.status.exp_overLv_penalty);
		// Incoming experience is scaled by the over-level penalty before it is added to the stored
		// amount.
		float exp_tmp = (float)exp + exp_input * player.ins.status.exp_overLv_penalty;

		// If the scaled sum is negative, the stored experience is dropped and the unscaled input
		// is used instead.
		if (exp_tmp < 0)
			exp_tmp = exp_input;

		// Strict comparison: experience exactly equal to the requirement stays unspent. Example:
		// need 100 and exp_tmp 250 gives one level and 150 left, which is then compared to the
		// next level's requirement.
		while (exp_tmp > exp_need)
		{
			exp_tmp -= exp_need;
			Add_Lv();
			// At the level cap, any leftover experience is discarded.
			if (lv >= player.ins.status.overLv_max_now())
			{
				exp_tmp = 0;
				break;
			}
		}

		exp = exp_tmp;
	}
	/// <summary>
	/// 막대 업그레이드
	/// </summary>
	public void rod_Upgrade()
	{
		// The cap is checked before gold, so at the cap the lvMax alert shows even when gold is
		// also short.
		if (rod_lv >= player.ins.status.overLv_max_now())
		{
			ui.ins.alert.alert("alert_lvMax", true);
			return;
		}
		if (!player.ins.currency.Get_dic("cur_gold").Can_Use(data.ins.setting.rod_gold_need(rod_lv)))
		{
			ui.ins.alert.alert("alert_no_gold", true);
			return;
		}

		// The cost uses the rod level from before the increment, which is the same value both
		// checks used.
		player.ins.currency.Get_dic("cur_gold").Use(data.ins.setting.rod_gold_need(rod_lv));
		rod_lv++;
		anim.ins.character.particle_lvUp.Play();
		sound.ins.Play_Sfx("sfx_fx_upgrade");
		Refresher.UI.Invoke();
	}

	public void Set_Skin_hat()
	{
		MyDebug.print(player.ins.skin.selected[data_skin.Type.hat].name);
	}
	public void Set_Skin_rod()
	{
		MyDebug.print(player.ins.skin.selected[data_skin.Type.rod].name);
	}
	/// <summary>
	/// 계급 증가
	/// </summary>
	public void Add_Rank()
	{
		// At MAX_RANK the call does nothing: no quests, popups or refreshes.
		if (rank >= data_setting.MAX_RANK)
			return;

		rank++;

		player.ins.quest.Add_Quest_List(data.ins.quest.Get_Current_Rank_Quest_List());
		addon.ins.facebook.LogRank(rank);

		// 차원 깰 경우
		if (player.ins.dimension.is_base_dimension(false) == false
			&& player.ins.character.parallel_rank >= 40)
		{
			// In a non-base dimension, reaching parallel rank 40 (checked after the increment)
			// ends the dimension. The rank-up tutorial and rank popups are skipped in that case.
			ui.ins.popup.Add_parallel(player.ins.dimension.current_dimension_difficulty);
			player.ins.dimension.clear_dimension();
		}
		// 일반적인 진급
		else
		{
			// On a normal rank-up the tutorial popup is always queued; the rank popup is queued
			// only for the all or half popup setting.
			ui.ins.popup.Add_Rankup_Tutorial(rank);
			if (addon.ins.setting.popup == addon_setting.PopupType.all
				|| addon.ins.setting.popup == addon_setting.PopupType.half)
			{
				ui.ins.popup.Add_Rank(rank);
			}
		}

		// Hidden elements and skins refresh after every successful increase, whichever branch ran.
		player.ins.hidden.Set_elements();

		Refresher.Skin.Invoke();

		// This check runs again after the branch above, including after clear_dimension.
		if (player.ins.dimension.is_base_dimension(false))
		{
			if (ui_win_rewards_rank.ins != null)
				ui_win_rewards_rank.ins.Refresh_Target_UI(rank);

			addon.ins.admob_interstitial.ShowInterstitial();
		}
	}
	/// <summary>
	/// 레벨 증가
	/// </summary>
	public void Add_Lv()
	{
		// lv writes to the current dimension's record. Only the all popup setting shows a level
		// popup; otherwise just the sound plays.
		lv++;

		if (addon.ins.setting.popup == addon_setting.PopupType.all)
			ui.ins.popup.Add_lv(lv);
		else
			sound.ins.Play_Sfx("sfx_fx_lvUp");

		// 리더보드
		addon.ins.social.Leaderboard_score_Lv();

		Refresher.Skin.Invoke();
	}

	public void Godmod_Set_Rank(int rank)
	{
		if (godmod.ins.isGodmod == false)
			return;

		// The rank is written directly and capped at MAX_RANK, bypassing the quests and popups
		// that Add_Rank triggers.
		this.rank = Mathf.Min(rank, data_setting.MAX_RANK);
		player.ins.hidden.Set_elements();

		Refresher.UI.Invoke();
		Refresher.Skin.Invoke();
	}
	public void Godmod_Set_Lv_Max()
	{
		if (godmod.ins.isGodmod == false)
			return;

		// Experience is zeroed along with the level jump to the cap.
		lv = player.ins.status.overLv_max_now();
		exp = 0;

		Refresher.Skin.Invoke();
	}
	public void Godmod_Rod_Max()
	{
		if (godmod.ins.isGodmod == false)
			return;

		// Unlike the other godmod methods, this invokes no refresh event.
		rod_lv = player.ins.status.overLv_max_now();
	}
}
