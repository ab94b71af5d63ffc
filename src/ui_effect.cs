/*
 * Flies currency and item icons from a start point to a fixed on-screen destination, using a pool
 * of pre-instantiated ui_effect_cell objects. The Play overloads pick the destination Transform
 * and how many icons to launch, each icon as its own IE_Play coroutine. IE_Play takes the first
 * pooled cell, moves it into cell_using and starts its animation, and the cell hands itself back
 * through Set_using_to_pool when done. The doing flag lets only one coroutine at a time take a
 * cell, and coroutines wait while the pool is empty. Everything is skipped when the addon's
 * item_effect setting is off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ui_effect : MonoBehaviour
{
    #region "屬性"
    public int play_max;
    public int pool_max;
    private bool doing = false;

    private List<ui_effect_cell> cell_pool = new List<ui_effect_cell>();
    private List<ui_effect_cell> cell_using = new List<ui_effect_cell>();

    public GameObject prefab;
    public RectTransform canvasRect;
    public Transform pos_currency;
    public Transform pos_gold;
    public Transform pos_gem;
    public Transform pos_mana;
    public Transform pos_item;
    public Transform pos_skin;
    public Transform pos_mastery;
    public Transform pos_amber;
    public Transform pos_trace;
    public Transform pos_event;
    public Transform pos_shop;
    public Transform pos_junk;
    public Transform pos_dimension;
    public Transform pos_automove;

    #endregion
    #region "初始化"
    void Awake()
    {
        // pool_max cells are created up front under this object; Set_using_to_pool keeps the pool
        // from growing past that count.
        for (int i = 0; i < pool_max; i++)
        {
            GameObject cell = Instantiate(prefab);
            cell.transform.SetParent(transform, false);
            cell_pool.Add(cell.GetComponent<ui_effect_cell>());
        }
    }

    #endregion

    #region "事件方程式"
    public void Play(data_currency_element currency, double num, Vector3 pos_start, bool isWorldPos)
    {
        Vector3 pos_end = pos_currency.position;

        // Potion and mana share the mana target, and any currency with an event_need goes to the
        // event target before the name checks below. Essence shares the amber target, any name
        // containing "junk" uses the junk target, and unmatched names fall back to pos_currency.
        if (currency.name == "cur_potion" || currency.name == "cur_mana")
        {
            pos_end = pos_mana.position;
        }
        else if (currency.event_need != null)
        {
            pos_end = pos_event.position;
        }
        else if (currency.name == "cur_gold")
        {
            pos_end = pos_gold.position;
        }
        else if (currency.name == "cur_gem")
        {
            pos_end = pos_gem.position;
        }
        else if (currency.name == "cur_mastery")
        {
            pos_end = pos_mastery.position;
        }
        else if (currency.name == "cur_amber")
        {
            pos_end = pos_amber.position;
        }
        else if (currency.name == "cur_essence")
        {
            pos_end = pos_amber.position;
        }
        else if (currency.name == "cur_trace")
        {
            pos_end = pos_trace.position;
        }
        else if (currency.name == "cur_diamond")
        {
            pos_end = pos_shop.position;
        }
        else if (currency.name == "cur_dimension")
        {
            pos_end = pos_dimension.position;
        }
        else if (currency.name == "cur_autosell")
        {
            pos_end = pos_automove.position;
        }
        else if (currency.name.Contains("junk"))
        {
            pos_end = pos_junk.position;
        }

        // The amount is floored first, so a fractional gain below 1 launches no icons.
        num = System.Math.Floor(num);
        
        if(currency == player.ins.currency.gold.element)
        {
            // Gold is turned into an icon count relative to Get_gold for the character's level: if
            // that returned 500, a gain of 1234 gives 1234 / 500 × 10 = 24.68, rounded up to 25
            // icons.
            num = System.Math.Ceiling(num / data.ins.setting.Get_gold((int)player.ins.character.lv)*10);
        }

        // The cap keeps a large gain from starting more coroutines than play_max.
        if (num > play_max)
        {
            num = play_max;
        }

        for (int i = 0; i < num; i++)
        {
            StartCoroutine(IE_Play(currency.icon, pos_start, pos_end, isWorldPos));
        }
    }
    public void Play(data_item_element item, Vector3 pos_start, bool isWorldPos)
    {
        Vector3 pos_end = pos_item.position;

        StartCoroutine(IE_Play(item.icon, pos_start, pos_end, isWorldPos));
    }
    public void Play(data_skin_element skin, Vector3 pos_start, bool isWorldPos)
    {
        Vector3 pos_end = pos_skin.position;

        StartCoroutine(IE_Play(skin.icon, pos_start, pos_end, isWorldPos));
    }
    public void Play(data_relic_element relic, int num,Vector3 pos_start, bool isWorldPos)
    {
        if (num > play_max)
        {
            num = play_max;
        }
        // Relics fly to the gem target, one icon per unit up to play_max.
        Vector3 pos_end = pos_gem.position;
        
        for (int i = 0; i < num; i++)
        {
            StartCoroutine(IE_Play(relic.icon, pos_start, pos_end, isWorldPos));
        }
    }
    public void Play(Sprite icon, Vector3 pos_start, Vector3 pos_end,bool isWorldPos)
    {
        StartCoroutine(IE_Play(icon, pos_start, pos_end, isWorldPos));
    }

    #endregion

    #region "輔助方程式"
    IEnumerator IE_Play(Sprite icon, Vector3 pos_start, Vector3 pos_end, bool isWorldPos)
    {
        if (!addon.ins.setting.item_effect)
        {
            yield break;
        }

        // Coroutines queue here, each polling once per frame until the flag is free.
        while (doing)
        {
            yield return null;
        }
        doing = true;
        yield return null;
        // While waiting for a returned cell this coroutine still holds doing, so every other
        // pending icon waits behind it.
        while (cell_pool.Count == 0)
        {
            yield return null;
        }
        if (isWorldPos)
        {
            pos_start = Get_WorldToPos(pos_start);
        }
        cell_pool[0].gameObject.SetActive(true);
        cell_pool[0].Play(icon, pos_start, pos_end);
        cell_using.Add(cell_pool[0]);
        cell_pool.RemoveAt(0);
        doing = false;
    }
    Vector3 Get_WorldToPos(Vector3 pos_world)
    {
        pos_world = Camera.main.WorldToViewportPoint(pos_world);
        // The viewport point (0 to 1) is scaled to canvas pixels and the canvas scale, then offset
        // by this object's position: viewport (0.5, 0.5) on a 1080×1920 canvas at scale 0.5 gives
        // (270, 480) plus transform.position.
        pos_world.x = pos_world.x * canvasRect.rect.width;
        pos_world.y = pos_world.y * canvasRect.rect.height;
        pos_world *= canvasRect.localScale.x;
        pos_world += transform.position;
        return pos_world;
    }

    /// <summary>
    /// A finished cell is destroyed if the pool is already full. Otherwise it is hidden and moved
    /// back only if it is listed in cell_using, so it can never be added to the pool twice.
    /// </summary>
    public void Set_using_to_pool(ui_effect_cell cell)
    {
        if (cell_pool.Count >= pool_max)
        {
            Destroy(cell.gameObject);
            return;
        }

        cell.gameObject.SetActive(false);
        if (!cell_using.Contains(cell))
        {
            return;
        }
        cell_using.Remove(cell);
        cell_pool.Add(cell);
    }

    #endregion

    #region "type"
    public enum Type
    {
        currency,item
    }

    #endregion
}
