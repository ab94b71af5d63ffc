/*
 * Exercises skins, the shop, in-app purchases, events, ads, sharing, review prompts and the e-mail
 * form through GameHost. Online writes a server state JSON to a temporary file, starts GameServer
 * on it, passes its address to the game through GAME_SERVER_URL, waits for the game to connect,
 * runs the test body and checks for errors, then clears the variable and deletes the file even on
 * failure. Offline tests create a GameHost directly, sometimes seeding the save first. Small
 * helpers wrap skin lookup, the alert text, opening a window object and confirming a warning.
 * Several tests raise Time.timeScale so that short runs cover minutes of game time.
 */
using System;
using System.IO;
using System.Linq;
using StandinServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using CodeStage.AntiCheat.Storage;
using Xunit;

namespace Game.Tests
{
    // Skins, shop, ads and events (issue 10).
    public class ShopTests
    {
        const string SHOP = "ui/window/shop";

        // The game against the server stand-in, started with the given state (server.events, paid ...).
        static void Online(string state, Action<GameHost> test, Action<GameHost> before = null)
        {
            // A unique file name keeps tests from reading each other's server state.
            string file = Path.Combine(Path.GetTempPath(), "j10_" + Guid.NewGuid().ToString("N") + ".json");
            File.WriteAllText(file, state);
            using (var server = new GameServer(file))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start(0));
                try
                {
                    // before is handed to GameHost as the setup hook that runs before the game
                    // starts, e.g. for seeding prefs.
                    using (var g = new GameHost(before))
                    {
                        // The body only runs once the game has connected; if the wait fails, the
                        // test fails here.
                        Assert.True(g.RunUntilAnswered(() => addon.ins.www.isConnected));
                        test(g);
                        g.NoErrors();
                    }
                }
                finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); File.Delete(file); }
            }
        }

        static data_skin_element Skin(string name) { return data.ins.skin.Get_item(name); }
        static string Alert(GameHost g) { return g.Text("ui/alert/myText"); }
        /// <summary>
        /// Activates the object directly and then advances one frame, so the window is set up
        /// before the test touches it.
        /// </summary>
        static void Open(GameHost g, string path) { g.Find(path).SetActive(true); g.Frames(1); }
        /// <summary>
        /// Confirms whichever dialog the warning panel is currently showing.
        /// </summary>
        static void Yes(GameHost g) { g.Call("ui/warning", "ui_warning.Click_Yes"); }

        [Fact]
        public void Skins_WindowByType_BuyFromStore_Preview_Select()
        {
            Online("{}", g =>
            {
                g.Click("ui/side/button_skin");
                // The turret tab opens at rank 3, so on a fresh player clicking it changes
                // nothing: it stays faded at 0.1 alpha and the rod tab is not clickable.
                g.Click("ui/window/win_skin/button_turret_03");          // opens at rank 3: the tab is off
                Assert.Equal(0.1f, g.Get<CanvasGroup>("ui/window/win_skin/button_turret_03").alpha);
                Assert.False(g.Get<Button>("ui/window/win_skin/button_rod").interactable);
                g.Click("ui/window/win_skin/button_hat");
                // Only active cells count, since the window keeps inactive pooled cells under the
                // same parent.
                var cells = g.Get<ui_win_skin>("ui/window/win_skin").cell_parent.Cast<Transform>()
                    .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<ui_win_skin_cell>()).ToList();
                Assert.Equal(new[] { "skin_hat_000", "skin_hat_001" }, cells.Select(c => c.Data.name));
                // An unowned skin's cell is dimmed to 0.25, and the owned hat alone gives the 5%
                // total.
                Assert.Equal(0.25f, cells[1].canvasGroup.alpha);                  // not owned
                Assert.Equal("Total : Hat bonus +5%", g.Text("ui/window/win_skin/text_info"));

                // the special store offers the diamond skin; its popup buys it at its price
                g.Call("ui/side_shop", "ui_side_shop.OnClick");
                g.Call(SHOP + "/special/obj_store/store_0", "ui_win_shop_special_skin.Click");
                g.Run(0.2f);
                Assert.True(g.Active("ui/popup/skin/button_buy"));
                // The popup price is 30 diamonds. With none, buying is refused; with 40, it leaves
                // 10 and adds the hat.
                Assert.Contains("30", g.Text("ui/popup/skin/text_price"));
                g.Click("ui/popup/skin/button_buy");
                Assert.Equal("Not enough to pay.", Alert(g));
                player.ins.currency.diamond.Add(40);
                g.Click("ui/popup/skin/button_buy");
                Assert.Equal(10, (double)player.ins.currency.diamond.num);
                Assert.Contains(Skin("skin_hat_001"), player.ins.skin.dic[data_skin.Type.hat]);
                Assert.False(g.Active("ui/popup/skin/button_buy"));
                // Owning the second hat raises the hat total from 5% to 10% and hides the buy
                // button.
                Assert.Equal("Total : Hat bonus +10%", g.Text("ui/window/win_skin/text_info"));

                // the preview dresses the world without changing what is worn
                g.Click("ui/popup/skin/button_preview");
                g.Run(0.2f);
                Assert.True(g.Active("ui/popup/preview"));
                Assert.Equal(Skin("skin_hat_001"), player.ins.skin.selected[data_skin.Type.hat]);
                Assert.Equal(cam.mode.preview, cam.ins.mode_now);
                g.Click("ui/popup/preview");                                    // a tap closes it
                g.Run(0.2f);
                Assert.Equal(Skin("skin_hat_000"), player.ins.skin.selected[data_skin.Type.hat]);
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                g.Click("ui/popup/skin");                                       // closed; the window's cell opens it again
                g.Run(0.2f);
                // Clicking the earlier window cell reopens the popup for hat_001, and select makes
                // it the worn hat, which is still worn after Restart.
                Engine.Click(cells[1].gameObject);
                g.Run(0.2f);
                g.Click("ui/popup/skin/button_select");
                g.Restart();
                Assert.Equal(Skin("skin_hat_001"), player.ins.skin.selected[data_skin.Type.hat]);
            });
        }

        [Fact]
        public void SkinRank_ListsGemSkinsCheapestFirst_Upgrades_AndCraftedTopRankLeaves()
        {
            using (var g = new GameHost())
            {
                // Two gem skins are owned: the rod, whose next rank costs 100 gems, and the bag,
                // added through Adds, whose next rank costs 40.
                player.ins.skin.Add(Skin("skin_rod_001"));       // gem 50: next rank 100
                player.ins.skin.Adds(new[] { Skin("skin_inven_001") }.ToList(), null, false);   // gem 20: next rank 40; no effect position
                player.ins.currency.gem.Add(100);
                g.Call("ui/window", "ui_win.Open", "win_skinrank");
                Func<string[]> listed = () => g.Find("ui/window/win_skinrank/cell_parent").transform.Cast<Transform>()
                    .Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<ui_win_skinrank_cell>().skin.name).ToArray();
                // Unfiltered, one skin per type is listed in type order. After the filter toggle
                // all of them are listed by next price, so 40 comes before 100.
                Assert.Equal(new[] { "skin_rod_001", "skin_inven_001" }, listed());   // one a type, in type order
                g.Click("ui/window/win_skinrank/toggle_filter");
                Assert.Equal(new[] { "skin_inven_001", "skin_rod_001" }, listed());   // all, cheapest first

                // Child 0 is the bag, the cheapest after sorting; its upgrade costs 40, leaving
                // 100 - 40 = 60 gems and rank 1.
                var cell = g.Find("ui/window/win_skinrank/cell_parent").transform.GetChild(0);
                Assert.Contains("40", cell.GetComponent<ui_win_skinrank_cell>().text_price.text);
                g.Click("ui/window/win_skinrank/cell_parent/cell_prefab(Clone)/button_upgrade");
                Yes(g);
                Assert.Equal(60, (double)player.ins.currency.gem.num);
                Assert.Equal(1, player.ins.skin.Get_Rank(Skin("skin_inven_001")));
                Assert.Equal("Bag bonus +10%", cell.GetComponent<ui_win_skinrank_cell>().text_stat.text);
                g.Click("ui/window/win_skinrank/cell_parent/cell_prefab(Clone)/button_info");   // its skin's popup
                g.Run(0.5f);
                Assert.Equal("Gem Bag", g.Text("ui/popup/skin/text_name"));

                // The rod's 100-gem upgrade is refused, since only 60 gems are left.
                player.ins.skin.Upgrade(Skin("skin_rod_001"));   // 100 gems: refused
                Assert.Equal("Not enough to pay.", Alert(g));
                // After Craft takes the rod to rank 2, rebuilding the list leaves only the bag.
                player.ins.skin.Craft(Skin("skin_rod_001"), 2);
                g.Call("ui/window/win_skinrank", "ui_win_skinrank.Click_toggle_filter");
                Assert.Equal(new[] { "skin_inven_001" }, listed());
                g.NoErrors();
            }
        }

        [Fact]
        public void Shop_UnpaidPurchase_GrantsNothing_AndSaysSo()
        {
            Online("{}", g =>
            {
                g.Call("ui/side_shop", "ui_side_shop.OnClick");
                Assert.True(g.Active(SHOP));
                // The price is shown in won with a thousands separator.
                Assert.Equal("₩1,100", g.Text(SHOP + "/cell_iap_gem_000/text_price"));
                Assert.Contains("100", g.Text(SHOP + "/cell_iap_gem_000/reward_text"));
                // With the store answering unpaid, the alert appears and nothing is granted: no
                // gems, no purchase record and ads still shown.
                g.Call(SHOP + "/cell_iap_gem_000", "ui_win_shop_cell.OnClick");
                g.RunUntilAnswered(() => Alert(g) != "");
                Assert.Equal("The purchase was not made.", Alert(g));
                Assert.Equal(0, (double)player.ins.currency.gem.num);
                Assert.Empty(player.ins.iap.purchased);
                Assert.False(player.ins.setting.removeAd);

                // The VIP button also goes through the store, first asking with a VIP Days text.
                g.Click(SHOP + "/special/button_vip");                  // VIP goes through the store too
                Assert.Contains("VIP Days", g.Text("ui/warning/Panel/text_info"));
            });
        }

        [Fact]
        public void Shop_PaidPurchase_Rewards_IsRecorded_RemovesAds_GivesEventSkins()
        {
            // The server lists event_000, and SetPaid makes the store answer event_001 as paid.
            Online("{\"server\":{\"events\":[\"event_000\"]},\"paid\":[\"event_001\"]}", g =>
            {
                StandinStore.SetPaid("event_001");
                g.Call("ui/side_shop", "ui_side_shop.OnClick");
                Assert.True(g.Active(SHOP + "/removeAds/panel"));
                g.Call(SHOP + "/cell_iap_event_001", "ui_win_shop_cell.OnClick");
                Assert.True(g.RunUntilAnswered(() => player.ins.iap.purchased.Count > 0));
                // One paid event_001 grants 300 gems and the hair skin, removes ads (hiding the
                // remove-ads panel), and disables the cell as a one-time purchase.
                Assert.Equal(300, (double)player.ins.currency.gem.num);
                Assert.Contains(Skin("skin_hair_001"), player.ins.skin.dic[data_skin.Type.hair]);
                Assert.True(player.ins.setting.removeAd);
                Assert.False(g.Active(SHOP + "/removeAds/panel"));
                Assert.False(g.Get<ui_button>(SHOP + "/cell_iap_event_001").interactable);   // bought once

                // a cloud load of the same save keeps one record of each pending check
                player.ins.iap.add_verifyinfo_xsolla("payload_1");
                player.ins.Save();
                player.ins.LoadCloud(player.ins.json.ToString());
                Assert.Single(player.ins.iap.purchased);
                Assert.Single(player.ins.iap.verifyInfos);
            });
        }

        [Fact]
        public void SpecialShop_DailyAndVipRewardsOnceADay_StoreRefill_Buff()
        {
            Online("{}", g =>
            {
                Assert.True(g.Active("ui/side_shop/icon_daily_new"));
                g.Call("ui/side_shop", "ui_side_shop.OnClick");
                const string SP = SHOP + "/special";
                Assert.Equal("Become a VIP", g.Text(SP + "/text_vip_left"));
                Assert.False(g.Get<ui_button>(SP + "/button_daily_vip").interactable);
                // The second click on the same day grants nothing: 5 diamonds in all, and the
                // button is disabled.
                g.Call(SP, "ui_win_shop_special.Click_Daily_Reward");
                g.Call(SP, "ui_win_shop_special.Click_Daily_Reward");
                Assert.Equal(5, (double)player.ins.currency.diamond.num);
                Assert.False(g.Get<ui_button>(SP + "/button_daily").interactable);

                // Seven VIP days allow the VIP reward; two claims give 20 gems once, count one
                // daily date, and leave 6 days shown.
                player.ins.currency.vip.Add(7);
                g.Call(SP, "ui_win_shop_special.Click_Daily_Reward_Vip");
                g.Call(SP, "ui_win_shop_special.Click_Daily_Reward_Vip");
                Assert.Equal(20, (double)player.ins.currency.gem.num);
                Assert.Equal(1, (int)player.ins.www.daily_date_num);
                Assert.EndsWith(" 6", g.Text(SP + "/text_vip_left"));
                Assert.False(g.Active("ui/side_shop/icon_daily_new"));

                // the store shows the diamond skin until the refill, 6 hours away
                Assert.True(g.Active(SP + "/obj_store/store_0"));
                Assert.False(g.Active(SP + "/obj_store/store_1"));
                Assert.Equal("skin_hat_001", player.ins.www.skin_store.Single().name);
                Assert.Equal("Store refills in 6h", g.Text(SP + "/obj_store/text_store_refill"));

                // a buff for 10 diamonds: refused with 5, bought with 15
                g.Call(SHOP + "/buff", "ui_win_shop_special_buff.Click");
                Yes(g);
                Assert.Equal("Not enough to pay.", Alert(g));
                Assert.False(player.ins.www.Check_Buff());
                player.ins.currency.diamond.Add(10);
                g.Call(SHOP + "/buff", "ui_win_shop_special_buff.Click");
                Yes(g);
                Assert.Equal(5, (double)player.ins.currency.diamond.num);
                Assert.True(player.ins.www.Check_Buff());
            });
        }

        [Fact]
        public void Events_WindowFromServerEvent_SkinAndPotionForEventCurrency()
        {
            // The events window is built from the server's event_000 entry, and the player gets
            // 515 of its candy currency.
            Online("{\"server\":{\"events\":[\"event_000\"]}}", g =>
            {
                var candy = player.ins.currency.Get_dic("cur_candy");
                candy.Add(515);
                g.Click("ui/side/notice/button_event");
                const string EVENT = "ui/window/events/event_parent/event_000(Clone)";
                var cell = g.Get<ui_win_events_skin_cell>(EVENT + "/cells/cell(Clone)");
                Assert.Equal(Skin("skin_hair_001"), cell.Data);
                Assert.Contains("10", cell.text_price.text);
                // The window shows the candy count and the event currency's icon; the potion costs
                // 500.
                Assert.Equal("515", g.Text(EVENT + "/text_currency"));
                Assert.EndsWith(" 500", g.Text(EVENT + "/potion/text_potion_price"));
                Assert.Equal(candy.element.icon, g.Get<Image>(EVENT + "/img_currency").sprite);
                // The hair skin costs 10 candy, 515 - 10 = 505, and the shown count follows.
                g.Click(EVENT + "/cells/cell(Clone)/button");
                Assert.Equal(505, (double)candy.num);
                Assert.Equal("505", g.Text(EVENT + "/text_currency"));
                Assert.Contains(Skin("skin_hair_001"), player.ins.skin.dic[data_skin.Type.hair]);

                double potion = player.ins.currency.potion.num;
                // A potion takes 505 - 500 = 5 candy and adds one potion; a second is refused with
                // 5 left.
                g.Click(EVENT + "/potion");
                Yes(g);
                Assert.Equal(5, (double)candy.num);
                Assert.Equal(potion + 1, (double)player.ins.currency.potion.num);
                g.Click(EVENT + "/potion");
                Yes(g);
                Assert.Equal("Not enough to pay.", Alert(g));
            });
        }

        [Fact]
        public void Ads_LegendPopupAd_RewardsAfterTheVideo()
        {
            Online("{}", g =>
            {
                // A legend bonus time is set before adding the popup, whose click shows an ad.
                game.ins.fish.time_legend_bonus = 30f;
                ui.ins.popup.Add_legend(50, Vector3.zero);
                g.Run(0.2f);
                Assert.Equal("Amber 50", g.Text("ui/popup/legend/text_popup_legend_amber"));
                g.Call("ui/popup/legend", "ui_popup_legend.Click");
                // The reward is paid only after the video closes; one more frame lets the popup
                // close and the 50 amber arrive.
                g.RunUntilAnswered(() => !addon.ins.ads.showing);
                g.Frames(1);
                Assert.Equal(50, (double)player.ins.currency.amber.num);
                Assert.False(g.Active("ui/popup/legend"));
                Assert.False(addon.ins.ads.showing);
            });
        }

        [Fact]
        public void Ads_Offline_NoReward_InterstitialEvery7Minutes_UntilAdsRemoved_Banner()
        {
            // No GAME_SERVER_URL is set, so the game stays offline; the save is seeded at rank 2.
            using (var g = new GameHost(h => ObscuredPrefs.SetString("player_data", "{\"version\":1.301,\"character\":{\"base\":{\"rank\":2}}}")))
            {
                bool rewarded = false;
                // Offline, a rewarded ad shows the connect-first alert and never calls the reward
                // callback.
                addon.ins.ads.Show(() => rewarded = true, true, true);
                g.RunUntilAnswered(() => !addon.ins.ads.showing);
                Assert.False(rewarded);
                Assert.Equal("Connect to the server first.", Alert(g));

                var inter = addon.ins.admob_interstitial;
                Time.timeScale = 30;
                // At scale 30, 13 s is 390 s, under the 7-minute (420 s) interval, and no
                // interstitial is ready; 15 s is 450 s, and one is ready.
                g.Run(13);                                  // 390 s: not yet
                Assert.False(inter.IsAdReady);
                g.Run(2);
                Assert.True(inter.IsAdReady);
                inter.ShowInterstitial();                   // as a rank-up does; the player closes it
                Assert.False(inter.IsAdReady);

                // Selling everything shows exactly one ad, with placement "intervalport".
                int shown = UnityEngine.UI.MyAdsManager.Instance.shown.Count;
                player.ins.inven.Sell_All_Button_Clicked(null, false);
                Assert.Equal("intervalport", UnityEngine.UI.MyAdsManager.Instance.shown.Skip(shown).Single().placement);

                // The banner lowers the camera by 0.5; removing ads restores its height and stops
                // interstitials, so none is ready 900 s later.
                float y = cam.ins.transform.localPosition.y;
                addon.ins.admob.Show();
                Assert.Equal(y - 0.5f, cam.ins.transform.localPosition.y, 3);
                player.ins.setting.Set_RemoveAD();
                Assert.Equal(y, cam.ins.transform.localPosition.y, 3);
                g.Run(30);
                Assert.False(inter.IsAdReady);
                g.NoErrors();
            }
        }

        [Fact]
        public void Ads_NoInterstitialAtLowRank()
        {
            using (var g = new GameHost())
            {
                Time.timeScale = 30;
                // Without a seeded save, 450 s pass and no interstitial is ready.
                g.Run(15);
                Assert.False(addon.ins.admob_interstitial.IsAdReady);
            }
        }

        [Fact]
        public void Share_And_Follow_RewardOnce()
        {
            using (var g = new GameHost())
            {
                Open(g, "ui/window/share");
                g.Click("ui/window/share/button_twitter");
                // Sharing grants 200 diamonds once and closes the window; a later share through
                // another button adds nothing.
                g.Run(1.5f);
                Assert.Equal(200, (double)player.ins.currency.diamond.num);
                Assert.False(g.Active("ui/window/share"));
                Open(g, "ui/window/share");
                g.Click("ui/window/share/button_facebook");
                g.Run(1.5f);
                Assert.Equal(200, (double)player.ins.currency.diamond.num);

                g.Click("ui/button_setting");
                g.Click("ui/window/win_setting/button_credit");
                // The three credit-window clicks add 40 in all, raising 200 to 240, and after
                // Restart the follow reward is not paid again.
                g.Click("ui/window/credit/button_twitter");
                g.Click("ui/window/credit/button_twitter");
                g.Click("ui/window/credit/button_facebook");
                Assert.Equal(240, (double)player.ins.currency.diamond.num);
                g.Restart();
                Open(g, "ui/window/credit");
                g.Click("ui/window/credit/button_facebook");
                Assert.Equal(240, (double)player.ins.currency.diamond.num);
            }
        }

        [Fact]
        public void Review_AskedAtMost3Times_900sApart()
        {
            using (var g = new GameHost())
            {
                // At scale 30, each Run(30) is 900 s.
                Time.timeScale = 30;
                var warning = g.Get<ui_warning>("ui/warning");
                for (int i = 0; i < 3; i++)
                {
                    // A prompt right after the last one is skipped; after 900 s it shows, and
                    // Close counts as an answer of later.
                    addon.ins.review.Show();
                    Assert.False(warning.isOpened);
                    g.Run(30);                              // 900 s
                    addon.ins.review.Show();
                    Assert.Equal("Enjoying the game? Rate it!", g.Text("ui/warning/Panel/text_info"));
                    g.Call("ui/warning", "ui_warning.Close");   // later
                }
                // After three prompts no fourth appears, even once the game has restarted and 930
                // s have passed, so the count is kept in the save.
                g.Run(30);
                addon.ins.review.Show();
                Assert.False(warning.isOpened);
                g.Restart();
                Time.timeScale = 30;
                g.Run(31);
                addon.ins.review.Show();
                Assert.False(warning.isOpened);
            }
        }

        [Fact]
        public void ShopEmail_ChecksTheAddress()
        {
            using (var g = new GameHost())
            {
                const string EMAIL = "ui/window/paymentwall_email";
                int submitted = 0;
                // Counts calls to the form's submit callback, which must run only once, for the
                // valid address.
                g.Get<ui_win_shopEmail>(EMAIL).onSubmitAction = () => submitted++;
                Open(g, EMAIL);
                // An empty field and an address with no dot after '@' are each refused with their
                // own alert, and nothing is stored.
                g.Call(EMAIL, "ui_win_shopEmail.Submit");
                Assert.Equal("Enter an e-mail address.", Alert(g));
                g.Get<InputField>(EMAIL + "/inputfield_email").text = "fisher@sea";
                g.Call(EMAIL, "ui_win_shopEmail.Submit");
                Assert.Equal("That e-mail address looks wrong.", Alert(g));
                Assert.Null(player.ins.loadEmail());
                // A valid address is stored, closes the form and calls the callback once.
                g.Get<InputField>(EMAIL + "/inputfield_email").text = "fisher@sea.net";
                g.Call(EMAIL, "ui_win_shopEmail.Submit");
                Assert.Equal("fisher@sea.net", player.ins.loadEmail());
                Assert.False(g.Active(EMAIL));
                Assert.Equal(1, submitted);
            }
        }
    
        [Fact]
        public void SpecialShop_ASoldOutStoreHidesItsCell_VipClaimsEarnTheVipSkins()
        {
            Online("{}", g =>
            {
                const string SP = SHOP + "/special";
                g.Call("ui/side_shop", "ui_side_shop.OnClick");
                player.ins.currency.diamond.Add(30);
                // Buying the store's only skin with the 30 diamonds sells the store out, which
                // hides its cell.
                g.Click(SP + "/obj_store/store_0/button");                        // the store's only skin, bought
                g.Call("ui/popup/skin", "ui_popup_skin.Click_Buy");
                Assert.False(g.Active(SP + "/obj_store/store_0"));

                player.ins.currency.vip.Add(7);
                // The UI is refreshed so the special shop picks up the seven VIP days added
                // directly.
                Refresher.UI.Invoke();
                // With no daily VIP claim yet, the skin panel only shows its skin and grants
                // nothing.
                g.Click(SP + "/vip_skin/panel");                                   // a day short: only shown
                Assert.DoesNotContain(Skin("skin_inven_001"), player.ins.skin.list);
                g.Click(SP + "/button_daily_vip");
                Assert.Equal("Daily reward taken (1 days)", g.Text(SP + "/vip_skin/panel/text_daily_done"));
                // After one claim the panel grants the bag skin, and the need text moves on to 2
                // days.
                g.Click(SP + "/vip_skin/panel");
                Assert.Contains(Skin("skin_inven_001"), player.ins.skin.list);
                Assert.Equal("2<size=12><green>Day</green></size>", g.Text(SP + "/vip_skin/panel/obj_need/text_needDate"));
            });
        }
    }
}
