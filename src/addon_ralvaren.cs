/*
 * Talks to a game server over HTTPS. Post encrypts a JSON body with MadCrypt AES, sends it as form
 * fields and stores the caller's callback under the request id the HTTPS singleton returns; Result
 * decrypts successful replies and hands them to that callback. Get fetches the unencrypted notice
 * file through Result_Notice. Cloud save and load, coupons, mail and the ban check all build on
 * Post and share the json field, while Update runs the ban, mail and notice checks on a cooldown.
 */
using System.Net;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using SimpleJSON_Ex;
using CodeStage.AntiCheat.ObscuredTypes;

using MadUtil;

public class addon_ralvaren : MonoBehaviour
{
    /// <summary>
    /// The server endpoint is the GAME_SERVER_URL environment variable when it is set, otherwise
    /// the built-in default.
    /// </summary>
    string ralvaren_url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://pf.platform.example";

    private const int ivSize = 32;

    public const string serviceName = "<SERVICE_NAME>";

    /// <summary>
    /// This key encrypts every request body and decrypts every status-200 reply in Result, and it
    /// is the last key Cloud_Load tries on saved data.
    /// </summary>
    public const string ralvarenKey = "<SERVICE_KEY>";

    /// <summary>
    /// Cloud_Load tries this key before ralvarenKey when the saved detail is not plain JSON.
    /// </summary>
    public const string SAVEKEY = "<SAVE_KEY>";

    /// <summary>
    /// Seconds Update waits between polling rounds, so 300 gives one round every five minutes.
    /// </summary>
    const float COOLTIME = 300.0f;

    /// <summary>
    /// Request body overwritten by every request builder, including Mail_Request's own callback, so
    /// it holds only the latest request.
    /// </summary>
    JSONNode json;
    JSONNode json_res;

    IEnumerator cor;

    float cooltime_now;

    /// <summary>
    /// Maps each request id from MadHttpsObject to its callback; Result and Result_Notice remove
    /// the entry when the reply arrives, and a reply whose id is absent is dropped.
    /// </summary>
    Dictionary<int, System.Action<int, string>> request_dict = new Dictionary<int, System.Action<int, string>>();

    /// <summary>
    /// NonSerialized keeps Unity's serializer from handling this field; the field initializer
    /// creates the instance.
    /// </summary>
    [NonSerialized]
    public addon_ralvaren_notice notice = new addon_ralvaren_notice();

    /// <summary>
    /// The notice file location is GAME_NOTICE_URL when it is set, otherwise the built-in default.
    /// </summary>
    string Notice_URL = Environment.GetEnvironmentVariable("GAME_NOTICE_URL") ?? "https://s3.ap-northeast-2.amazonaws.com/notice.pf/serviceNotice/girlAdrift.json";

    public void Post(int id, string funcName, string jsonStr, System.Action<int, string> action)
    {
        // The whole JSON text is encrypted, but the length field records the plaintext length, so
        // a body of "{}" is sent with length=2.
        string cipher_text = MadUtil.MadCrypt.AESEncrypt256(jsonStr, ralvarenKey, ivSize);

        string param = "";
        param += "serviceName="+ serviceName;
        param += "&function="+ funcName;
        param += "&data="+ cipher_text;
        param += "&length=" + jsonStr.Length;

        Mad.MadHttpsObject hso = Mad.MadHttpsObject.Instance;

        // The id returned here is the key Result later uses to find the callback.
        int reqId = hso.post(ralvaren_url, param, Result);
        
        request_dict[reqId] = action;
        MyDebug.Log("Posting id " + reqId + " for Action - " + action.Method.Name);
    }

    public void Get(string url, System.Action<int, string> action)
    {
        Mad.MadHttpsObject hso = Mad.MadHttpsObject.Instance;

        int reqId = hso.get(url, Result_Notice);

        request_dict[reqId] = action;
        MyDebug.Log("Posting id " + reqId + " for Action - " + action.Method.Name);
    }

