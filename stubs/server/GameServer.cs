// Stands in for the game's server: answers the functions addon_ralvaren posts and serves the notice document,
// on 127.0.0.1, keeping its state in a JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using MadUtil;

namespace StandinServer
{
    /// <summary>
    /// A post is a form (serviceName, function, data, length) whose data is the request JSON, AES-encrypted with
    /// addon_ralvaren.ralvarenKey; a 200 answer is the reply JSON encrypted the same way, any other status a plain
    /// text. GET /notice gives the notice document as it is. Tests read and change the state through
    /// GET/POST /admin/state (a POST replaces the top-level keys it holds).
    /// The state file is one JSON object:
    ///   server   {version_min, version_latest, events: [names], quest}   for getServerInfo
    ///   users    {uid: save JSON}                                         cloud saves
    ///   coupons  {code: {item: {currency: amount}, used: [userId]}}       one use per user
    ///   mail     [{mailId, userId, item: {currency: amount}, message}]
    ///   banned   [userId]
    ///   notice   the notice document ({live|testermod|godmod: {gift: {id: {info: {lang: text}, reward: {...}}}}})
    ///   payloads {payload: {userId, itemId, price}}                        issued by getGooglePayLoad
    ///   paid     [productId]   purchases a test has marked paid; each verification uses one up
    ///   orders   [orderId]     verified purchases
    ///   calls    {function: count} answers given ("notice" for the notice document)
    /// Failures answer success false with a detail: 1 unknown (coupon, save, mail, payload), 2 coupon already used
    /// or payment not made, 5 order already verified.
    /// </summary>
    public sealed class GameServer : IDisposable
    {
        // addon_ralvaren.ivSize
        const int IV_SIZE = 32;

        readonly string statePath;
        JsonObject state;
        HttpListener listener;
        Thread thread;

        public GameServer(string statePath)
        {
            this.statePath = Path.GetFullPath(statePath);
        }

        /// <summary>The base address, e.g. http://127.0.0.1:5080/ (the notice is at Url + "notice").</summary>
        public string Url { get; private set; }

        /// <summary>Reads the state file and starts listening; port 0 takes a free port. Returns Url.</summary>
        public string Start(int port)
        {
            state = File.Exists(statePath) && new FileInfo(statePath).Length > 0
                ? (JsonObject)JsonNode.Parse(File.ReadAllText(statePath))
                : new JsonObject();
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "game server" };
            thread.Start();
            return Url;
        }

        public void Dispose()
        {
            if (listener == null) return;
            listener.Close();
            thread.Join(TimeSpan.FromSeconds(5));
            listener = null;
        }

