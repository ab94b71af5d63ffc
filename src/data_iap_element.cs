using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class data_iap_element : ScriptableObject
{
    public const string PREFIX = "iap_";

    /// <summary>
    /// Price in KRW, sent to the server and to analytics.
    /// </summary>
    public int price;
    public List<CurNumPair> reward;
    /// <summary>
    /// A product that can be bought only once per player.
    /// </summary>
    public bool buy_once;

    /// <summary>
    /// The store id.
    /// </summary>
    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }

    public bool isPurchasable
    {
        get
        {
            return !buy_once || !player.ins.iap.bought_item(this);
        }
    }

    public string localizedPriceString
    {
        get
        {
            return addon.ins.iap.localizedPriceString(name_withoutPrefix);
        }
    }
}
