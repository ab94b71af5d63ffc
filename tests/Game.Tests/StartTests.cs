// Issue 5, the start: boot, saves and their slots, old and newer saves.
using System.Globalization;
using SimpleJSON_Ex;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Boots the game in a GameHost and checks the start: the first run, EU consent, saving on quit
    /// and on pause, migrating a 0.9 save, refusing a newer one, Reset, and the separate tester
    /// slot. A save is seeded by the hook passed to GameHost, which writes PlayerPrefs before the
    /// first load reads them. Results are read back through GameHost.Pref after a Restart or an
    /// explicit Save. Each test holds its host in a using block so it is disposed at the end, and
    /// most end with NoErrors.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Looked up through Resources.Load on every access rather than kept in a field; its
        /// Version is what a rewritten save must carry, and its TesterMod flag picks the save slot.
        /// </summary>
        static BuildHelper_Asset BuildOptions { get { return Resources.Load<BuildHelper_Asset>("BuildOptions"); } }

        [Fact]
        public void FirstStartLoadsAnEmptySaveAndShowsTheTitle()
        {
            using (var g = new GameHost())
            {
                // With nothing saved the player loads at once with 0 gold and level 1, and the
                // game stays unstarted until the title's button is clicked.
                Assert.True(player.isLoaded);
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                Assert.Equal(1, (int)player.ins.character.lv);
                Assert.False(game.ins.started);

                // the title: start, then a touch wakes the fisher and the first tutorial shows
                g.Click("ui/button_start");
                Assert.True(game.ins.started);
                // A press and a release on the touch area wake the fisher; three seconds of run
                // time give the tutorial popup time to appear.
                g.Down("ui/touch"); g.Up("ui/touch");
                g.Run(3);
                Assert.Equal("First Cast", g.Text("ui/popup/tutorial/text_title"));
                // Thirty more seconds let anything logged later in the start show up before
                // NoErrors checks.
                g.Run(30);
                g.NoErrors();
            }
        }

        [Fact]
        public void InTheEUTheStartWaitsForConsent()
        {
            // The culture is kept and put back in finally because CurrentCulture is shared, so a
            // German culture left behind would leak into later tests.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (var g = new GameHost())
                {
                    // Under de-DE loading waits: the player is not loaded while the consent panel
                    // shows, and accepting lets it finish within two seconds of run time.
                    Assert.False(player.isLoaded);
                    Assert.True(g.Active("ui/gdpr"));
                    g.Click("ui/gdpr/button_accept");
                    Assert.True(g.RunUntil(() => player.isLoaded, 2));
                    Assert.False(g.Active("ui/gdpr"));
                }
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void ProgressIsThereAfterQuitAndAPauseSavesToo()
        {
            using (var g = new GameHost())
            {
                // 120 gold and one level-up, 1 to 2, must survive a normal Restart, which quits
                // and boots again.
                player.ins.currency.gold.Add(120);
                g.Call("player/character", "player_character.Add_Lv");
                g.Restart();
                Assert.Equal(120, (double)player.ins.currency.gold.num);
                Assert.Equal(2, (int)player.ins.character.lv);

                // paused, then the process ends without a quit
                player.ins.currency.gold.Add(30);
                // Restart with quit false skips the quit's save, so the 150 (120 + 30) read back
                // can only have been written when the game paused.
                Engine.Pause(true);
                g.Restart(quit: false);
                Assert.Equal(150, (double)player.ins.currency.gold.num);
                g.NoErrors();
            }
        }

        [Fact]
        public void AnOlderSaveIsMigratedOnLoad()
        {
            // as saved before 1.0: flat character and ship, away from the start
            var old = JSONNode.Parse("{\"version\":0.9,\"character\":{\"rank\":3,\"lv\":7,\"rod_lv\":2,\"exp\":1.5}," +
                "\"ship\":{\"position\":{\"x\":421,\"y\":176},\"place\":\"place_field_001\"}," +
                "\"currency\":{\"cur_gold\":500},\"record\":{\"x\":1}}");
            // The hook writes the old JSON to player_data before boot, so the very first load has
            // to migrate it.
            using (var g = new GameHost(h => PlayerPrefs.SetString("player_data", old.ToString())))
            {
                Assert.Equal(7, (int)player.ins.character.base_lv);
                Assert.Equal(2, (int)player.ins.character.base_rod_lv);
                // Migration keeps the levels, 7 and rod 2, but turns the saved rank 3 into 0.
                Assert.Equal(0, (int)player.ins.character.base_rank);             // 1.0 starts ranks again
                // The ship saved at x 421 is moved to 401, y 176, with no place and not moving.
                Assert.Equal(new Vector2(401, 176), (Vector2)player.ins.ship.position); // back at the start
                Assert.Null(player.ins.ship.place);                                 // bound nowhere
                Assert.False(player.ins.ship.moving);
                // After Restart the save is written in the new layout under character.base, with
                // the build's version, so the next load needs no migration.
                g.Restart();
                var saved = JSONNode.Parse(GameHost.Pref("player_data"));
                Assert.Equal(BuildOptions.Version, saved["version"].AsFloat);
                Assert.Equal(7, saved["character"]["base"]["lv"].AsInt);
                g.NoErrors();
            }
        }

        [Fact]
        public void AnOldSaveWithAStarterPackLoadsAndSavesAgain()
        {
            // 0.9 with the starter coupon: bought starter_000 (1.2), paid back by mail when the products changed (1.301)
            using (var g = new GameHost(h => PlayerPrefs.SetString("player_data", "{\"version\":0.9,\"coupon\":{\"coupon_starter\":true}}")))
            {
                // The 0.9 coupon_starter flag turns into a purchase of starter_000, so the pack
                // counts as bought and is no longer offered.
                var starter = data.ins.iap.Get_element("starter_000");
                Assert.True(player.ins.iap.bought_item(starter));
                Assert.False(starter.isPurchasable);                                // bought once
                g.Call("player", "player.Save");
                g.NoErrors();
                // The rewritten save lists it as the first purchased entry, with its item code and
                // rewarded set.
                var saved = JSONNode.Parse(GameHost.Pref("player_data"))["iap"]["purchased"][0];
                Assert.Equal("starter_000", saved["item_code"].Value);
                Assert.True(saved["rewarded"].AsBool);
            }
        }

        [Fact]
        public void ASaveFromANewerVersionIsRefused()
        {
            // Version 9.5 is above the build's, so instead of level 40 and 999 gold the load falls
            // back to a fresh player and raises an alert.
            using (var g = new GameHost(h => PlayerPrefs.SetString("player_data",
                "{\"version\":9.5,\"character\":{\"base\":{\"lv\":40}},\"currency\":{\"cur_gold\":999}}")))
            {
                Assert.True(player.isLoaded);
                Assert.Equal(1, (int)player.ins.character.lv);
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                Assert.Equal("The save is from a newer version and was not loaded.", g.Text("ui/alert/myText"));
                // Reading the raw pref after the Restart shows the refused data was left as it
                // was, 999 gold still in it.
                g.Restart();                                                        // the quit's save keeps it
                Assert.Equal(999, JSONNode.Parse(GameHost.Pref("player_data"))["currency"]["cur_gold"].AsInt);
            }
        }

        [Fact]
        public void ResetClearsBothSlotsAndStartsAgain()
        {
            // Both slots are filled first: the tester slot by the hook, the normal slot by the
            // explicit Save after start.
            using (var g = new GameHost(h => PlayerPrefs.SetString("player_data_tester", "{\"version\":1.3}")))
            {
                player.ins.currency.gold.Add(70);
                g.Click("ui/button_start");
                player.ins.Save();
                Assert.NotEqual("", GameHost.Pref("player_data"));

                // Reset must empty both keys, not only the active one, then reload a fresh player
                // with 0 gold and go back to the title.
                g.Call("player", "player.Reset");
                Assert.Equal("", GameHost.Pref("player_data"));
                Assert.Equal("", GameHost.Pref("player_data_tester"));
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                Assert.False(game.ins.started);
                g.NoErrors();
            }
        }

        [Fact]
        public void ATesterBuildKeepsItsOwnSlot()
        {
            using (var g = new GameHost())
            {
                player.ins.currency.gold.Add(100);
                // The restart's hook turns on TesterMod; the game then reads player_data_tester,
                // which is empty, and starts with 0 gold.
                g.Restart(h => BuildOptions.TesterMod = true);
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                player.ins.currency.gold.Add(5);
                // The next Restart reads player_data again and finds the 100 saved before, while
                // the tester's 5 gold stays in its own slot.
                g.Restart();
                Assert.Equal(100, (double)player.ins.currency.gold.num);
                Assert.Equal(5, JSONNode.Parse(GameHost.Pref("player_data_tester"))["currency"]["cur_gold"].AsDouble);
                g.NoErrors();
            }
        }
    }
}
