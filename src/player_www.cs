using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON_Ex;

/// <summary>
/// Rewards and offers timed by the server's clock (addon.ins.www.time): the daily reward, the VIP
/// daily reward, the special store's skin lineup with its refill time, and the bought buff. Also
/// keeps the last notice gift received. Dated rewards need the server, so they wait while offline.
/// </summary>
public class player_www : MonoBehaviour
{
    /// <summary>
    /// Skins shown in the special store at once.
    /// </summary>
    public const int STORE_NUM = 3;
    /// <summary>
    /// Seconds between store refills.
    /// </summary>
    public const double STORE_TIME = 6 * 60 * 60;

    public List<CurNumPair> reward_daily;
    public List<CurNumPair> reward_daily_vip;

    public DateTime daily_date { get; private set; }
    public DateTime daily_vip_date { get; private set; }
    /// <summary>
    /// VIP daily rewards received so far; VIP skins unlock at set counts.
    /// </summary>
    public ObscuredInt daily_date_num { get; private set; }

    public List<data_skin_element> skin_store { get; private set; }
    public DateTime store_time_next { get; private set; }

    DateTime buff_time_end;

    public ObscuredInt last_gift_received;

    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
        Refresher.Sec.AddListener(Refresh_Sec);
    }

    void Load()
    {
        JSONNode json = player.ins.json["www"];

        daily_date = load_date(json["daily_date"]);
        daily_vip_date = load_date(json["daily_vip_date"]);
        daily_date_num = json["daily_date_num"].AsInt;
        store_time_next = load_date(json["store_time_next"]);
        buff_time_end = load_date(json["buff_time_end"]);
        last_gift_received = json["last_gift_received"].AsInt;

        skin_store = new List<data_skin_element>();
        for (int i = 0; i < json["skin_store"].Count; i++)
        {
            string name = json["skin_store"][i].Value;
            data_skin_element skin = data.ins.skin.list.Where(el => el.name == name).FirstOrDefault();
            if (skin != null)
                skin_store.Add(skin);
        }
    }

    void Save()
    {
        JSONNode json = new JSONClass();

        json["daily_date"] = save_date(daily_date);
        json["daily_vip_date"] = save_date(daily_vip_date);
        json["daily_date_num"].AsInt = daily_date_num;
        json["store_time_next"] = save_date(store_time_next);
        json["buff_time_end"] = save_date(buff_time_end);
        json["last_gift_received"].AsInt = last_gift_received;

        JSONNode store = new JSONArray();
        foreach (data_skin_element skin in skin_store)
            store.Add(skin.name);
        json["skin_store"] = store;

        player.ins.json["www"] = json;
    }

    static DateTime load_date(JSONNode node)
    {
        DateTime ret;
        if (node == null || !DateTime.TryParse(node.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out ret))
            return DateTime.MinValue;
        return ret;
    }

    static string save_date(DateTime date)
    {
        return date.ToString("o", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Refills the store once its time has come, checked against the server's clock.
    /// </summary>
    void Refresh_Sec()
    {
        if (!addon.ins.www.isConnected)
            return;

        if (addon.ins.www.time >= store_time_next)
        {
            Refill_store();
            Refresher.UI.Invoke();
        }
    }

    // Daily
    public bool can_daily_reward
    {
        get { return addon.ins.www.isConnected && daily_date < addon.ins.www.date; }
    }

    public bool can_daily_vip_reward
    {
        get { return addon.ins.www.isConnected && player.ins.currency.vip.num > 0 && daily_vip_date < addon.ins.www.date; }
    }

    public void Get_daily_reward(Vector3 effect_pos)
    {
        if (!can_daily_reward)
            return;

        daily_date = addon.ins.www.date;
        player.ins.currency.Adds_Mail(reward_daily, effect_pos, false, stringFormat.get_language("mail_shop_overflow"));

        Refresher.UI.Invoke();
    }

    /// <summary>
    /// Each VIP reward uses one VIP day.
    /// </summary>
    public void Get_daily_vip_reward(Vector3 effect_pos)
    {
        if (!can_daily_vip_reward)
            return;

        player.ins.currency.vip.Use(1);
        daily_vip_date = addon.ins.www.date;
        daily_date_num++;
        player.ins.currency.Adds_Mail(reward_daily_vip, effect_pos, false, stringFormat.get_language("mail_shop_overflow"));

        Refresher.UI.Invoke();
    }

    // Store
    /// <summary>
    /// Skins the store can still offer: diamond-priced, not event or shop-barred, not yet owned.
    /// </summary>
    public List<data_skin_element> Get_store_skin_target()
    {
        return data.ins.skin.list.Where(el => !el.prevent_shop
                                           && el.events == null
                                           && el.price != null
                                           && el.price.currency == data.ins.currecny.diamond
                                           && !player.ins.skin.dic[el.type].Contains(el)).ToList();
    }

    /// <summary>
    /// Draws a new lineup from the targets; a skin bought meanwhile stays shown until the next refill.
    /// </summary>
    void Refill_store()
    {
        List<data_skin_element> targets = Get_store_skin_target();
        skin_store = new List<data_skin_element>();
        while (skin_store.Count < STORE_NUM && targets.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, targets.Count);
            skin_store.Add(targets[index]);
            targets.RemoveAt(index);
        }

        store_time_next = addon.ins.www.time.AddSeconds(STORE_TIME);
    }

    // Buff
    /// <summary>
    /// Adds to a running buff, or starts one now.
    /// </summary>
    public void Add_Buff(double sec)
    {
        DateTime now = addon.ins.www.time;
        if (buff_time_end < now)
            buff_time_end = now;
        buff_time_end = buff_time_end.AddSeconds(sec);
    }

    public bool Check_Buff()
    {
        return addon.ins.www.time < buff_time_end;
    }

    // Ads
    /// <summary>
    /// A rewarded ad can be offered while the server answers, no update is forced and no ad is up.
    /// </summary>
    public bool Can_Get_Ads()
    {
        return addon.ins.www.isConnected
            && addon.ins.www.updateState != addon_www.UpdateState.hard
            && !addon.ins.ads.showing;
    }
}
