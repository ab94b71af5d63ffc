/*
 * Upgrade list of owned, gem-priced skins still below their max rank, sorted by the price of the
 * next upgrade. With the filter toggle off, only the cheapest such skin per type is kept. Cells
 * are created on demand and reused, extras are hidden, and an empty list swaps the scroll view for
 * a no-skin object. It redraws on UI refresh events and on toggle clicks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ui_win_skinrank : ui_win_base
{
    public GameObject cell_prefab;
    public Transform cell_parent;
    public Text text_gem;
    public GameObject obj_scrollRect;
    public GameObject obj_noSkin;
    public Toggle toggle_filter;

    System.Collections.Generic.List<ui_win_skinrank_cell> cells = new System.Collections.Generic.List<ui_win_skinrank_cell>();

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
        // The gem balance is formatted through the gem currency's data entry.
        text_gem.text = string.Format("{0} : {1}", "own".get_language(), data.ins.currecny.gem.toStringFormat(player.ins.currency.gem.num, true));

        var list = data.ins.skin.list.Where(s => player.ins.skin.dic[s.type].Contains(s) && player.ins.skin.Get_Rank(s) < s.rank_max && s.price.currency == data.ins.currecny.gem).OrderBy(s=> s.price_upgrade(player.ins.skin.Get_Rank(s)).num).ToList();
            
        if(!toggle_filter.isOn)
        {
            var newList = new System.Collections.Generic.List<data_skin_element>();
            foreach (data_skin.Type type in System.Enum.GetValues(typeof(data_skin.Type)))
            {
                // The list is already sorted by price, so the first match per type is the
                // cheapest, and the result follows enum order instead of price.
                var e = list.Where(skin => skin.type == type).FirstOrDefault();
                if (e != null) newList.Add(e);
            }

            list =newList;
        }

        var count = list.Count;
        var cellCount = cells.Count;

        if (count > 0)
        {
            obj_scrollRect.SetActive(true);
            obj_noSkin.SetActive(false);

            // Loops to the larger of needed and existing cells, adding cells as needed and hiding
            // any past count; for example, 3 skins with 5 cells hide 2, and 6 skins with 5 cells
            // add one.
            for (int i = 0, iMax = Mathf.Max(count, cellCount); i < iMax; i++)
            {
                if (i >= cellCount)
                {
                    var obj = GameObject.Instantiate(cell_prefab);
                    // Passing false keeps the prefab's local layout under the parent.
                    obj.transform.SetParent(cell_parent, false);
                    cells.Add(obj.GetComponent<ui_win_skinrank_cell>());
                    // Increased alongside cells so the i >= cellCount test stays in step with the
                    // list.
                    cellCount++;
                }

                if (i < count)
                {
                    cells[i].gameObject.SetActive(true);
                    cells[i].Refresh(list[i]);
                }
                else
                {
                    cells[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            obj_scrollRect.SetActive(false);
            obj_noSkin.SetActive(true);
        }
    }

    public void OnClick_Tutorial()
    {
        ui.ins.popup.Add_tutorial("tutorial_skinrank");
    }

    public void Click_toggle_filter()
    {
        Refresh_UI();
    }
}
