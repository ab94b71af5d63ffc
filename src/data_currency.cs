/*
 * Loads every currency asset under SO/currency into a dictionary keyed by name, with lookups by
 * full asset name and shortcut properties for the fixed currencies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Currency assets keyed by asset name ("cur_gold"); on a duplicate name the first asset is kept.
/// </summary>
public class data_currency
{
    public Dictionary<string, data_currency_element> dic { get; private set; }

    /// <summary>
    /// Each call replaces dic with a fresh dictionary rather than adding to the old one.
    /// </summary>
    public void Set_Dic()
    {
        Object[] objs = Resources.LoadAll("SO/currency", typeof(data_currency_element));
        dic = new Dictionary<string, data_currency_element>();

        foreach (Object o in objs)
        {
            data_currency_element item = (data_currency_element)o;
            // Dictionary.Add throws on a repeated key, so this guard skips any later asset that
            // shares a name.
            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }
    }

    /// <summary>
    /// The default string comparer is case-sensitive, so a name that differs only in case returns
    /// null; calling this before Set_Dic throws, because dic is still null.
    /// </summary>
    public data_currency_element Get_Dic(string name)
    {
        if (dic.ContainsKey(name))
        {
            return dic[name];
        }

        return null;
    }

    /// <summary>
    /// Each shortcut looks up its full prefixed name on every read, for example gem reads
    /// "cur_gem", and returns null when that asset is missing.
    /// </summary>
    public data_currency_element gem { get { return Get_Dic("cur_gem"); } }
    public data_currency_element diamond { get { return Get_Dic("cur_diamond"); } }
    public data_currency_element potion { get { return Get_Dic("cur_potion"); } }
    public data_currency_element mana { get { return Get_Dic("cur_mana"); } }
    public data_currency_element mastery { get { return Get_Dic("cur_mastery"); } }
    public data_currency_element amber { get { return Get_Dic("cur_amber"); } }
    public data_currency_element autosell { get { return Get_Dic("cur_autosell"); } }
    public data_currency_element essence { get { return Get_Dic("cur_essence"); } }
}