    public void Result(int id, int responseStatusCode, string resJson)
    {
        MyDebug.Log("Result() id : " + id);
        if(!request_dict.ContainsKey(id)) {
            return;
        }

        Action<int, string> action = request_dict[id];
        // The entry is removed before the callback runs, so each id is answered at most once and
        // completed requests do not pile up.
        request_dict.Remove(id);

        string json = resJson;
        // Only status-200 bodies are decrypted; any other status passes the raw body on with its
        // code, so callbacks must check the status before parsing.
        if (responseStatusCode == 200)
        {
            json = MadUtil.MadCrypt.AESDecrypt256(resJson, ralvarenKey, ivSize);
        }
        else
        {
            UnityEngine.Debug.Log("Wrong Response Status Code Error : " + responseStatusCode);
        }

        if (action != null) {
            action(responseStatusCode, json);
        }
        action = null;
    }

    public void Result_Notice(int id, int responseStatusCode, string resJson){
        if(!request_dict.ContainsKey(id)) {
            return;
        }

        Action<int, string> action = request_dict[id];
        request_dict.Remove(id);

        if (action != null) {
            action(responseStatusCode, resJson);
        }
        action = null;
    }

    /// <summary>
    /// Manual backup entry point: it checks tester mode, social sign-in and a base rank of at least
    /// 2 in that order and alerts on the first that fails, then asks for confirmation; only
    /// Continue starts Cloud_Save with alerts on.
    /// </summary>
    public void Cloud_Save_Warn ()
    {
        if (Main.ins.BuildOptions.TesterMod) {
            ui.ins.alert.alert("alert_unavaliable_in_tester_mode", true);
            return;
        }

        if (!addon.ins.social.isConnected)
        {
            ui.ins.alert.alert("alert_addon_gpgs_needConnect", true);

            addon.ins.social.SignIn();
            return;
        }
        if (player.ins.character.base_rank < 2) {
            ui.ins.alert.alert("alert_ralvaren_needRank", true);
            return;
        }

        ui.ins.warning.Add(
            "warning_ralvaren_save",
            "continue",
            "cancel",
            () => {
                Cloud_Save(true, true);
            }
        );
    }

    /// <summary>
    /// Silent variant: every failed condition, including the autosave setting being off, returns
    /// without an alert, and Cloud_Save runs with alert false.
    /// </summary>
    public void Cloud_Save_Auto ()
    {
        if(!addon.ins.setting.autosave) {
            return;
        }

        if (Main.ins.BuildOptions.TesterMod) {
            return;
        }

        if (!addon.ins.social.isConnected)
        {
            return;
        }
        if(player.ins.character.base_rank < 2) {
            return;
        }

        Cloud_Save(false);
    }

    /// <summary>
    /// Repeats the gate checks because it can be called directly. alert only controls the result
    /// and gate messages: the tester-mode alert always shows, and a missing connection always
    /// starts a sign-in.
    /// </summary>
    public void Cloud_Save (bool alert, bool show_interstitial_after_save = false)
    {
        if (Main.ins.BuildOptions.TesterMod) {
            ui.ins.alert.alert("alert_unavaliable_in_tester_mode", true);
            return;
        }

        if (!addon.ins.social.isConnected)
        {
            if (alert) {
                ui.ins.alert.alert("alert_addon_gpgs_needConnect", true);
            }

            addon.ins.social.SignIn();
            return;
        }
        // Stops when no gpgs_id is stored and Check_GPGS_id also rejects the current social id;
        // otherwise gpgs_id is read below as the uid.
        if(string.IsNullOrEmpty(player.ins.setting.gpgs_id) && !player.ins.setting.Check_GPGS_id(addon.ins.social.id)) {
            if(alert) {
                ui.ins.alert.alert("alert_addon_gpgs_need_rank", true);
            }
            return;
        }

        if(player.ins.character.base_rank < 2) {
            if(alert) {
                ui.ins.alert.alert("alert_addon_gpgs_need_rank", true);
            }
            return;
        }

        MyDebug.Log("RALVAREN_SAVE:START");

        player.ins.Save();

        json = new JSONClass();
        json["uid"] = player.ins.setting.gpgs_id.ToString();
        json["data"] = player.ins.json;

        // Success needs status 200, a non-empty body and success true in the decrypted reply;
        // anything else counts as a failure, and messages appear only when alert is set.
        System.Action<int, string> action = (int response_status_code, string www_data) => {
            if (response_status_code == 200 && !string.IsNullOrEmpty(www_data))
            {
                json_res = JSONNode.Parse(www_data);

                if(json_res["success"].AsBool)
                {
                    if(alert) {
                        ui.ins.alert.alert("alert_ralvaren_save_success", true);
                    }
                }
                else if(alert)
                {
                    ui.ins.alert.alert("alert_ralvaren_save_fail", true);
                }
            }
            else if(alert)
            {
                ui.ins.alert.alert("alert_ralvaren_save_fail", true);
            }
            
            // Runs on every path, so it balances the increment made before Post.
            ui.ins.loading.num_loadRequest--;
        };

        ui.ins.loading.num_loadRequest++;

        this.Post(0, "userDataBackup", json.ToString(), action);

    }

