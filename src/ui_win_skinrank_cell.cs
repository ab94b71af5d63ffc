/*
 * One row of the upgrade list. It shows the skin, rank pips colored up to the current rank, the
 * next upgrade's price and the stats, and it confirms before upgrading.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_skinrank_cell : MonoBehaviour
{
    [HideInInspector]
    public data_skin_element skin;
    CurNumPair price;
    public Image[] icon_rank;
    public Image img_skin;
    public Text text_price;
    public Text text_stat;
    public Color color_on;
    public Color color_off;

    public void Refresh(data_skin_element skin)
    {
        this.skin = skin;
        int nowRank = player.ins.skin.Get_Rank(skin);
        img_skin.sprite = skin.icon;
        for (int i = 0, iMax = icon_rank.Length; i < iMax; i++)
        {
            // Pips at or below the current rank use color_on; for example, rank 2 lights pips 0 to
            // 2.
            icon_rank[i].color = (i > nowRank) ? color_off : color_on;
        }
        // Captured here, so the confirmation shows the price from the last Refresh.
        price = skin.price_upgrade(nowRank);
        text_price.text = price.toStringFormat(true);

        text_stat.text = player.ins.skin.stats_toString(skin);
    }

    public void Click_Upgrade()
    {
        ui.ins.warning.Add("warning_skinrank", "continue", "cancel",
            () => player.ins.skin.Upgrade(skin), price.toStringFormat(true));
    }

    public void Click_Info()
    {
        ui.ins.popup.Add_Skin(skin, ui_popup_skin.State.none);
    }
}
