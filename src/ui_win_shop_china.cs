/*
 * Starts the in-app purchase flow with no product from a click.
 */
using UnityEngine;

public class ui_win_shop_china : MonoBehaviour
{
    public void open_xsolla()
    {
        addon.ins.iap.Purchase(null);
    }
}
