using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON_Ex;

/// <summary>
/// The connection check with the game server: server time, the update the server asks for, and the
/// events running now. Without an answer the game is offline: isConnected is false, time is the
/// device's clock and no event runs.
/// </summary>
public class addon_www : MonoBehaviour
{
    public enum UpdateState { none, soft, hard }

    /// <summary>
    /// A failed check is not retried by a plain Connect for this many seconds.
    /// </summary>
    const float COOLTIME = 60f;
    /// <summary>
    /// Seconds to wait for the server's answer before the check counts as failed.
    /// </summary>
    const float TIMEOUT = 20f;
    const string FUNC_NAME = "getServerInfo";
    const string EVENTS_PATH = "SO/events";

    public bool isConnected { get; private set; }
    public UpdateState updateState { get; private set; }
    /// <summary>
    /// Events the server runs now; empty while offline.
    /// </summary>
    public List<data_events_element> events { get; private set; }
    public data_quest_element events_quest { get; private set; }

    /// <summary>
    /// The running event that sells skins, or null.
    /// </summary>
    public data_events_element events_skin
    {
        get
        {
            return events.Where(el => el.skins != null && el.skins.Count > 0).FirstOrDefault();
        }
    }

    /// <summary>
    /// Server now, kept as the gap between the server's clock and the device's at the last check.
    /// </summary>
    public DateTime time { get { return DateTime.Now + time_offset; } }
    public DateTime date { get { return time.Date; } }

    TimeSpan time_offset = TimeSpan.Zero;
    bool connecting;
    float cooltime_now;
    List<data_events_element> events_all;

    void Awake()
    {
        events = new List<data_events_element>();
    }

    void Update()
    {
        if (cooltime_now > 0)
        {
            cooltime_now -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Checks the connection in the background. By default it does nothing while connected or while
    /// a failed check cools down: forceConnect checks again even when connected, force ignores the
    /// cooldown. A check already running is never doubled.
    /// </summary>
    public void Connect(bool forceConnect = false, bool force = false)
    {
        if (connecting)
        {
            return;
        }
        if (isConnected && !forceConnect)
        {
            return;
        }
        if (cooltime_now > 0 && !force)
        {
            return;
        }

        Start_Check();
    }

    /// <summary>
    /// Waits for a check, starting one unless one is running, then alerts when asked and offline.
    /// </summary>
    public IEnumerator IE_Connect(bool showAlert)
    {
        if (!connecting)
        {
            Start_Check();
        }
        while (connecting)
        {
            yield return null;
        }

        if (showAlert && !isConnected)
        {
            ui.ins.alert.alert("alert_ralvaren_needConnect", true);
        }
    }

    /// <summary>
    /// The check runs on this object, so it ends even when the caller that waits for it stops.
    /// </summary>
    void Start_Check()
    {
        connecting = true;
        StartCoroutine(IE_Check());
    }

    IEnumerator IE_Check()
    {
        bool answered = false;
        int status = 0;
        string body = null;

        JSONNode json = new JSONClass();
        json["version"].AsFloat = Main.ins.BuildOptions.Version;

        addon.ins.ralvaren.Post(0, FUNC_NAME, json.ToString(), (response_status_code, www_data) => {
            status = response_status_code;
            body = www_data;
            answered = true;
        });

        float time_wait = 0;
        while (!answered && time_wait < TIMEOUT)
        {
            time_wait += Time.deltaTime;
            yield return null;
        }

        JSONNode res = null;
        if (answered && status == 200 && !string.IsNullOrEmpty(body))
        {
            res = JSONNode.Parse(body);
        }

        if (res != null && res["success"].AsBool)
        {
            Set_Online(res);
        }
        else
        {
            MyDebug.Log("addon_www : offline, status " + status);
            Set_Offline();
        }

        connecting = false;

        if (player.isLoaded)
        {
            Refresher.UI.Invoke();
        }
    }

    /// <summary>
    /// The answer holds time (Unix seconds, UTC), version_min and version_latest (the build below
    /// version_min must update, below version_latest may), events (asset names) and quest (the event
    /// quest's name, or empty).
    /// </summary>
    void Set_Online(JSONNode res)
    {
        DateTime server_now = DateTimeOffset.FromUnixTimeSeconds((long)res["time"].AsDouble).LocalDateTime;
        time_offset = server_now - DateTime.Now;

        float version = Main.ins.BuildOptions.Version;
        if (res["version_min"] != null && version < res["version_min"].AsFloat)
        {
            updateState = UpdateState.hard;
        }
        else if (res["version_latest"] != null && version < res["version_latest"].AsFloat)
        {
            updateState = UpdateState.soft;
        }
        else
        {
            updateState = UpdateState.none;
        }

        if (events_all == null)
        {
            events_all = Resources.LoadAll(EVENTS_PATH, typeof(data_events_element)).Cast<data_events_element>().ToList();
        }
        List<data_events_element> events_now = new List<data_events_element>();
        for (int i = 0; i < res["events"].Count; i++)
        {
            string name = res["events"][i].Value;
            data_events_element element = events_all.Where(el => el.name == name).FirstOrDefault();
            if (element != null && !events_now.Contains(element))
            {
                events_now.Add(element);
            }
        }
        events = events_now;

        string quest = res["quest"].Value;
        events_quest = string.IsNullOrEmpty(quest) ? null : data.ins.quest.Get_Quest_Element(quest, true);

        isConnected = true;
        cooltime_now = 0;
    }

    void Set_Offline()
    {
        time_offset = TimeSpan.Zero;
        updateState = UpdateState.none;
        events = new List<data_events_element>();
        events_quest = null;

        isConnected = false;
        cooltime_now = COOLTIME;
    }
}
