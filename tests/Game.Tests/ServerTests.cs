// The game with its server stand-in (stubs/server, hosted in this process on a free loopback port; GAME_SERVER_URL and
// GAME_NOTICE_URL point the game at it): cloud save, coupons, mail, ban check, notice gifts, the 300 s checks, purchases, the post queue with no server.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using CodeStage.AntiCheat.Storage;
using StandinServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ServerTests
    {
        // The signed-in account of the sign-in stand-in.
        static readonly string Me = "local_" + (string.IsNullOrEmpty(Environment.UserName) ? "player" : Environment.UserName);

        /// <summary>
        /// Writes the server state under a unique temporary name, starts the server on a free port,
        /// and points both URL variables at it. Dispose undoes all three steps. A Served must be
        /// created before the GameHost so the game reads these variables.
        /// </summary>
        sealed class Served : IDisposable
        {
            public readonly string Url, StatePath;
            readonly GameServer server;

            public Served(string state)
            {
                StatePath = Path.Combine(Path.GetTempPath(), "game_server_" + Guid.NewGuid().ToString("N") + ".json");
                File.WriteAllText(StatePath, state);
                server = new GameServer(StatePath);
                Url = server.Start(0);
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", Url);
                Environment.SetEnvironmentVariable("GAME_NOTICE_URL", Url + "notice");
            }

            /// <summary>
            /// Every read parses the file again, so it reflects what the server wrote last.
            /// </summary>
            public JsonObject State { get { return (JsonObject)JsonNode.Parse(File.ReadAllText(StatePath)); } }

            /// <summary>
            /// Returns 0 when the state has no "calls" entry or no count for the function. The ?.
            /// turns a missing "calls" into null.
            /// </summary>
            public int Calls(string function) { var n = State["calls"]?[function]; return n == null ? 0 : (int)n; }

            // Replaces the state's top-level keys, as a test's own admin call.
            public void Set(string json)
            {
                // The call blocks on Result, and the assert fails the test if the server refused
                // the change.
                using (var c = new HttpClient())
                    Assert.True(c.PostAsync(Url + "admin/state", new StringContent(json, Encoding.UTF8)).Result.IsSuccessStatusCode);
            }

            public void Dispose()
            {
                // The server is stopped before the variables are cleared and its file is deleted.
                server.Dispose();
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
                Environment.SetEnvironmentVariable("GAME_NOTICE_URL", null);
                File.Delete(StatePath);
            }
        }

        // A game whose save holds rank 2 and the given top-level keys (e.g. "www":{...}).
        static GameHost Play(string more = null)
        {
            // The version is formatted with the invariant culture so the JSON number always uses a
            // decimal point, for example 1.5 and never 1,5.
            string version = Resources.Load<BuildHelper_Asset>("BuildOptions").Version.ToString(CultureInfo.InvariantCulture);
            // The setup callback writes the save as {"version":V,"character":{"base":{"rank":2}}}
            // with any extra keys appended, so the game loads it as its player data.
            return new GameHost(h => ObscuredPrefs.SetString("player_data",
                "{\"version\":" + version + ",\"character\":{\"base\":{\"rank\":2}}" + (more == null ? "" : "," + more) + "}"));
        }

        // Runs frames a few ms of real time apart until cond holds: the server answers on its own thread.
        static void Until(Func<bool> cond, double seconds = 10)
        {
            // Real time is measured, not game time. After the given seconds (10 by default), the
            // loop fails with "timed out". Each pass steps one frame, then sleeps 5 ms.
            var sw = Stopwatch.StartNew();
            while (!cond())
            {
                Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
                Engine.Step();
                Thread.Sleep(5);
            }
        }

        static double Gems { get { return player.ins.currency.Get_dic("cur_gem").num; } }
        static string Alert { get { return ui.ins.alert.myText.text; } }
        /// <summary>
        /// Returns null while the warning is closed, so Until(() =&gt; Warning != null) waits for
        /// it to open.
        /// </summary>
        static string Warning { get { return ui.ins.warning.isOpened ? ui.ins.warning.text_info.text : null; } }

        [Fact]
        public void CloudSave_ThenCloudLoadIntoFreshSave_BringsProgressBack()
        {
            using (var s = new Served("{}"))
            {
                using (var g = Play())
                {
                    // Seven gems are added directly. The save then asks for confirmation before
                    // posting.
                    player.ins.currency.Get_dic("cur_gem").Add(7);
                    g.Call("ui/window/win_ralvarenSave", "ui_win_daerisave.cloud_save_clicked");
                    Assert.Equal("warning_ralvaren_save".get_language(), Warning);
                    g.Call("ui/warning", "ui_warning.Click_Yes");
                    Until(() => Alert == "alert_ralvaren_save_success".get_language());
                    // The server's state must now hold an entry for Me under users.
                    Assert.NotNull(s.State["users"][Me]);
                }
                using (var g = new GameHost())
                {
                    // This second host has no setup callback, so it starts from a save at rank 0.
                    Assert.Equal(0, (int)player.ins.character.base_rank);
                    g.Call("ui/window/win_ralvarenSave", "ui_win_daerisave.cloud_load_clicked");
                    Until(() => Warning != null);
                    Assert.Equal(0, Gems);
                    // Accepting the load brings back rank 2 and the 7 gems.
                    g.Call("ui/warning", "ui_warning.Click_Yes");
                    Assert.Equal(2, (int)player.ins.character.base_rank);
                    Assert.Equal(7, Gems);
                    g.NoErrors();
                }
            }
        }

        [Fact]
        public void Coupon_KnownAddsCurrencies_UnknownAlerts_WrongIdStops()
        {
            using (var s = new Served("{\"coupons\":{\"GIFT10\":{\"item\":{\"cur_gem\":10}}}}"))
            using (var g = Play())
            {
                g.Call("addon/ralvaren", "addon_ralvaren.Coupon_Request", "GIFT10", "true");
                Until(() => Gems == 10);
                Assert.Equal("warning_ralvaren_save".get_language(), Warning);
                // An unknown code alerts, and reusing GIFT10 alerts that it was used. Gems stay at
                // 10.
                g.Call("addon/ralvaren", "addon_ralvaren.Coupon_Request", "NOPE", "true");
                Until(() => Alert == "There is no such coupon.");
                g.Call("addon/ralvaren", "addon_ralvaren.Coupon_Request", "GIFT10", "true");
                Until(() => Alert == "This coupon has already been used.");
                Assert.Equal(10, Gems);
            }
            // a save tied to another account: the alert, and nothing is asked of the server
            using (var s = new Served("{\"coupons\":{\"GIFT10\":{\"item\":{\"cur_gem\":10}}}}"))
            using (var g = Play("\"setting\":{\"gpgs_id\":\"someone_else\"}"))
            {
                g.Call("addon/ralvaren", "addon_ralvaren.Coupon_Request", "GIFT10", "true");
                // The alert is checked with no wait, since the wrong account stops the request
                // before anything is posted.
                Assert.Equal("alert_addon_gpgs_wrongId".get_language(), Alert);
                g.Call("addon/ralvaren", "addon_ralvaren.Cloud_Load", Me);   // answered after the coupon, had it been posted
                Until(() => Alert == "alert_ralvaren_load_fail".get_language());
                // The server never counted a confirmCoupon call, and no gems were granted.
                Assert.Equal(0, s.Calls("confirmCoupon"));
                Assert.Equal(0, Gems);
            }
        }

        [Fact]
        public void DsHttpsPosts_ToAnUnreachableServer_AreEachAnsweredWithAnError_DestroyEndsTheWorker()
        {
            using (var g = new GameHost())
            {
                var https = Mad.DsHttpsObject.Instance;
                // The private _asyncThread field is read by reflection so the test can check later
                // that the worker has ended.
                var worker = (Thread)typeof(Mad.DsHttpsObject).GetField("_asyncThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(https);
                var answers = new List<string>();
                // With no server, both posts must still be answered. Each answer starts with
                // "request error : ".
                https.post("getServerInfo", "{}", (id, res) => answers.Add(res));
                https.post("getServerInfo", "{}", (id, res) => answers.Add(res));
                Until(() => answers.Count == 2);
                Assert.All(answers, a => Assert.StartsWith("request error : ", a));
                // After Destroy and one frame, the worker thread is no longer alive.
                UnityEngine.Object.Destroy(https.gameObject);
                g.Frames(1);
                Assert.False(worker.IsAlive);
            }
        }

        [Fact]
        public void ServerMail_LandsInMailbox_AndIsConfirmed()
        {
            using (var s = new Served("{\"mail\":[{\"mailId\":\"m1\",\"userId\":\"" + Me + "\",\"item\":{\"cur_gem\":5},\"message\":\"hello\"},"
                + "{\"mailId\":\"m2\",\"userId\":\"someone_else\",\"item\":{\"cur_gem\":9},\"message\":\"not yours\"}]}"))
            using (var g = Play())
            {
                Until(() => player.ins.mail.list.Count > 0);
                // Only m1, addressed to Me, reaches the mailbox. The server's list keeps only m2,
                // so m1 was confirmed and removed.
                var mail = Assert.Single(player.ins.mail.list);
                Assert.Equal("hello", mail.text);
                Assert.Equal("cur_gem", mail.reward.currency.name);
                Assert.Equal(5, mail.reward.num);
                Assert.Equal("m2", (string)Assert.Single(s.State["mail"].AsArray())["mailId"]);
            }
        }

        [Fact]
        public void BannedUser_GetsBanDialog_AndGameQuits_OthersPlayOn()
        {
            const string gift = "{\"live\":{\"gift\":{\"1\":{\"info\":{\"en\":\"gift\"},\"reward\":{\"cur_gem\":1}}}}}";
            using (var s = new Served("{\"banned\":[\"someone_else\"],\"notice\":" + gift + "}"))
            using (var g = Play())
            {
                // the notice is asked after the ban check, so its gift shows that the check was answered
                Until(() => player.ins.mail.list.Count == 1);
                Assert.Null(Warning);
                // Set replaces the banned list with Me. Running 300 reaches the next check, and
                // Until waits for its answer.
                s.Set("{\"banned\":[\"" + Me + "\"]}");
                g.Run(300);
                Until(() => Warning != null);
                Assert.Equal(string.Format("warning_ralvaren_ban".get_language(), Me), Warning);
                // Quitting is requested only after the ban warning is accepted.
                Assert.False(Engine.QuitRequested);
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.True(Engine.QuitRequested);
            }
        }

        [Fact]
        public void NoticeGifts_NewerThanLastReceived_AreMailedOnce()
        {
            using (var s = new Served("{\"notice\":{\"live\":{\"gift\":{"
                + "\"1\":{\"info\":{\"en\":\"old gift\"},\"reward\":{\"cur_gem\":1}},"
                + "\"2\":{\"info\":{\"en\":\"new gift\"},\"reward\":{\"cur_gem\":5}}}}}}"))
            using (var g = Play("\"www\":{\"last_gift_received\":1}"))
            {
                Until(() => player.ins.mail.list.Count > 0);
                var mail = Assert.Single(player.ins.mail.list);
                Assert.Equal("new gift", mail.text);
                Assert.Equal(5, mail.reward.num);

                // the next check, 300 s later, mails only a gift added since
                var notice = s.State["notice"];
                // Set replaces the whole notice key, so the current notice is read, given gift 3,
                // and posted back in full.
                notice["live"]["gift"]["3"] = JsonNode.Parse("{\"info\":{\"en\":\"newest gift\"},\"reward\":{\"cur_gem\":9}}");
                s.Set("{\"notice\":" + notice.ToJsonString() + "}");
                g.Run(300);
                Until(() => player.ins.mail.list.Count > 1);
                // Only gift 3 is added to the mail, and last_gift_received moves to 3.
                Assert.Equal(new[] { "new gift", "newest gift" }, player.ins.mail.list.Select(m => m.text));
                Assert.Equal(3, (int)player.ins.www.last_gift_received);
            }
        }

        [Fact]
        public void BanMailAndNoticeChecks_RepeatEvery300s()
        {
            using (var s = new Served("{\"notice\":{\"live\":{\"gift\":{}}}}"))
            using (var g = Play())
            {
                // At start, the notice, ban and mail checks each run once.
                Until(() => s.Calls("notice") == 1);
                Assert.Equal(1, s.Calls("getBannedUser"));
                Assert.Equal(1, s.Calls("getMailList"));
                // 280 of game time plus 300 ms of real sleep still shows a single ban call, so
                // nothing repeats before 300.
                g.Run(280);
                Thread.Sleep(300);
                Assert.Equal(1, s.Calls("getBannedUser"));
                // Thirty more, 310 in all, pass 300 and bring the second round of all three
                // checks.
                g.Run(30);
                Until(() => s.Calls("notice") == 2);
                Assert.Equal(2, s.Calls("getBannedUser"));
                Assert.Equal(2, s.Calls("getMailList"));
            }
        }

        [Fact]
        public void Purchase_GoesThroughPayloadAndVerification_UnpaidGrantsNothing()
        {
            using (var s = new Served("{}"))
            using (var g = Play())
            {
                Until(() => addon.ins.www.isConnected);
                // The store reports the purchase as paid, but the server's state has no paid list.
                // Verification therefore fails, and the alert is formatted with 2.
                UnityEngine.Purchasing.StandinStore.SetPaid("gem_000");
                g.Call("addon/iap", "addon_iap.Purchase", "iap_gem_000");
                Until(() => Alert == string.Format("alert_ralvaren_iap_fail".get_language(), 2));
                // Payload and verification were each asked once, and nothing was granted.
                Assert.Equal(1, s.Calls("getGooglePayLoad"));
                Assert.Equal(1, s.Calls("verifyGooglePayLoad"));
                Assert.Equal(0, Gems);
                Assert.Empty(player.ins.mail.list);
                Assert.Empty(player.ins.iap.purchased);

                // marked paid by the test's own call, the same purchase grants its reward
                s.Set("{\"paid\":[\"gem_000\"]}");
                // The same purchase now passes verification and grants 100 gems, recording one
                // purchase.
                UnityEngine.Purchasing.StandinStore.SetPaid("gem_000");
                g.Call("addon/iap", "addon_iap.Purchase", "iap_gem_000");
                Until(() => Gems == 100);
                Assert.Single(player.ins.iap.purchased);
            }
        }
    }
}
