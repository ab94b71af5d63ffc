/*
 * Drives the special shop tab, made up of VIP status text, the two daily reward buttons, a skin
 * store with a refill countdown and a VIP purchase confirmation. Refresh_UI reads all its state
 * from player and addon data and reruns on each UI refresh event while enabled. The click handlers
 * pass the work on to player or purchase code.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_shop_special : MonoBehaviour
{
    public Text text_vip_left;
    public Text text_diamond;
    public Text text_store_refill;
    public ui_button button_daily;
    public ui_button button_daily_vip;
    public Image img_daily_vip_done;
    public GameObject obj_store;
    public System.Collections.Generic.List<ui_win_shop_special_skin> button_store_skins;

    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            Refresh_UI();
        }
    }

    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }

    void Refresh_UI()
    {
        // A positive VIP count shows the remaining VIP, and otherwise a different localized text
        // is shown.
        if (player.ins.currency.vip.num > 0)
        {
            text_vip_left.text = "win_shop_special_vip_left".get_language(player.ins.currency.vip.toStringFormat());
        }
        else
        {
            text_vip_left.text = "win_shop_special_vip_buy".get_language();
        }

        button_daily.interactable = player.ins.www.can_daily_reward;
        button_daily_vip.interactable = player.ins.www.can_daily_vip_reward;
        // The done marker shows when the last VIP daily date is the current date or later.
        img_daily_vip_done.gameObject.SetActive(player.ins.www.daily_vip_date >= addon.ins.www.date);

        var skins = player.ins.www.Get_store_skin_target();
        // The whole store block hides when there is no store skin target; otherwise the buttons
        // are filled from skin_store, not from that target list.
        if (skins == null || skins.Count == 0)
        {
            obj_store.SetActive(false);
        }
        else
        {
            obj_store.SetActive(true);
            text_diamond.text = player.ins.currency.diamond.toStringFormat();

            int count = player.ins.www.skin_store.Count;
            int total = button_store_skins.Count;
            // Buttons past the store's count are hidden; for example, 4 buttons and 2 store skins
            // show buttons 0 and 1.
            for (int i = 0; i < total; i++)
            {
                if (count > i)
                {
                    button_store_skins[i].gameObject.SetActive(true);
                    button_store_skins[i].Refresh(player.ins.www.skin_store[i]);
                }
                else
                {
                    button_store_skins[i].gameObject.SetActive(false);
                }
            }

            double time = (player.ins.www.store_time_next - addon.ins.www.time).TotalSeconds;
            // Rounds the remaining seconds up to a whole minute, so 61 becomes 120, while zero or
            // a negative value stays at or below zero and shows the ready text instead.
            time = System.Math.Ceiling(time / 60d) * 60d;
            if (time > 0)
            {
                text_store_refill.text = "win_shop_special_store_refill_time".get_language(time.sec_toTime_short(false, 2, true));
            }
            else
            {
                text_store_refill.text = "win_shop_special_store_refill".get_language();
            }
        }
    }

    public void Click_Iap_Vip()
    {
        unity_iap_buy_vip();
    }

    void unity_iap_buy_vip()
    {
        // Looks up a fixed IAP element and asks for confirmation, and the purchase starts only if
        // the confirm action runs. The message reads the first reward, so the element needs at
        // least one reward.
        var iap = data.ins.iap.Get_element("vip_007");
        ui.ins.warning.Add("warning_buy_simple", "continue", "cancel",
                () =>
                {
                    addon.ins.iap.Purchase(iap);
                },
                iap.localizedPriceString, string.Format("\n<blue>{0} {1}</blue>", iap.reward[0].currency.name.get_language(), iap.reward[0].currency.toStringFormat(iap.reward[0].num, true)));
    }

    public void Click_Daily_Reward()
    {
        player.ins.www.Get_daily_reward(button_daily.transform.position);
    }

    public void Click_Daily_Reward_Vip()
    {
        player.ins.www.Get_daily_vip_reward(button_daily_vip.transform.position);
    }
}
