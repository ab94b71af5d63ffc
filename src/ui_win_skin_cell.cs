/*
 * Pooled cell for one skin in the collection window. On instantiation it shows the icon, a
 * selected marker and rank pips, and it fades the whole cell when the skin is not owned. Clicking
 * opens the skin's info popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_skin_cell : SimplePool_element<data_skin_element>
{
    public Image img_icon;
    public GameObject img_selected;
    public CanvasGroup canvasGroup;
    public Image[] icon_rank;

    public override void Instantiate()
    {
        Refresh();
    }

    void Refresh()
    {
        bool isOwned = player.ins.skin.dic[Data.type].Contains(Data);
        // The icon is read from the data table by type and name, not from Data directly.
        img_icon.sprite = data.ins.skin.dic[Data.type][Data.name].icon;
        img_selected.SetActive(player.ins.skin.selected[Data.type] == Data);
        int currentRank = player.ins.skin.Get_Rank(Data);
        // Pips up to rank_max show, and for an owned skin those up to its current rank are opaque.
        // For example, rank_max 4 and rank 1 give two opaque and three faint pips, while an
        // unowned skin shows every visible pip faint.
        for (int i = 0, iMax = icon_rank.Length; i < iMax; i++)
        {
            Color color = Color.white;
            if (i <= Data.rank_max)
            {
                icon_rank[i].gameObject.SetActive(true);
                if (isOwned)
                {
                    if (i <= currentRank)
                    {
                        color.a = 1;
                    }
                    else
                    {
                        color.a = 0.25f;
                    }
                }
                else
                {
                    color.a = 0.25f;
                }
                icon_rank[i].color = color;
            }
            else
            {
                icon_rank[i].gameObject.SetActive(false);
            }
        }

        if (isOwned)
        {
            canvasGroup.alpha = 1;
        }
        else
        {
            canvasGroup.alpha = 0.25f;
        }
    }

    public void OnClick()
    {
        ui.ins.popup.Add_Skin(Data, ui_popup_skin.State.none);
    }
}