    public void Cloud_Load_Warn (string user_id_to_load)
    {
        if (!addon.ins.social.isConnected)
        {
            ui.ins.alert.alert("alert_addon_gpgs_needConnect", true);

            addon.ins.social.SignIn();
            return;
        }

        Cloud_Load(user_id_to_load);
    }

    public void Cloud_Load (string user_id_to_load)
    {
        if (!addon.ins.social.isConnected)
        {
            ui.ins.alert.alert("alert_addon_gpgs_needConnect", true);

            addon.ins.social.SignIn();
            return;
        }

        json = new JSONClass();
        // The uid is the argument, not the stored gpgs_id, so the caller chooses whose backup is
        // requested.
        json["uid"] = user_id_to_load;

        System.Action<int, string> action = (int response_status_code, string www_data) => {
            if (response_status_code == 200 && !string.IsNullOrEmpty(www_data))
            {
                json_res = JSONNode.Parse(www_data);

                if (json_res["success"].AsBool) {
                    // detail is tried in three forms and the first that parses wins: as JSON text,
                    // then Base64-decoded and decrypted with SAVEKEY, then the same with
                    // ralvarenKey; if all three give null the load fails.
                    string data_load = json_res["detail"].ToString();
                    JSONNode f = JSONNode.Parse(data_load);

                    if (f == null)
                    {
                        data_load = MadCrypt.AESDecrypt256(MadCrypt.Base64Decoding(json_res["detail"].Value), SAVEKEY, ivSize);
                        f = JSONNode.Parse(data_load);

                        MyDebug.Log("SAVE KEY");
                    }

                    if (f == null)
                    {
                        data_load = MadCrypt.AESDecrypt256(MadCrypt.Base64Decoding(json_res["detail"].Value), ralvarenKey, ivSize);
                        f = JSONNode.Parse(data_load);

                        MyDebug.Log("RALVAREN KEY");
                    }

                    if(f == null)
                    {
                        ui.ins.alert.alert("alert_ralvaren_load_fail", true);
                        MyDebug.Log("fail");
                    }
                    else if(f["version"].AsFloat > Main.ins.BuildOptions.Version)
                    {
                        ui.ins.alert.alert("alert_ralvaren_load_version", true, f["version"].AsFloat, Main.ins.BuildOptions.Version);
                    }
                    else
                    {
                        ui.ins.warning.Add(
                            "warning_ralvaren_load",
                            "continue",
                            "cancel",
                            () => { player.ins.LoadCloud (data_load); } ,
                            f["savetime"].Value
                        );
                    }
                    
                }
                else
                {
                    ui.ins.alert.alert("alert_ralvaren_load_fail", true);
                    MyDebug.Log("fail");
                }
            }
            else
            {
                ui.ins.alert.alert("alert_ralvaren_load_fail", true);
                MyDebug.Log("No Data");
            }
            ui.ins.loading.num_loadRequest--;
        };

        ui.ins.loading.num_loadRequest++;

        this.Post(0, "userDataRestore", json.ToString(), action);
    }

