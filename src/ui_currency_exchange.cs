/*
 * Shows a fixed currency trade offer and performs it after confirmation. Start fills the optional
 * labels and the target icon once from the two CurNumPair fields. Click_Button opens a warning
 * dialog whose confirm action reads the player's balances, checks that the source can be spent and
 * the target can take the amount, then spends, adds and raises a UI refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_currency_exchange : MonoBehaviour
{
    #region "常數"
    #endregion
    #region "屬性"
    public CurNumPair currency_from;
    public CurNumPair currency_target;
    #endregion
    #region "檢視端連結"
    public Text text_currency_from;
    public Image img_currency_target;
    public Text text_currency_target;
    #endregion
    #region "事件"
    #endregion
    #region "事件方程式"
    private void Start()
    {
        if (text_currency_from != null)
        {
            text_currency_from.text = currency_from.toStringFormat(true);
        }
        if (img_currency_target != null)
        {
            img_currency_target.sprite = currency_target.currency.icon;
        }
        if (text_currency_target != null)
        {
            text_currency_target.text = currency_target.toStringFormat(false);
        }
    }
    #region "檢視端連結方程式"
    public void Click_Button()
    {
        // The checks run inside the action, at confirm time, so balance changes made while the
        // dialog is open are respected.
        System.Action action = () =>
        {
            player_currency_element c1 = player.ins.currency.Get_dic(currency_from.currency.name);
            player_currency_element c2 = player.ins.currency.Get_dic(currency_target.currency.name);
            // Both checks come before any change, so a rejected trade leaves both currencies
            // untouched.
            if (!c1.Can_Use(currency_from.num))
            {
                ui.ins.alert.alert("alert_no_currency", true);
                return;
            }
            if (!c2.Can_Add(currency_target.num))
            {
                ui.ins.alert.alert("alert_max",true);
                return;
            }
            c1.Use(currency_from.num);
            c2.Add(currency_target.num, transform.position, false);
            // Raising Refresher.UI makes listeners such as ui_currency in non-update mode redraw
            // the new balances.
            Refresher.UI.Invoke();
        };
        ui.ins.warning.Add("warning_buy_simple", "continue", "cancel", action,
            currency_from.toStringFormat(true), currency_target.toStringFormat(true));
    }

    #endregion
    #endregion
    #region "輔助方程式"
    #endregion
}
