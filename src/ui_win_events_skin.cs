/*
 * Runs an event shop where skins and potions are bought with the event's own currency. Awake fills
 * a pooled list of skin cells from events.skins. Refresh_UI, called on each Refresher.UI event
 * while enabled, shows the held event currency and the potion price. Potion purchases go through a
 * confirm dialog, and each skin cell buys its skin on click.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ui_win_events_skin : MonoBehaviour {

	public const int POTION_EVENTS_PRICE = 500;

	public data_events_element events;
	public Image img_currency;
	public Text text_currency;

	public Transform cell_parent;
	public GameObject cell_prefab;
	SimplePool<data_skin_element> cells;
	public Transform cell_potion;
	public Text text_potion_price;
	public Text text_iap;

	data_iap_element iap_now;
	public GameObject obj_iap;
	public Text text_iap_price_unSale;
	public Text text_iap_price;
	public Text text_iap_info;

	public Text text_date;

	void OnEnable () {
		Refresher.UI.AddListener(Refresh_UI);
		if(player.isLoaded) Refresh_UI();
	}
	void OnDisable () {
		Refresher.UI.RemoveListener(Refresh_UI);
	}

	/// <summary>
	/// The player's balance is looked up by the event currency's name on each access.
	/// </summary>
	player_currency_element currency_player { get { return player.ins.currency.Get_dic(events.currency.name);} }

	void Awake () {
		cells = new SimplePool<data_skin_element>(cell_prefab, cell_parent, false);
		cells.Use_withList(events.skins);
		// This keeps the potion cell after all the pooled skin cells.
		cell_potion.SetAsLastSibling(); 
	}

	void Refresh_UI () {
		// The event currency held, beside its icon, and one potion's price in it.
		img_currency.sprite = events.currency.icon;
		text_currency.text = currency_player.toStringFormat(false);
		text_potion_price.text = events.currency.toStringFormat(POTION_EVENTS_PRICE,true);
	}

	public void Click_potion () {
		Action action = ()=> {
			// The checks run when the dialog is confirmed, not when it opens, so they see the
			// balance at that moment.
			if(false==currency_player.Can_Use(POTION_EVENTS_PRICE)){
				ui.ins.alert.alert("alert_no_currency",true);
				return;
			}

			// Both checks come before spending, so a full potion stock costs no event currency.
			if(false==player.ins.currency.potion.Can_Add(1)) {
				ui.ins.alert.alert("alert_max_potion_consume",true);
				return;
			}

			currency_player.Use(POTION_EVENTS_PRICE);
			// Example: one confirmed purchase removes 500 event currency and adds 1 potion.
			player.ins.currency.potion.Add(1,Vector3.zero,true);
			Refresher.UI.Invoke();
		};
		ui.ins.warning.Add("warning_buy","continue","cancel", action, events.currency.toStringFormat(POTION_EVENTS_PRICE,true) );
	}

	public void Click_tutorial () {
	}

	public void Click_IAP () {
		
		// In-app purchases go through the non-China path here.
		Click_IAP_NonChina();
	}
	void Click_IAP_China () {
		if(string.IsNullOrEmpty(player.ins.loadEmail())) {
			ui.ins.window.paymentwall_email.GetComponent<ui_win_shopEmail>().onSubmitAction = ()=>{
				if(iap_now!=null) addon.ins.iap.Purchase(iap_now);
			};
			ui.ins.window.paymentwall_email.gameObject.SetActive(true);
			return;	
		}
		if(iap_now!=null) addon.ins.iap.Purchase(iap_now);
	}
	void Click_IAP_NonChina () {
		// Without a current in-app item the click does nothing.
		if(iap_now!=null) addon.ins.iap.Purchase(iap_now);
	}
}


/// <summary>
/// Shows one event skin with its icon and its price in the event currency; a click buys it through
/// player.ins.skin.Buy.
/// </summary>
public class ui_win_events_skin_cell : SimplePool_element<data_skin_element> {

	public ui_button button;
	public Image img_icon;
	public Text text_price;
	public List<GameObject> list_rank;

	public override void Instantiate () {
		img_icon.sprite = Data.icon;
		// The price comes from the skin's event data, converted to double for formatting.
		text_price.text = Data.events.currency.toStringFormat((double)Data.events.skin_price,true);
		int count = list_rank.Count;
		Debug.Log(" ui_win_events_skin_cell-instantiate--"+text_price.text+"--count--"+count);
	}

	void OnEnable () {
	}
	void OnDisable () {
	}

	public void Refresh_UI () {
	}

	public void OnClick () {
		player.ins.skin.Buy(Data, button.transform.position, false, true);
	}
}