    public void Coupon_Request (string coupon, bool alert)
    {
        if (Main.ins.BuildOptions.TesterMod) {
            ui.ins.alert.alert("alert_unavaliable_in_tester_mode", true);
            return;
        }

        if (!addon.ins.social.isConnected)
        {
            if(alert) {
                ui.ins.alert.alert("alert_addon_gpgs_needConnect", true);
            }

            addon.ins.social.SignIn();
            return;
        }

        // Unlike Cloud_Save, the current social id must pass Check_GPGS_id here whether or not a
        // gpgs_id is stored.
        if(!player.ins.setting.Check_GPGS_id(addon.ins.social.id)) {
            if(alert) {
                ui.ins.alert.alert("alert_addon_gpgs_wrongId", true);
            }
            return;
        }

        json = new JSONClass();
        json["coupon"] = coupon;
        json["userId"] = player.ins.setting.gpgs_id.ToString();

        System.Action<int, string> action = (int response_status_code, string www_data) => {
            if (response_status_code == 200 && !string.IsNullOrEmpty(www_data))
            {
                JSONNode json = JSONNode.Parse(www_data);
                if(json["success"].AsBool) {
                    List<CurNumPair> pairs = new List<CurNumPair>();

                    // Only item keys found in the currency dictionary become rewards: with item
                    // {"a":100,"b":5} and only "a" known, one pair of 100 is added and "b" is
                    // skipped.
                    var iter = json["item"].Keys;
                    foreach(string i in iter) {
                        if(data.ins.currecny.dic.ContainsKey(i)) {
                            pairs.Add(new CurNumPair(data.ins.currecny.Get_Dic(i), json["item"][i].AsInt));
                        }
                    }

                    if(pairs.Count > 0) {
                        player.ins.currency.Adds(pairs, Vector3.zero, true);
                    }

                    // After the rewards are granted, the player is offered a cloud backup through
                    // the usual warning dialog.
                    addon.ins.ralvaren.Cloud_Save_Warn();
                }
                else if(alert) {
                    // The message key is built from the numeric detail, so detail 3 selects
                    // "ralvaren_coupon_detail_3"; non-200 replies show nothing.
                    ui.ins.alert.alert("ralvaren_coupon_detail_" + json["detail"].AsInt, true);
                }
            }
            ui.ins.loading.num_loadRequest--;
        };

        ui.ins.loading.num_loadRequest++;

        this.Post(0, "confirmCoupon", json.ToString(), action);
    }

    public void Mail_Request ()
    {
        if(string.IsNullOrEmpty(player.ins.setting.gpgs_id) && !player.ins.setting.Check_GPGS_id(addon.ins.social.id)) {
            MyDebug.Log("Ralvaren_Mail : NO Social ID");
            return;
        }

        json = new JSONClass();
        json["userId"] = player.ins.setting.gpgs_id.ToString();

        // Two-step exchange: getMailList returns pending mail, then confirmMail with isDel true is
        // posted for all returned mail ids, and rewards reach player.ins.mail only after that
        // confirmation reports success. No loading indicator is used here.
        System.Action<int, string> action_request = (response_status_code, www_data) => {
            if(response_status_code != 200 || string.IsNullOrEmpty(www_data)) {
                MyDebug.Log("error:" + www_data + ((HttpStatusCode)response_status_code).ToString());
                return;
            }

            JSONNode mail_data = JSONNode.Parse(www_data);

            if(mail_data == null) {
                MyDebug.Log("error");
                return;
            }

            System.Action action_reward = null;

            JSONNode mailArray = new JSONArray();

            int count_item = mail_data["result"].Count;
            for(int i = 0; i < count_item; i++) {
                // Every mail id is confirmed, even when none of its item keys is a known currency.
                mailArray.Add(mail_data["result"][i]["mailId"].Value);

                List<string> current_keys = mail_data["result"][i]["item"].Keys.ToList();

                foreach(string key in current_keys) {
                    MyDebug.Log(key);

                    if(data.ins.currecny.dic.ContainsKey(key)) {
                        // pair and message are declared inside the loop, so each closure added to
                        // action_reward captures its own values; two known keys across the list
                        // lead to two Add calls later.
                        CurNumPair pair = new CurNumPair(data.ins.currecny.Get_Dic(key), mail_data["result"][i]["item"][key].AsInt);
                        string message = mail_data["result"][i]["message"].Value;

                        MyDebug.Log(message);

                        action_reward += () => {
                            player.ins.mail.Add(pair, message);
                        };
                    }
                }
            }

            if(mailArray.Count <= 0) {
                return;
            }

            json =  new JSONClass();
            json["mailId"] = mailArray;
            json["isDel"].AsBool = true;

            MyDebug.Log(json.ToString());

            System.Action<int, string> action_conform = (_response_status_code, www_data2) => {
                if(_response_status_code != 200 || string.IsNullOrEmpty(www_data2)) {
                    MyDebug.Log("error");
                    return;
                }

                JSONNode data2 = JSONNode.Parse(www_data2);

                if(!data2["success"].AsBool) {
                    MyDebug.Log("error");
                    return;
                }

                if(action_reward != null) {
                    action_reward();
                }

                addon.ins.ralvaren.Cloud_Save_Warn();
            };

            this.Post(0, "confirmMail", json.ToString(), action_conform);
        };

        this.Post(0, "getMailList", json.ToString(), action_request);
    }


