/*
 * Tracks a count and a reward rank for each record code and stores them under "record" in the
 * player JSON. Awake ties Load and Save to the Refresher events, and Load must run before the
 * other members because it creates dic. Add_num raises a count, Can_reward and Get_reward_progress
 * compare it with the need for the current rank, and Add_reward spends that need, pays the reward
 * and moves up a rank.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON_Ex;
using CodeStage.AntiCheat.ObscuredTypes;

public class player_record : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

    public Dictionary<string, player_record_element> dic { get; protected set; }

    /// <summary>
    /// True as soon as any entry can claim a reward; false when none can or dic is empty.
    /// </summary>
    public bool Has_Can_reward { get {
            foreach (var key in dic.Keys)
            {
                if (dic[key].Can_reward)
                    return true;
            }
            return false;
        } }

    public void Load()
    {
        // Keys come from the data table, not the save, so saved codes missing from the table are
        // dropped and new table codes start with a zero count and rank.
        dic = new Dictionary<string, player_record_element>();
        foreach (var key in data.ins.record.dic.Keys)
        {
            if (player.ins.json["record"][key] != null)
                dic.Add(key, new player_record_element(key, player.ins.json["record"][key]));
            else
                dic.Add(key, new player_record_element(key, null));
        }
    }

    public void Save()
    {
        JSONNode record_json = new JSONClass();
        foreach (var element in dic)
        {
            record_json[element.Key]["num"].AsInt = element.Value.num;
            record_json[element.Key]["rank"].AsInt = element.Value.rank;
        }
        player.ins.json["record"] = record_json;
    }

    public void Add_num(string code, int num = 1)
    {
        if (!dic.ContainsKey(code))
            return;

        // The quest task gets the full amount, even when the clamp below throws part of it away.
        player.ins.quest.Add_Task(code, num);

        // The count is clamped to 0..reward_need_max, so num 8 plus 5 with a maximum of 10 stores
        // 10.
        dic[code].num = Mathf.Clamp(dic[code].num + num, 0, dic[code].element.reward_need_max);
    }
    public player_record_element Get_Dic(string code)
    {
        if (!dic.ContainsKey(code))
            return null;

        return dic[code];
    }
    public int Get_num(string code)
    {
        if (!dic.ContainsKey(code))
        {
            MyDebug.print("No record code");
            return 0;
        }

        return (int)dic[code].num;
    }
}

public class player_record_element
{
    public ObscuredInt num;

    public player_record_element(string element_name, JSONNode json)
    {
        // When the name is not in the table, element stays unset and num and rank stay zero.
        if (!data.ins.record.dic.ContainsKey(element_name))
            return;

        element = data.ins.record.dic[element_name];
        if (json != null)
        {
            num = json["num"].AsInt;
            rank = json["rank"].AsInt;
        }
    }

    public data_record_element element { get; private set; }
    public ObscuredInt rank{ get; private set; }

    public bool isZero { get { return num == 0 && rank == 0; } }

    public float Get_reward_progress
    {
        get
        {
            // A negative need means no further reward and shows as full progress; otherwise num 3
            // against a need of 12 gives 0.25.
            int need = element.reward_need_now(rank);
            if (need < 0)
                return 1;
            return Mathf.Clamp01((float)num / need);
        }
    }

    public bool Can_reward
    {
        get
        {
            int need = element.reward_need_now(rank);
            if (need < 0)
                return false;
            return num >= need;
        }
    }

    public void Add_reward(Vector3 effect_pos)
    {
        if (!Can_reward)
            return;

        // Only the need is spent, so num 15 with a need of 10 keeps 5 toward the next rank; the
        // reward is read with the rank before the increment.
        num -= element.reward_need_now(rank);
        player.ins.currency.Add(element.reward_now(rank), effect_pos, false);
        rank++;
        Refresher.UI.Invoke();
    }
}
