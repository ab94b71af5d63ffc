/*
 * Fills one skin store button with a skin's icon, price and rank markers, and disables the button
 * once the player owns the skin. Clicking opens that skin's popup in buy state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_shop_special_skin : MonoBehaviour
{
    data_skin_element element;

    public Image img_skin;
    public Text text_currency;
    public ui_button button;
    public System.Collections.Generic.List<Image> list_img_ranks;

    /// <summary>
    /// Must run before Click, because element is set only here.
    /// </summary>
    public void Refresh(data_skin_element element)
    {
        this.element = element;
        img_skin.sprite = element.icon;
        text_currency.text = element.price.toStringFormat(true);
        // Ownership is checked against the player's flat skin list.
        button.interactable = !player.ins.skin.list.Contains(element);
        int rank = player.ins.skin.Get_Rank(element);
        for (int i=0, iMax = list_img_ranks.Count; i<iMax; i++)
        {
            list_img_ranks[i].gameObject.SetActive(i <= element.rank_max && i <= element.rank_min);
        }
    }

    public void Click()
    {
        ui.ins.popup.Add_Skin(element, ui_popup_skin.State.buy);
    }
}