        // One request at a time, so the state is only touched on this thread.
        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e) { Reply(ctx, 500, e.Message); }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            bool post = ctx.Request.HttpMethod == "POST";

            if (path == "/admin/state")
            {
                if (post)
                {
                    foreach (var kv in (JsonObject)JsonNode.Parse(body))
                        state[kv.Key] = kv.Value == null ? null : kv.Value.DeepClone();
                    Save();
                }
                Reply(ctx, 200, state.ToJsonString());
                return;
            }
            if (!post)
            {
                if (path == "/notice" && state["notice"] != null)
                {
                    Count("notice");
                    Reply(ctx, 200, state["notice"].ToJsonString());
                }
                else
                    Reply(ctx, 404, "not found");
                return;
            }

            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                int eq = pair.IndexOf('=');
                // The game joins the form without encoding it: Base64 '+' stays '+'.
                if (eq > 0) form[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            string function, data, length;
            form.TryGetValue("function", out function);
            form.TryGetValue("data", out data);
            form.TryGetValue("length", out length);
            string text = MadCrypt.AESDecrypt256(data, addon_ralvaren.ralvarenKey, IV_SIZE);
            if (text.Length == 0 || (length != null && length != text.Length.ToString()))
            {
                Reply(ctx, 400, "bad data");
                return;
            }
            JsonObject req = JsonNode.Parse(text) as JsonObject;
            JsonObject res = req == null ? null : Answer(function, req);
            if (res == null)
            {
                Reply(ctx, 404, "unknown function " + function);
                return;
            }
            Count(function);
            Reply(ctx, 200, MadCrypt.AESEncrypt256(res.ToJsonString(), addon_ralvaren.ralvarenKey, IV_SIZE));
        }

        JsonObject Answer(string function, JsonObject req)
        {
            switch (function)
            {
                case "getServerInfo": return ServerInfo();
                case "userDataBackup": return Backup(Str(req["uid"]), req["data"]);
                case "userDataRestore": return Restore(Str(req["uid"]));
                case "confirmCoupon": return Coupon(Str(req["coupon"]), Str(req["userId"]));
                case "getMailList": return MailList(Str(req["userId"]));
                case "confirmMail": return ConfirmMail(req["mailId"] as JsonArray, Str(req["isDel"]) == "true");
                case "getBannedUser": return Banned(Str(req["userId"]));
                case "getGooglePayLoad": return Payload(req);
                case "verifyGooglePayLoad": return Verify(req["purchaseData"] as JsonObject);
                default: return null;
            }
        }

        JsonObject ServerInfo()
        {
            var server = Obj("server");
            return new JsonObject
            {
                ["success"] = true,
                ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["version_min"] = Clone(server["version_min"]) ?? 0,
                ["version_latest"] = Clone(server["version_latest"]) ?? 0,
                ["events"] = Clone(server["events"]) ?? new JsonArray(),
                ["quest"] = Clone(server["quest"]) ?? "",
            };
        }

        JsonObject Backup(string uid, JsonNode data)
        {
            if (uid.Length == 0 || data == null) return Fail(1);
            Obj("users")[uid] = data.DeepClone();
            return Success();
        }

        JsonObject Restore(string uid)
        {
            var save = Obj("users")[uid];
            if (save == null) return Fail(1);
            var res = Success();
            res["detail"] = save.DeepClone();
            return res;
        }

        JsonObject Coupon(string code, string userId)
        {
            var coupon = Obj("coupons")[code] as JsonObject;
            if (coupon == null) return Fail(1);
            var used = coupon["used"] as JsonArray;
            if (used == null) coupon["used"] = used = new JsonArray();
            if (IndexOf(used, userId) >= 0) return Fail(2);
            used.Add(userId);
            var res = Success();
            res["item"] = Clone(coupon["item"]) ?? new JsonObject();
            return res;
        }

        JsonObject MailList(string userId)
        {
            var result = new JsonArray();
            foreach (var mail in Arr("mail"))
                if (Str(mail["userId"]) == userId && Str(mail["confirmed"]) != "true")
                    result.Add(new JsonObject
                    {
                        ["mailId"] = Str(mail["mailId"]),
                        ["item"] = Clone(mail["item"]) ?? new JsonObject(),
                        ["message"] = Str(mail["message"]),
                    });
            var res = Success();
            res["result"] = result;
            return res;
        }

        JsonObject ConfirmMail(JsonArray ids, bool isDel)
        {
            var mails = Arr("mail");
            var found = new List<JsonNode>();
            foreach (var mail in mails)
                if (ids != null && IndexOf(ids, Str(mail["mailId"])) >= 0 && Str(mail["confirmed"]) != "true")
                    found.Add(mail);
            if (found.Count == 0) return Fail(1);
            foreach (var mail in found)
            {
                if (isDel) mails.Remove(mail);
                else mail["confirmed"] = true;
            }
            return Success();
        }

        // info 0 is a banned user, as addon_ralvaren.Ban_Request reads it.
        JsonObject Banned(string userId)
        {
            var res = Success();
            res["info"] = IndexOf(Arr("banned"), userId) >= 0 ? 0 : 1;
            return res;
        }

        JsonObject Payload(JsonObject req)
        {
            string payload = Guid.NewGuid().ToString("N");
            Obj("payloads")[payload] = new JsonObject
            {
                ["userId"] = Str(req["userId"]),
                ["itemId"] = Clone(req["itemId"]),
                ["price"] = Clone(req["price"]),
            };
            var res = Success();
            res["developerPayLoad"] = payload;
            return res;
        }

        JsonObject Verify(JsonObject purchase)
        {
            if (purchase == null) return Fail(1);
            var orders = Arr("orders");
            string order = Str(purchase["orderId"]);
            if (order.Length > 0 && IndexOf(orders, order) >= 0) return Fail(5);
            if (Obj("payloads")[Str(purchase["developerPayload"])] == null) return Fail(1);
            var paid = Arr("paid");
            int i = IndexOf(paid, Str(purchase["productId"]));
            if (i < 0) return Fail(2);
            paid.RemoveAt(i);
            orders.Add(order);
            return Success();
        }

        // Answers given per function (the notice document as "notice"); the state is written after each.
        void Count(string function)
        {
            var calls = Obj("calls");
            calls[function] = (calls[function] == null ? 0 : (int)calls[function]) + 1;
            Save();
        }

        static JsonObject Success()
        {
            return new JsonObject { ["success"] = true };
        }

        static JsonObject Fail(int detail)
        {
            return new JsonObject { ["success"] = false, ["detail"] = detail };
        }

        JsonObject Obj(string key)
        {
            var o = state[key] as JsonObject;
            if (o == null) state[key] = o = new JsonObject();
            return o;
        }

        JsonArray Arr(string key)
        {
            var a = state[key] as JsonArray;
            if (a == null) state[key] = a = new JsonArray();
            return a;
        }

        static JsonNode Clone(JsonNode n)
        {
            return n == null ? null : n.DeepClone();
        }

        // A value as text: a string as it is, a number or bool as written; "" for none.
        static string Str(JsonNode n)
        {
            if (n == null) return "";
            string s;
            return n is JsonValue v && v.TryGetValue(out s) ? s : n.ToJsonString();
        }

        static int IndexOf(JsonArray a, string s)
        {
            for (int i = 0; i < a.Count; i++)
                if (Str(a[i]) == s) return i;
            return -1;
        }

        void Save()
        {
            string tmp = statePath + ".tmp";
            File.WriteAllText(tmp, state.ToJsonString());
            File.Move(tmp, statePath, true);
        }

        static void Reply(HttpListenerContext ctx, int status, string text)
        {
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "text/plain; charset=utf-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }
    }
}
