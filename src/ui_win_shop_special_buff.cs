/*
 * Sells a timed buff for a set currency price. It shows the price and, on click, asks for
 * confirmation with the price and duration before charging.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_shop_special_buff : MonoBehaviour
{
    /// <summary>
    /// Kept as an ObscuredDouble and decrypted only for display.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble time_buff;
    public CurNumPair price;
    public Text text_price;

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
        text_price.text = price.toStringFormat(true);
    }

    public void Click()
    {
        System.Action action = () =>
        {
            // The balance is checked when the player confirms, not when the dialog opens. On
            // success it charges, adds the buff and fires a UI refresh.
            if (!player.ins.currency.Can_Use(price))
            {
                ui.ins.alert.alert("alert_no_currency");
            }
            else
            {
                player.ins.currency.Use(price);
                player.ins.www.Add_Buff(time_buff);
                Refresher.UI.Invoke();
            }
        };
        ui.ins.warning.Add("warning_shop_special_buff", "continue", "cancel", action, price.toStringFormat(true), time_buff.GetDecrypted().sec_toTime());
    }
}
