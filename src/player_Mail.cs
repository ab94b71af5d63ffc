/*
 * Holds the player's mailbox, a list of messages each carrying a single currency reward, and
 * stores it as an array in the shared player JSON through the Refresher Save and Load events. Add
 * queues a message dated today. Use pays the reward out through the currency system and removes
 * the message, unless that currency is already full.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON_Ex;

public class player_mail : MonoBehaviour
{
    #region VAR
    // 메일 리스트.
    public List<player_mail_element> list = new List<player_mail_element>();
    #endregion
    #region MAIN
    #region FUNC
    private void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }
    void Load()
    {
        // Rebuilt from scratch on every load. A save with no mail key leaves the box empty.
        list = new List<player_mail_element>();
        if (player.ins.json["mail"] != null)
        {
            for (int i = player.ins.json["mail"].Count, n = 0; n < i; n++)
            {
                list.Add(new player_mail_element(player.ins.json["mail"][n]));
            }
        }
    }
    void Save()
    {
        int count = list.Count;
        // Replaces the stored array with a fresh one on every save, so mail already claimed does
        // not come back on the next load.
        player.ins.json["mail"] = new JSONArray();
        if (count > 0)
        {
            for(int i=0;i< count; i++)
            {
                player.ins.json["mail"].Add(list[i].toJson());
            }
        }

    }


    // 메일함에 메일 추가.
    public void Add(CurNumPair reward, string text)
    {
        // Stamps only the date part, with the time of day at midnight.
        list.Add(new player_mail_element(reward, text, DateTime.Today));
    }
    // 메일 수령.
    public void Use(player_mail_element element, Vector3? effect_pos, bool isWorldPos)
    {
        // Ignores messages that are not in this list, so the same message cannot be claimed twice.
        if (!list.Contains(element)) return;
        // When the reward's currency is already full, the message is kept so it can be claimed
        // later. Nothing is paid out.
        if (player.ins.currency.Get_dic(element.reward.currency.name).isFull)
        {
            ui.ins.alert.alert("alert_addon_iap_full", true);
            return;
        }
        // The mail_overflow text is handed to Add_Mail along with the reward.
        player.ins.currency.Add_Mail(element.reward, effect_pos, isWorldPos, stringFormat.get_language("mail_overflow"));
        list.Remove(element);
        Refresher.UI.Invoke();
    }
    #endregion
    #region FUNC_SUB
    #endregion
    #endregion
}
public class player_mail_element
{
    #region VAR
    // 메일 보상.
    public CurNumPair reward;
    // 메일 내용.
    public string text;
    // 메일 받은 시간.
    public DateTime time;
    #endregion
    #region MAIN
    #region Json
    public player_mail_element(JSONNode json)
    {
        // A default reward is used when the saved message has none.
        reward = new CurNumPair();
        if (json["reward"] != null)
        {
            reward = new CurNumPair(data.ins.currecny.Get_Dic(json["reward"]["cur"].Value), json["reward"]["num"].AsDouble);
        }

        if (json["text"] != null)
            text = json["text"].Value;

        if (json["time"] != null)
            time = DateTime.FromOADate(json["time"].AsDouble);
        else time = DateTime.Now;
    }
    public player_mail_element(CurNumPair reward, string text, DateTime time)
    {
        this.reward = reward;
        this.text = text;
        this.time = time;
    }
    public JSONNode toJson()
    {
        JSONNode o = new JSONClass();
        if(text != null)
            o["text"] = text;

        o["time"].AsDouble = time.ToOADate();
        // The reward is written with its currency name under "cur", which is the same key the JSON
        // constructor reads it back from.
        if (reward != null)
        {
            o["reward"]["cur"] = reward.currency.name;
            o["reward"]["num"].AsDouble = reward.num;

        }
        return o;
    }
    #endregion
    #endregion
}
