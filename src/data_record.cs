/*
 * Loads every record asset under Resources/SO/record into a name-keyed dictionary. Set_Dic must
 * run before Get_Dic, which returns null for unknown names. When two assets share a name, the
 * first one loaded is kept.
 */
using System.Collections.Generic;
using UnityEngine;

public class data_record
{
    public System.Collections.Generic.Dictionary<string, data_record_element> dic { get; private set; }

    public void Set_Dic()
    {
        Object[] list = Resources.LoadAll("SO/record", typeof(data_record_element));

        dic = new Dictionary<string, data_record_element>();

        foreach (Object obj in list)
        {
            data_record_element item = (data_record_element)obj;
            if (!dic.ContainsKey(item.name))
            {
                dic.Add(item.name, item);
            }
        }
    }

    public data_record_element Get_Dic(string name)
    {
        if (!dic.ContainsKey(name))
        {
            return null;
        }

        return dic[name];
    }
}