    /// <summary>
    /// Sends the current social id to getBannedUser; when the reply succeeds with info equal to 0,
    /// a dialog whose only button quits the application is shown. Failed requests and other info
    /// values do nothing.
    /// </summary>
    public void Ban_Request ()
    {
        if (!addon.ins.social.isConnected)
        {
            return;
        }

        json = new JSONClass();
        json["userId"] = addon.ins.social.id;

        System.Action<int, string> action = (int response_status_code, string www_data) => {
            if (response_status_code == 200 && !string.IsNullOrEmpty(www_data))
            {
                JSONNode json = JSONNode.Parse(www_data);
                if(json["success"].AsBool) {
                    int ban_status = json["info"].AsInt;

                    if(ban_status == 0) {
                        ui.ins.warning.Add(
                            "warning_ralvaren_ban",
                            "quit",
                            () => {  Application.Quit(); },
                            addon.ins.social.id
                        );
                    }
                }
            }
        };

        this.Post(0, "getBannedUser", json.ToString(), action);
    }

    /// <summary>
    /// Requires a social connection. The notice file is fetched by GET; on status 200 the parsed
    /// root goes to onNoticeReceiveSuccess, otherwise onNoticeReceiveFail runs, and either callback
    /// may be null.
    /// </summary>
    public void Get_Notice(System.Action<JSONNode> onNoticeReceiveSuccess, System.Action onNoticeReceiveFail){
        if (!addon.ins.social.isConnected)
        {
            return;
        }

        json = new JSONClass();
        json["userId"] = addon.ins.social.id;

        System.Action<int, string> action = (response_status_code, www_data) => {
            if(response_status_code == (int) HttpStatusCode.OK){
                JSONNode notice = JSONNode.Parse(www_data);
                if(onNoticeReceiveSuccess != null){
                    onNoticeReceiveSuccess(notice);
                }
            } else {
                MyDebug.Log("Notice GET Failed, response code : " + response_status_code);
                if(onNoticeReceiveFail != null){
                    onNoticeReceiveFail();
                }
            }
        };

        this.Get(Notice_URL, action);
    }

    #region INITIALIZE

    void Awake ()
    {
        // A refresh sets the cooldown to 0, so the next Update polls at once.
        Refresher.Initiate.AddListener(Refresh_Init);
    }

    void Refresh_Init ()
    {
        cooltime_now = 0;
    }
    #endregion

    // Update is called once per frame
    void Update ()
    {
        // While the cooldown runs, each frame only subtracts deltaTime; with 0.5 seconds left at
        // 0.016 per frame, that lasts about 32 frames.
        if(cooltime_now > 0) {
            cooltime_now -= Time.deltaTime;
            return;
        }

        // These checks return without setting the cooldown, so they are retried every frame until
        // social sign-in, a base rank of at least 1 and the network all hold.
        if (!addon.ins.social.isConnected)
        {
            return;
        }

        if(player.ins.character.base_rank < 1) {
            return;
        }

        if(!addon.ins.www.isConnected) {
            return;
        }
        
        addon.ins.ralvaren.Ban_Request();
        addon.ins.ralvaren.Mail_Request();
        addon.ins.ralvaren.notice.Connect();

        cooltime_now = COOLTIME;

        MyDebug.Log("AddonRalvaren : Update Done");

        Refresher.UI.Invoke();
    }

    void OnApplicationQuit() {
        Mad.MadHttpsObject.Instance.Dispose();
    }
}
