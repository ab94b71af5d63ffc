using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A server-run event. Its currency and skins point at it (event_need, events), so they are
/// found from them rather than listed twice.
/// </summary>
[System.Serializable]
public class data_events_element : ScriptableObject
{
    /// <summary>
    /// The window opened for the event.
    /// </summary>
    public GameObject prefab_ui;
    /// <summary>
    /// Price of one event skin, in the event currency.
    /// </summary>
    public int skin_price;

    /// <summary>
    /// The currency whose event_need is this event, or null.
    /// </summary>
    public data_currency_element currency
    {
        get
        {
            return data.ins.currecny.dic.Values.Where(c => c.event_need == this).FirstOrDefault();
        }
    }

    public List<data_skin_element> skins
    {
        get
        {
            return data.ins.skin.list.Where(s => s.events == this).ToList();
        }
    }
}
