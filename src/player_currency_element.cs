/*
 * Holds one balance and the running total spent, bound to a data definition that supplies min,
 * max, init and the unlock rule. Add caps the balance at max, Add_Mail sends overflow to mail, and
 * Use subtracts, clamps, and reports the amount to records and quests.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using SimpleJSON_Ex;
using BigInteger = System.Numerics.BigInteger;
using Scrollbar = UnityEngine.UI.Scrollbar;

public class player_currency_element
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble num { get; private set; }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble num_used { get; private set; }
	public data_currency_element element { get; private set; }

	public player_currency_element(string element_name, double num, double num_used)
	{
		element = data.ins.currecny.dic[element_name];
		this.num = num;
		this.num_used = num_used;
	}

	public bool Can_Add(double num)
	{
		// Reaching exactly max counts as addable.
		return this.num + num <= element.max;
	}
	public void Add(double num) { Add(num, null, false); }
	public void Add(double num, Vector3? effect_pos, bool isWorldPos = true)
	{
		// For a locked currency the add does nothing, unless its definition ignores the unlock
		// condition.
		if (!element.ignoreUnlockConditionOnAdd)
			if (!element.check_currency_unlocked())
				return;

		// Negative amounts become 0, so Add never lowers the balance.
		if (num < 0)
			num = 0;
		
		var availableSpace = element.max - this.num;

		if (availableSpace <= 0)
			return;

		// Example: max 100 and balance 90 adding 15 gives space 10, so the alert shows and 10 is
		// added. Adding exactly the remaining space also alerts.
		if (availableSpace <= num)
		{
			ui.ins.alert.alert("alert_max_" + element.name_withoutPrefix, true);
			num = availableSpace;
		}

		this.num = this.num + num;

		if (effect_pos != null)
			ui.Effect(element, num, effect_pos.Value, isWorldPos);
	}
	public void Add_Mail(double num, Vector3? effect_pos, bool isWorldPos, string overflow)
	{
		var availableSpace = element.max - this.num;
		// Example: max 100 and balance 90 adding 15 mails 5 and passes 10 to Add, which then fires
		// its own max alert. The mailed part is sent even if Add later skips a locked currency.
		if (availableSpace < num)
		{

			var remainingNum = num - availableSpace;
			num = availableSpace;
			player.ins.mail.Add(new CurNumPair(element, remainingNum), overflow);

			ui.ins.alert.alert("mail_added", false);
		}

		Add(num, effect_pos, isWorldPos);
	}
	public bool Can_Use(double num)
	{
		// Spending down to exactly min is allowed.
		return this.num - num >= element.min;
	}
	public void Use(double num)
	{
		this.num -= num;
		// num_used counts the full requested amount, even when clamping raises the balance back to
		// min.
		num_used += num;

		if (this.num < element.min)
			this.num = element.min;
		else if (this.num > element.max)
			this.num = element.max;
		
		// 기록
		int num_copy = (int)Math.Floor(num);
		// Records and quests receive the floor as an int, so 2.7 is reported as 2.
		player.ins.record.Add_num(string.Format("record_{0}", element.name), num_copy);
		
		// 퀘스트
		player.ins.quest.Add_Task(element.name, num_copy);
	}
	public void Reset()
	{ 
		// Restores the definition's starting amount and clears the spent total.
		num = element.init;
		num_used = 0;
	}

	public bool isFull
	{
		get { return num >= element.max; }
	}

	public string toStringFormat(bool withIcon = true)
	{
		return element.toStringFormat(num, withIcon);
	}
	public void Godmod_GetMax()
	{
		if (!godmod.ins.isGodmod)
			return;

		// Adding max lets Add's cap fill the balance to exactly max, provided the currency is
		// unlocked.
		Add(element.max, Vector3.zero, true);
	}
	public void Godmod_RemoveAll()
	{
		// Sets the balance straight to 0 without going through Use, then refreshes the UI.
		num = 0;
		ui.ins.alert.alert("!!!!PEARL REMOVED!!!!!!", true);
		
		Refresher.UI.Invoke();
	}
}
