/*
 * While enabled, the window redraws on every Refresher.UI signal, and also once on enable if the
 * player is already loaded. Each redraw writes the owned mastery points and fills pooled cells
 * with the masteries whose need_rank is at or below the character's base_rank. Awake builds the
 * pool before OnEnable can first use it, and OnDisable drops the listener so a hidden window is
 * not refreshed.
 */
using System.Linq;
using UnityEngine;
using Candlelight.UI;

/// <summary>
/// Lists the masteries whose rank is reached, in data order, with the mastery points owned.
/// </summary>
public class ui_win_mastery : ui_win_base
{
    public GameObject cell_prefab;
    public Transform cell_parent;
    public HyperText text_mastery;

    SimplePool<data_mastery_element> pool;

    private void Awake()
    {
        pool = new SimplePool<data_mastery_element>(cell_prefab, cell_parent, false);
    }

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
        text_mastery.text = string.Format("{0} : {1}", "own".get_language(), player.ins.currency.mastery.toStringFormat(true));

        var list = data.ins.mastery.dic.Values.Where(m => m.need_rank <= player.ins.character.base_rank).ToList();
        pool.Use_withList(list);
    }
}
