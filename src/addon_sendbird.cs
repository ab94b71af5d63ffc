/*
 * Keeps a SendBird chat session for one room and keeps a local list of blocked senders, feeding
 * incoming lines into a capped message list. Connect logs in, joins a channel and registers the
 * event handlers before opening the socket; received messages are split on '<' into room, nickname
 * and text, filtered by the ban list, and added through Add_Text. Send builds the same
 * '<'-separated form, so both ends share that layout. A coroutine samples network reachability
 * every ten seconds and drops the session when it changes. The ban list is loaded from PlayerPrefs
 * at start and written back on pause and quit.
 */
using SendBird;
using SendBird.Model;
using SimpleJSON_Ex;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class addon_sendbird : MonoBehaviour {

    private const string APP_ID = "YOUR_SENDBIRD_APP_ID";
    public const string KOREAN = "korean_android";
    public const string KOREAN_EVENT = "korean_event";
    public const string GMONLY = "<GMONLY>";

    /// <summary>
    /// The user id comes from the social addon on every read, so Connect sees its current value.
    /// </summary>
    [HideInInspector]
    public string id { get { return addon.ins.social.id; } }
    /// <summary>
    /// Set by the OnConnect handler and cleared by Disconnect, so it is null while no session is
    /// open.
    /// </summary>
    public Channel channel { get; private set; }
    public string room { get; private set; }

    /// <summary>
    /// Six-digit anonymous id used as the nickname in the QNA room; it is drawn anew on each
    /// Connect to that room.
    /// </summary>
    public int randomId = 0;
    private const string QNA = "#QNA";

    public List<addon_sendbird_ban> list_ban = new List<addon_sendbird_ban>();
    /// <summary>
    /// Add_Ban refuses new entries once this many are stored.
    /// </summary>
    private int list_ban_max = 100;

    /// <summary>
    /// Add_Text trims the oldest entries so the list never holds more than this many lines.
    /// </summary>
    public int list_message_max = 0;
    [HideInInspector]
    public List<addon_sendbird_message> list_message = new List<addon_sendbird_message>();

    private void Start() {
        Load();

        StartCoroutine(checkNetworkConnection());
    }

    private void OnApplicationQuit() {
        Save();
        Disconnect();
    }

    private void OnApplicationPause(bool isPaused) {
        if (isPaused == true) {
            Save();
        }
    }

    /// <summary>
    /// Reads the "sendbird_ban" key as a JSON array of objects and rebuilds the list from scratch;
    /// an empty or missing key leaves the list empty.
    /// </summary>
    private void Load() {
        string json = PlayerPrefs.GetString("sendbird_ban");
        list_ban = new List<addon_sendbird_ban>();
        if (string.IsNullOrEmpty(json) == false) {
            JSONNode q = JSONNode.Parse(json);
            for ( int i = 0, imax = q.Count; i < imax; ++i ) {
                list_ban.Add(new addon_sendbird_ban(q[i]));
            }
        }
    }

    /// <summary>
    /// Serializes the ban list as a JSON array under the key Load reads; index -1 on a JSONArray
    /// appends an element.
    /// </summary>
    private void Save() {
        JSONNode q = new JSONArray();
        for ( int i = 0, imax = list_ban.Count; i < imax; ++i ) {
            q[-1] = list_ban[i].toJson;
        }
        PlayerPrefs.SetString("sendbird_ban", q.ToString());
    }

    public bool isConnecting { get; private set; }
    public bool isConnected { get; private set; }
    
    /// <summary>
    /// Returns without connecting when the KOREAN channel has no room, or when the user id or
    /// nickname is empty. The handler must be set before SendBirdSDK.Connect so the connect and
    /// message events reach this object.
    /// </summary>
    public void Connect(string room, string channel) {
        if ( channel == KOREAN ) {
            if ( string.IsNullOrEmpty(room) ) {
                return;
            }
        }
        if ( string.IsNullOrEmpty( id ) ) {
            return;
        }
        if ( string.IsNullOrEmpty(addon.ins.social.nickname) ) {
            return;
        }

        this.room = room;
        // create random 6 Digit for anonymous chatting
        if (room == QNA) {
            // Random.Range with ints excludes the upper bound, giving 0 to 999999; Send pads it,
            // so 42 becomes "000042".
            randomId = Random.Range(0, 1000000);
        }

        SendBirdSDK.Init(APP_ID);
        SendBirdSDK.Login(id, addon.ins.social.nickname);
        SendBirdSDK.Join(channel);
        SendBirdEventHandler tmpEventHandler = new SendBirdEventHandler();
        tmpEventHandler.OnConnect += (object sender, OnConnectEventArgs e) => {
            // A new session starts with an empty message list, so lines from an earlier room do
            // not stay visible.
            list_message.Clear();
            this.channel = e.Channel;
            MyDebug.print(this.channel.url);
            if ( this.channel.url == KOREAN_EVENT ) {
                Add_Text(string.Format("<blue>{0}</blue> {1}", this.channel.name, stringFormat.get_language("connected")));
            } else {
                Add_Text(string.Format("<blue>{0}</blue> {1}", room, stringFormat.get_language("connected")));
            }

            isConnected = true;
            isConnecting = false;
            // Makes the next network check take a fresh reachability sample instead of comparing
            // against one taken before this connection.
            networkState_passCheck = true;
        };

        tmpEventHandler.OnError += (object sender, OnErrorEventArgs e) => {
            if (e.Exception != null) {
                Add_Text(e.Exception.StackTrace);
            }
            isConnected = false;
            isConnecting = false;
        };

        tmpEventHandler.OnChannelLeft += (object sender, ChannelEventArgs e) => {
            Disconnect();
        };

        tmpEventHandler.OnMessageReceived += OnMessageRecieved;

        tmpEventHandler.OnBroadcastMessageReceived += (object sender, MessageModelEventArgs e) => {
            BroadcastMessage q = e.Message as BroadcastMessage;
            Add_Text(string.Format("<green>{0}</green>", q.message));
        };

        tmpEventHandler.OnSystemMessageReceived += (object sender, MessageModelEventArgs e) => {
            if (this.channel.url == KOREAN_EVENT) {
                SystemMessage q = e.Message as SystemMessage;
                Add_Text(string.Format("<green>{0}</green>", q.message));
            }
        };
        tmpEventHandler.OnAllDataReceived += (object sender, AllDataReceivedEventArgs e) => {
        };
        tmpEventHandler.OnMessageDelivery += (object sender, MessageDeliveryEventArgs e) => {
        };

        SendBirdSDK.SetEventHandler(tmpEventHandler);

        this.isConnecting = true;
        SendBirdSDK.Connect();
    }

    /// <summary>
    /// Calls the SDK only while a session is open or opening, but always resets the flags, room and
    /// channel, so it can be called repeatedly.
    /// </summary>
    public void Disconnect() {
        if (isConnected || isConnecting) {
            SendBirdSDK.Disconnect();
            Add_Text("Disconnected");
        }

        isConnecting = false;
        isConnected = false;
        room = string.Empty;
        channel = null;
    }

    public void Send(string message) {
        // '<' is the field separator in the wire format, so it is replaced in user text to keep
        // the split on the receiving side aligned.
        message = message.Replace('<', ' ');

        string nickname = addon.ins.social.nickname;
        if ( room == QNA ) {
            nickname = randomId.ToString("000000");
        }
        // KOREAN_EVENT messages carry "nickname<text" and KOREAN messages carry
        // "room<nickname<text", e.g. "roomA<Bob<hi"; any other channel url sends nothing.
        if (channel.url == KOREAN_EVENT) {
            SendBirdSDK.SendMessage(string.Format("{0}<{1}", nickname, message));
        } else if ( channel.url == KOREAN ) {
            SendBirdSDK.SendMessage(string.Format("{0}<{1}<{2}", room, nickname, message));
        }
    }

    /// <summary>
    /// Banned sender ids are dropped before any parsing.
    /// </summary>
    public void OnMessageRecieved(object sender, MessageModelEventArgs e) {
        Message a = e.Message as Message;
        string id = a.GetSenderId();
        if ( Has_Ban(id) ) {
            return;
        }

        if (channel.url == KOREAN) {
            // "roomA<Bob<hi" splits into ["roomA","Bob","hi"]; a line with no '<' is shown only
            // when the sender name is GMONLY.
            string[] t = a.message.Split('<');
            if (t.Length <= 1) {
                if (a.sender.name == GMONLY) {
                    Add_Text(string.Format("<green>{0}</green>", a.message), string.Empty, string.Empty);
                }
            } else {
                // Only lines tagged with the current room and carrying all three fields are shown;
                // others on the shared channel are ignored.
                if (room == t[0] && t.Length > 2) {
                    if (a.sender.name == GMONLY) {
                        Add_Text(string.Format("<green>{0}</green>", t[2]), string.Empty, string.Empty);
                    } else {
                        string s = t[1];
                        Add_Text(string.Format("<blue>{0}:</blue> {1}", s, t[2]), id, s);
                    }
                }
            }
        } else if (channel.url == KOREAN_EVENT) {
            if (a.sender.name == GMONLY) {
                Add_Text(string.Format("<green>{0}</green>", a.message), string.Empty, string.Empty);
            } else {
                string[] t = a.message.Split('<');
                if (t.Length <= 1) {
                    return;
                }

                // Stores the sender id and nickname with the line, unlike system lines that store
                // empty strings.
                Add_Text(string.Format("<blue>{0}:</blue> {1}", t[0], t[1]), id, t[0]);
            }
        }
    }

    /// <summary>
    /// Increases on every added line, so a change in this counter means list_message has changed.
    /// </summary>
    public int ver { get; private set; }

    public void Add_Text(string text) {
        Add_Text(text, string.Empty, string.Empty);
    }
    public void Add_Text(string text, string id, string nickname) {
        if ( string.IsNullOrEmpty(text) ) {
            return;
        }
        
        list_message.Add(new addon_sendbird_message(id, nickname, text));
        // With a maximum of 50 and 52 stored lines, n is 2 and the two oldest lines are removed.
        int n = list_message.Count - list_message_max;
        if ( n > 0 ) {
            list_message.RemoveRange(0, n);
        }
        ver++;
    }

    private bool networkState_passCheck = false;
    private NetworkReachability networkState;

    /// <summary>
    /// Every ten seconds, a change in reachability since the last sample drops the session; right
    /// after a connect the sample is only refreshed, so a change from before the connect does not
    /// close it.
    /// </summary>
    private IEnumerator checkNetworkConnection() {
        networkState = Application.internetReachability;

        while ( true ) {
            yield return new WaitForSeconds(10);

            if ( networkState_passCheck ) {
                networkState = Application.internetReachability;
                networkState_passCheck = false;
            } else {
                NetworkReachability tmp_networkState = Application.internetReachability;
                if (networkState != tmp_networkState) {
                    Disconnect();
                }
                networkState = tmp_networkState;
            }
        }
    }

    /// <summary>
    /// Ignores empty ids and duplicates, and shows an alert instead of adding once the list is
    /// full.
    /// </summary>
    public void Add_Ban(string id, string nickname) {
        if ( string.IsNullOrEmpty(id) ) {
            return;
        }
        if ( Has_Ban(id) ) {
            return;
        }

        if ( list_ban.Count >= list_ban_max ) {
            ui.ins.alert.alert("alert_addon_sendbird_ban_max", true);
            return;
        }
        list_ban.Add(new addon_sendbird_ban(id, nickname));
        ui.ins.alert.alert("alert_addon_sendbird_ban", true);
    }

    public void Remove_Ban(string id) {
        foreach ( addon_sendbird_ban i in list_ban ) {
            if ( i.id == id ) {
                // The loop ends right after Remove, so the enumerator is not advanced over a
                // changed list.
                list_ban.Remove(i);
                ui.ins.alert.alert("alert_addon_sendbird_ban_cancel", true);
                Refresher.UI.Invoke();
                break;
            }
        }
    }

    public bool Has_Ban(string id) {
        // An empty id, as stored for system lines, never counts as banned.
        if ( id == string.Empty ) {
            return false;
        }
        foreach ( addon_sendbird_ban i in list_ban ) {
            if ( i.id == id ) {
                return true;
            }
        }
        return false;
    }
}
/// <summary>
/// Persisted ban entry; toJson and the JSONNode constructor use the same "id" and "nickname" keys
/// so Save and Load round-trip.
/// </summary>
[System.Serializable]
public class addon_sendbird_ban {
    public string id;
    public string nickname;

    public addon_sendbird_ban(string id, string nickname) {
        this.id = id;
        this.nickname = nickname;
    }

    public addon_sendbird_ban(JSONNode json) {
        id = json["id"].Value;
        nickname = json["nickname"].Value;
    }

    public JSONNode toJson {
        get {
            JSONNode q = new JSONClass();
            q["id"] = id;
            q["nickname"] = nickname;
            return q;
        }
    }
}
/// <summary>
/// One chat line; id and nickname are empty strings for system, broadcast and GMONLY lines.
/// </summary>
public struct addon_sendbird_message {
    public string id;
    public string nickname;
    public string text;

    public addon_sendbird_message(string id, string nickname, string text) {
        this.text = text;
        this.id = id;
        this.nickname = nickname;
    }
}
