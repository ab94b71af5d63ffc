using UnityEngine;

[System.Serializable]
public class data_currency_element : ScriptableObject
{
    public const string PREFIX = "cur_";

    public Sprite icon;
    public double init;
    public double min;
    public double max;
    /// <summary>
    /// A constant currency keeps one wallet for both dimensions.
    /// </summary>
    public bool constant;
    /// <summary>
    /// Base rank from which the currency is unlocked; 0 means from the start.
    /// </summary>
    public int rank;
    /// <summary>
    /// Set for an event currency: it is unlocked only while this event runs.
    /// </summary>
    public data_events_element event_need;
    public bool ignoreUnlockConditionOnAdd;

    /// <summary>
    /// Checks base_rank, not rank, and the running events for an event currency.
    /// </summary>
    public bool check_currency_unlocked()
    {
        if (player.ins.character.base_rank < rank)
        {
            return false;
        }

        if (event_need != null)
        {
            return addon.ins.www.events != null && addon.ins.www.events.Contains(event_need);
        }

        return true;
    }

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace(PREFIX, string.Empty);
        }
    }

    /// <summary>
    /// The HyperText icon of this currency, e.g. &lt;quad class="gold"&gt;.
    /// </summary>
    public string quad
    {
        get
        {
            return stringFormat.get_quad(name_withoutPrefix);
        }
    }

    /// <summary>
    /// Short big-number text, led by the icon when withIcon is set: 12345 gold gives
    /// "&lt;quad class="gold"&gt; 12.3K".
    /// </summary>
    public string toStringFormat(double num, bool withIcon = true)
    {
        string text = stringFormat.bigNum_toString(num);
        if (withIcon)
        {
            return string.Format("{0} {1}", quad, text);
        }
        return text;
    }
}
