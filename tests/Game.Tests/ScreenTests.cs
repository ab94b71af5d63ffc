// Issue 12, screens: the HUD and top bar, the side bar, the popup queue, alerts and effects, god mode.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ScreenTests
    {
        /// <summary>
        /// Path prefixes shared by the tests. Notice, Pop and God end in a slash so that a child's
        /// name can be appended directly: Pop + "fish" gives "ui/popup/fish".
        /// </summary>
        const string Touch = "ui/touch", Notice = "ui/side/notice/", Pop = "ui/popup/", God = "ui/godmod/obj_parent/";
        /// <summary>
        /// This is a property rather than a static field, so ui.ins is looked up when a test reads
        /// it, after that test's GameHost exists.
        /// </summary>
        static ui_popup Popup { get { return ui.ins.popup; } }
        /// <summary>
        /// The asset is loaded on each read. The god-mode tests set Godmod through it inside the
        /// callback they pass to GameHost.
        /// </summary>
        static BuildHelper_Asset Options { get { return Resources.Load<BuildHelper_Asset>("BuildOptions"); } }

        // from the title to the fisher awake and idle, the first tutorial closed
        static void Wake(GameHost g)
        {
            // The start button and then one tap on the touch area bring the fisher to idle. The
            // assert fails the test if reaching idle takes longer than the 5 passed to RunUntil.
            g.Click("ui/button_start");
            g.Down(Touch); g.Up(Touch);
            Assert.True(g.RunUntil(() => game.ins.state_now == game.state.idle, 5));
            // Closing the popup on top here keeps it from covering the screens that the tests
            // check next.
            Next(g);
        }
        /// <summary>
        /// Next calls ui_popup.Next on the ui/popup object through GameHost.Call. The tests use it
        /// to close whichever popup is showing.
        /// </summary>
        static void Next(GameHost g) { g.Call("ui/popup", "ui_popup.Next"); }
        /// <summary>
        /// The method name is prefixed with "godmod." and the arguments are passed as strings. For
        /// example, Cheat(g, "Set_Rank", "3") calls godmod.Set_Rank on the godmod object with "3".
        /// </summary>
        static void Cheat(GameHost g, string m, params string[] args) { g.Call("godmod", "godmod." + m, args); }
        /// <summary>
        /// The text is written straight into the InputField, with no key events. A later click or
        /// call must read it.
        /// </summary>
        static void Type(GameHost g, string path, string text) { g.Get<InputField>(path).text = text; }

        // cast, hook with a tap, on to the fight
        static void ToFight(GameHost g)
        {
            // The touch is held across Run(2) so the gauge charges before release. The limits of
            // 10 and 3 bound how long the found and fight states may take to arrive.
            g.Down(Touch); g.Run(2); g.Up(Touch);
            Assert.True(g.RunUntil(() => game.ins.state_now == game.state.found, 10));
            g.Down(Touch); g.Up(Touch);
            Assert.True(g.RunUntil(() => game.ins.state_now == game.state.fight, 3));
        }

        // frames 5 ms of real time apart until cond holds: the server answers on its own thread
        [Fact]
        public void TheHudFollowsChargeLevelRankPlaceAndSailing()
        {
            // The using block disposes the host even when an assert throws, so a failing test does
            // not leave its game running.
            using (var g = new GameHost())
            {
                Wake(g);
                // After 60 of play the clock reads a minute and some seconds, so only the "01:0"
                // prefix is checked. No rank has been gained yet, so the rank reads 0.
                g.Run(60);
                Assert.StartsWith("01:0", g.Text("ui/character/text_time"));
                Assert.Equal("0", g.Text("ui/top_character/text_rank"));

                // holding charges the gauge; cast, the level marker shows while the line waits
                g.Down(Touch); g.Run(1);
                // After holding for 1, the gauge is only partly full. The range 0.45 to 0.6 allows
                // for frame timing instead of demanding an exact amount.
                Assert.InRange(g.Get<Image>("ui/center/charge/img_charge").fillAmount, 0.45f, 0.6f);
                // After release, the level marker is shown and the animator's wait flag is set
                // while the line is out.
                g.Up(Touch); g.Run(1);
                Assert.True(g.Active("ui/center/charge/trans_fishLv"));
                Assert.True(g.Get<Animator>("ui/center/gameState/myAnim").GetBool("wait"));

                // half a level's experience and a rank: percent, rank, the rank's top level, rampage
                player.ins.character.Add_Exp(player.ins.character.exp_need / 2);
                // Adding half of exp_need gives the 50.0 % text. For example, with exp_need 200,
                // adding 100 shows 100/200 with one decimal. Add_Rank then raises the rank to 1.
                g.Call("player/character", "player_character.Add_Rank");
                // The values were changed directly, so the labels are redrawn now, without waiting
                // for a frame to do it.
                Refresher.UI.Invoke();
                Assert.Equal("50.0 %", g.Text("ui/character/text_exp"));
                Assert.Equal("1", g.Text("ui/top_character/text_rank"));
                // The max-level label must equal Get_lvMax(1), the top level of rank 1, which was
                // just reached.
                Assert.Equal(data.ins.setting.Get_lvMax(1).ToString(), g.Text("ui/center/charge/text_lvMax"));
                // One rampage shows level 1. Its bar is nearly, but not entirely, full: between
                // 0.99 and 0.999.
                game.ins.character.Add_rampage(); g.Run(1);
                Assert.Equal("1", g.Text("ui/center/rampage/panel/text_rampage"));
                Assert.InRange(g.Get<Image>("ui/center/rampage/panel/img_rampage").fillAmount, 0.99f, 0.999f);

                // sailing: the place's name, the time left each second, the boss icon on arrival
                g.Call("player/ship", "player_ship.Set_Place", "place_field_001");
                // Running 1.1 rather than 1 makes sure at least one once-a-second update of the
                // sailing countdown has happened.
                g.Run(1.1f);
                Assert.Equal("Deep Field", g.Text("ui/top_place/text_place"));
                Assert.Equal("Sailing..(00:18)", g.Text("ui/top_place/text_timeLeft"));
                // The ship gets up to 30 to arrive. The extra 0.1 lets the top bar redraw after
                // moving turns false.
                Assert.True(g.RunUntil(() => !player.ins.ship.moving, 30));
                g.Run(0.1f);
                Assert.Equal("...", g.Text("ui/top_place/text_timeLeft"));
                // The same boss sprite must appear both in the top bar and in the centre of the
                // screen.
                Assert.Equal("map_boss", g.Get<Image>("ui/top_place/img_placeState").sprite.name);
                Assert.Equal("map_boss", g.Get<Image>("ui/center/placeState/img_placeState").sprite.name);
                // This closes the test by asserting that the host saw no errors at any point
                // during it.
                g.NoErrors();
            }
        }

        [Fact]
        public void TheSideBarShowsEachButtonByItsRuleAndRetriesTheConnection()
        {
            // a server that answers a newer version, started only after the game, on the address it was given
            var state = Path.GetTempFileName();
            // The server's state file. A version_latest of 9 is what makes the version button
            // report a newer version below.
            File.WriteAllText(state, "{\"server\":{\"version_latest\":9}}");
            string url;
            // Start(0) picks a free port. This first server is disposed as soon as it returns its
            // address, so nothing is listening there when the game starts.
            using (var free = new StandinServer.GameServer(state)) url = free.Start(0);
            // The game reads its server address from this variable. The finally block clears it so
            // later tests do not inherit it.
            Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            try
            {
                using (var g = new GameHost())
                {
                    Wake(g);
                    // With no server reachable, the connect button shows and the shop stays
                    // hidden.
                    Assert.True(g.Active(Notice + "button_connect"));
                    Assert.False(g.Active("ui/side_shop"));
                    Assert.False(g.Active("ui/side/legend"));

                    // trace shows the legend button and its percent; without a legend place a tap only tells so
                    player.ins.currency.trace.Add(3);
                    // Trace was added directly, so a redraw is needed before the legend button and
                    // its "3%" label appear.
                    Refresher.UI.Invoke();
                    Assert.True(g.Active("ui/side/legend"));
                    Assert.Equal("3%", g.Text("ui/side/legend/text_rate"));
                    // The 0.5 run gives the alert time to show its text.
                    g.Click("ui/side/legend"); g.Run(0.5f);
                    Assert.Equal("The legend has not shown itself yet.", g.Text("ui/alert/myText"));

                    // The sonar group starts at half alpha. Clicking its button makes it fully
                    // opaque and shows the reach image in the centre.
                    Assert.Equal(0.5f, g.Get<CanvasGroup>("ui/side/sonar").alpha);
                    g.Click("ui/side/sonar/button");
                    Assert.Equal(1f, g.Get<CanvasGroup>("ui/side/sonar").alpha);
                    Assert.True(g.Active("ui/center/sonar/img_reach"));

                    // in the parallel world its button takes the ship home
                    player.ins.dimension.switch_dimension();
                    // After the switch, the redraw shows the parallel button. Its click opens a
                    // warning, Click_Yes confirms, and the ship must be back in the base dimension
                    // within 5.
                    Refresher.UI.Invoke();
                    g.Click(Notice + "button_parallel");
                    g.Call("ui/warning", "ui_warning.Click_Yes");
                    Assert.True(g.RunUntil(() => player.ins.dimension.is_base_dimension(), 5));
                    Assert.False(g.Active(Notice + "button_parallel"));

                    // The condition is always false, so this only runs for the limit of 1. That
                    // lets the failed first connection attempt finish before any server exists.
                    g.RunUntilAnswered(() => false, 1); // the first try has failed
                    using (var server = new StandinServer.GameServer(state))
                    {
                        // The second server takes the port from the address the game was given, so
                        // the game's stored address now reaches it.
                        server.Start(new Uri(url).Port);
                        g.Click(Notice + "button_connect"); // a retry, then 10 s of rest
                        // The button turns non-interactive as soon as it is clicked, before any
                        // answer arrives.
                        Assert.False(g.Get<Button>(Notice + "button_connect").interactable);
                        Assert.True(g.RunUntilAnswered(() => addon.ins.www.isConnected));
                        // After the connection, another 0.5 lets the side bar hide the connect
                        // button and show the shop.
                        g.Run(0.5f);
                        Assert.False(g.Active(Notice + "button_connect"));
                        Assert.True(g.Active("ui/side_shop"));
                        g.Click(Notice + "button_version"); // a newer version: to the store
                        // The version warning uses the version_latest of 9 written into the state
                        // file above.
                        Assert.Equal("A new version is out. Update now?", g.Text("ui/warning/Panel/text_info"));
                        g.Call("ui/warning", "ui_warning.Click_Yes");
                        // Engine.OpenedURLs records every URL the game opened. Only the store page
                        // prefix is checked.
                        Assert.Contains(Engine.OpenedURLs, u => u.StartsWith("https://play.google.com/store/apps/details"));
                    }
                    g.NoErrors();
                }
            }
            finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); File.Delete(state); }
        }

        [Fact]
        public void PopupsShowOneAfterAnotherNewestFirst()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                // Four popups are queued in the order level, fish, parallel, tutorial. The
                // parallel one, the last added that has something to show, opens first.
                Popup.Add_lv(5);
                Popup.Add_Fish(data.ins.fish.dic["fish_nor_000"], ui_popup.State.isNew, 3);
                Popup.Add_parallel(2);
                Popup.Add_tutorial("tutorial_none"); // nothing to show: dropped
                // The 0.2 run gives the first popup time to open. Only one popup shows at a time,
                // so the fish popup stays hidden.
                g.Run(0.2f);
                Assert.Equal("Dimension 2 cleared!", g.Text(Pop + "parallel/text_info"));
                Assert.False(g.Active(Pop + "fish"));
                g.Click(Pop + "parallel");                  // a tap closes it
                // After the tap, the fish popup follows. Its name comes from fish_nor_000, and the
                // new badge comes from State.isNew.
                Assert.Equal("Sardine", g.Text(Pop + "fish/text_name"));
                Assert.True(g.Active(Pop + "fish/img_new"));
                // Next brings up the level popup with 5. After one more Next the queue is empty
                // and nothing is playing.
                Next(g);
                Assert.Equal("5", g.Text(Pop + "lv/text_lv"));
                Next(g);
                Assert.False(Popup.isPlaying);

                // a skin, its preview above it; closing the preview shows the skin again and the worn skins
                Popup.Add_Skin(Resources.Load<data_skin_element>("SO/skin/skin_rod_001"), ui_popup_skin.State.buy);
                // In the buy state, the price is shown as a gem quad tag followed by the amount.
                g.Run(0.2f);
                Assert.Equal("<quad class=\"gem\"> 50", g.Text(Pop + "skin/text_price"));
                // Opening the preview shows the skin's name and switches the camera to preview
                // mode.
                g.Call(Pop + "skin", "ui_popup_skin.Click_Preview");
                Assert.Equal("Coral Rod", g.Text(Pop + "preview/text_name"));
                Assert.Equal(cam.mode.preview, cam.ins.mode_now);
                // Closing the preview returns the camera to main mode, clears the player's preview
                // skin, and leaves the skin popup showing. The next Next closes that popup too.
                Next(g);
                Assert.True(g.Active(Pop + "skin"));
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                Assert.Null(player.ins.skin.preview);
                Next(g);

                // the legend offer closes itself when its bonus time is out
                game.ins.fish.time_legend_bonus = 2f;
                // time_legend_bonus is set before the popup is added, so its countdown starts at 2
                // and reads "Bonus time 2 s".
                Popup.Add_legend(30, Vector3.zero);
                g.Run(0.2f);
                Assert.Equal("Bonus time 2 s", g.Text(Pop + "legend/text_popup_legend_time"));
                // Running 2.2 more passes the 2 s bonus, so the popup has closed itself and the
                // queue is empty.
                g.Run(2.2f);
                Assert.False(g.Active(Pop + "legend"));
                Assert.False(Popup.isPlaying);
                g.Click("ui/side/tutorial"); // a help button opens its tutorial
                Assert.Equal("Setting Sail", g.Text(Pop + "tutorial/text_title"));
                g.NoErrors();
            }
        }

        [Fact]
        public void QuestJournalAndInfinitePopupsShowTheirPages()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                // A quest added as isNew opens the quest popup, showing its task and its gem
                // reward.
                Popup.Add_Quest(data.ins.quest.Get_Quest_Element("quest_sub_farm_000"), ui_popup.State.isNew);
                g.Run(0.2f);
                Assert.Equal("Sail to Fish Farm", g.Text(Pop + "quest/text_task"));
                Assert.Equal("<quad class=\"gem\"> 10", g.Text(Pop + "quest/text_reward"));
                Next(g);

                // a journal has its own popup, a page per {np}
                Popup.Add_Quest(data.ins.quest.Get_Quest_Element("quest_journal_000"), ui_popup.State.none);
                // A journal added with State.none leaves the quest popup closed and opens the
                // journal on its first page.
                g.Run(0.2f);
                Assert.False(g.Active(Pop + "quest"));
                Assert.Equal("Day one: calm seas.", g.Text(Pop + "journal/text_contents"));
                // This journal has two pages. On the first, prev is disabled. After next, the
                // second page shows and next is disabled.
                Assert.False(g.Get<Button>(Pop + "journal/prev").interactable);
                g.Click(Pop + "journal/next");
                Assert.Equal("Day two: a shadow below.", g.Text(Pop + "journal/text_contents"));
                Assert.False(g.Get<Button>(Pop + "journal/next").interactable);
                Next(g);

                // the infinite record counts up; rewards passed on the way turn done
                Popup.Add_infinite(5, 15);
                g.Run(0.2f);
                // The reward cells under pool_parent list levels 10 and 20. Before the count
                // starts, neither is marked done.
                var cells = g.Find(Pop + "infinite/pool_parent").GetComponentsInChildren<ui_popup_infinite_reward_cell>();
                Assert.Equal(new[] { "10", "20" }, cells.Select(c => c.text_lv.text));
                Assert.False(cells[0].isDone);
                // Within 5 the count reaches 15. Passing 10 marks the first cell done, while 20 is
                // never reached.
                Assert.True(g.RunUntil(() => g.Text(Pop + "infinite/text_lv") == "15", 5));
                Assert.True(cells[0].isDone);
                Assert.False(cells[1].isDone);
                g.NoErrors();
            }
        }

        [Fact]
        public void AlertsTipsRewardIconsAndDamageNumbers()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                var alert = ui.ins.alert;
                alert.alert("alert_no_gold"); // grows in, stays 2 s, shrinks
                // At 0.5 the alert is at full scale 1. The ui canvas group stays at alpha 1.
                g.Run(0.5f);
                Assert.Equal("Not enough gold.", g.Text("ui/alert/myText"));
                Assert.Equal(1f, alert.transform.localScale.x);
                Assert.Equal(1f, g.Get<CanvasGroup>("ui").alpha); // only the alert fades
                // The 3 extra outlast the 2 s stay and the shrink, so the scale is back to 0.
                g.Run(3);
                Assert.Equal(0f, alert.transform.localScale.x);
                // While pause is set, a new alert does not play.
                alert.pause = true;
                alert.alert("alert_no_gold");
                g.Run(0.5f);
                Assert.False(alert.isPlaying);
                alert.pause = false;
                // Once pause is cleared, the next alert must play within 31. Its text shows it is
                // the cast tip, not the gold alert raised during the pause.
                Assert.True(g.RunUntil(() => alert.isPlaying, 31)); // the tip: idle, not at the harbor
                Assert.Equal("Tap and hold to cast.", g.Text("ui/alert/myText"));

                // three gems fly to the gem counter, then back to the pool
                player.ins.currency.gem.Add(3, new Vector3(10, 10, 0), false);
                // Adding 3 gems at (10, 10, 0) spawns one effect cell per gem.
                g.Run(0.5f);
                var cells = g.Find("ui/effect").GetComponentsInChildren<ui_effect_cell>();
                Assert.Equal(3, cells.Length);
                // Each cell must either reach pos_gem or already be inactive within 5.
                Assert.True(g.RunUntil(() => cells.All(c => c.transform.position == ui.ins.effect.pos_gem.position || !c.gameObject.activeSelf), 5));
                g.Run(1);
                // GetComponentsInChildren skips inactive objects by default. Cells that went back
                // to the pool as inactive objects therefore leave this list empty.
                Assert.Empty(g.Find("ui/effect").GetComponentsInChildren<ui_effect_cell>());

                // each hit shows its damage, a critical one in yellow
                ToFight(g);
                // Life is recorded before each hit. The number shown must equal the drop in life,
                // formatted by bigNum_toString.
                double life = game.ins.life_left;
                g.Down(Touch); g.Up(Touch);
                Assert.Equal(stringFormat.bigNum_toString(life - game.ins.life_left), LastDamage(g));
                life = game.ins.life_left;
                // Fight_Attack with "1e9" and "true" is a critical hit. The yellow text shows the
                // life that was left, not 1e9, so the number shown is the damage actually taken.
                g.Call("game", "game.Fight_Attack", "1e9", "true");
                Assert.Equal("<yellow>" + stringFormat.bigNum_toString(life) + "</yellow>", LastDamage(g));
                g.NoErrors();
            }
        }

        // the newest damage number (drawn last)
        static string LastDamage(GameHost g)
        {
            var t = g.Find("ui/fishDmg").transform;
            // The last child is taken as the newest. With no children, GetChild(-1) throws.
            return t.GetChild(t.childCount - 1).GetComponent<ui_fishDmg_cell>().text_dmg.text;
        }

        [Fact]
        public void GodModCheatsFillAndEmptyAndMarkTheSave()
        {
            // The callback given to GameHost sets Godmod on the build options for this host.
            using (var g = new GameHost(h => Options.Godmod = true))
            {
                Wake(g);
                Cheat(g, "Add_Currency", "cur_gold"); // empty: filled
                // On an empty wallet, the first gold cheat fills it to 1e6, marks the save as god
                // mode, and raises the god-mode alert.
                Assert.Equal(1e6, (double)player.ins.currency.gold.num);
                Assert.True(player.ins.setting.godmod);
                Assert.Equal("God mode.", g.Text("ui/alert/myText"));
                Cheat(g, "Add_Currency", "cur_gold"); // full: emptied
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                // Mastery_Max toggles as well. The first call sets every mastery to its
                // levels.Length, and the second sets them all back to 0.
                Cheat(g, "Mastery_Max");
                Assert.All(data.ins.mastery.dic, m => Assert.Equal(m.Value.levels.Length, (int)player.ins.mastery.dic[m.Key]));
                Cheat(g, "Mastery_Max");
                Assert.All(data.ins.mastery.dic, m => Assert.Equal(0, (int)player.ins.mastery.dic[m.Key]));

                // Set_AllLvMax sets character level, rod level and the level of turret 3 to
                // overLv_max_now.
                Cheat(g, "Set_AllLvMax");
                int max = player.ins.status.overLv_max_now();
                Assert.Equal(max, (int)player.ins.character.lv);
                Assert.Equal(max, (int)player.ins.character.rod_lv);
                Assert.Equal(max, (int)player.ins.turret[3].lv);
                Cheat(g, "Set_Rank", "3");
                Assert.Equal(3, (int)player.ins.character.rank);
                Cheat(g, "Set_AllSkin");
                // Every skin in the data must be listed under its type in the player's skin
                // dictionary.
                Assert.All(data.ins.skin.list, s => Assert.Contains(s, player.ins.skin.dic[s.type]));
                Cheat(g, "Add_ItemRand");
                Assert.NotEmpty(player.ins.inven.item_list);
                Cheat(g, "Remove_ItemAll");
                Assert.Empty(player.ins.inven.item_list);
                // Hide_AddonUI deactivates godmod/ui_addon.
                Cheat(g, "Hide_AddonUI");
                Assert.False(g.Active("godmod/ui_addon"));

                // a fight taps by itself; one punch ends it
                ToFight(g);
                // Three frames into the fight, taps per second is already above 0, although the
                // test gave no touch.
                g.Frames(3);
                Assert.True(game.ins.tps > 0);
                // One punch leaves no life. The fight must then reach done within 5, counted as a
                // success.
                Cheat(g, "Fish_OnePunch");
                Assert.Equal(0, game.ins.life_left);
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.done, 5));
                Assert.True(game.ins.success);
                // After Restart, the god-mode flag read back from the save is still true.
                g.Restart();
                Assert.True(player.ins.setting.godmod); // the save stays marked
                g.NoErrors();
            }
        }

        [Fact]
        public void TheGodModPanelSlidersRankInputAndSimulator()
        {
            using (var g = new GameHost(h => Options.Godmod = true))
            {
                Wake(g);
                // The watermark shows at once. The panel under obj_parent stays hidden until
                // Button_OnOff opens it.
                Assert.True(g.Active("ui/godmod/obj_watermark"));
                Assert.False(g.Active(God));
                g.Call("ui/godmod", "ui_godmod.Button_OnOff");
                Assert.Equal("1", g.Text(God + "simulator/input_lv"));

                g.Get<Slider>(God + "slider_time").value = 0.5f; // play time 151 times as fast
                double passed = player.ins.time.passed;
                g.Run(1);
                // At 151 times speed, 1 of running adds about 151 to time.passed. The range 145 to
                // 155 allows for frame steps.
                Assert.InRange(player.ins.time.passed - passed, 145, 155);
                // With the speed slider at its top, speed_mult reads 41.
                g.Get<Slider>(God + "slider_speed").value = 1f;
                Assert.Equal(41f, godmod.ins.speed_mult);
                g.Get<Slider>(God + "slider_haste").value = 1f; // the whole game 31 times
                Assert.Equal(31f, Time.timeScale);
                // Haste is set back to 0 so the rest of the test runs at normal time scale.
                g.Get<Slider>(God + "slider_haste").value = 0f;

                Type(g, "ui/godmod/input_rank", "5");
                // Input_rank reads the field, sets rank 5, empties the field, and shows 5 in
                // text_rank.
                g.Call("ui/godmod", "ui_godmod.Input_rank");
                Assert.Equal(5, (int)player.ins.character.rank);
                Assert.Equal("", g.Text("ui/godmod/input_rank"));
                Assert.Equal("5", g.Text("ui/godmod/text_rank"));

                Type(g, God + "simulator/input_lv", "7");
                Type(g, God + "simulator/input_place_monument_gold", "2");
                // Clicking the simulator applies the level and place fields typed above: level 7,
                // and level 2 for place_monument_gold.
                g.Click(God + "simulator");
                Assert.Equal(7, (int)player.ins.character.lv);
                Assert.Equal(2, (int)player.ins.place.Get_dic(data.ins.place.dic["place_monument_gold"]).lv);
                g.NoErrors();
            }
        }

        [Fact]
        public void WithoutGodModTheCheatsDoNothingAndThePanelIsGone()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                // Without god mode the scene has no godmod panel at all.
                Assert.Null(Engine.Find("ui/godmod"));
                Cheat(g, "Add_Currency", "cur_gold");
                Cheat(g, "Set_Rank", "5");
                // Even with haste_mult written directly, Time.timeScale stays 1. None of the
                // cheats above change gold, rank or the save's flag.
                godmod.ins.haste_mult = 1;
                Assert.Equal(0, (double)player.ins.currency.gold.num);
                Assert.Equal(0, (int)player.ins.character.rank);
                Assert.Equal(1f, Time.timeScale);
                Assert.False(player.ins.setting.godmod);
                g.NoErrors();
            }
        }

        // the bottom tab's pages open from their tabs and the side bar; their buttons claim a quest, its group's reward, a record
        [Fact]
        public void TheBottomTabsPagesOpenFromTheirButtonsAndClaimByTheirs()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                // Cell is the path of the first cloned cell under a page's cell_parent. For
                // example, Page + "win_quest" + Cell + "/button_reward" is that cell's reward
                // button.
                const string Page = "ui/tab_bottom/parent_page/", Cell = "/cell_parent/cell_prefab(Clone)";
                var quest = data.ins.quest.Get_Quest_Element("quest_main_000");
                // A task credit of 3 for fish_nor_000 lets the reward button claim the quest. Its
                // status becomes Done and gold becomes 100.
                player.ins.quest.Add_Quest(quest);
                player.ins.quest.Add_Task("fish_nor_000", 3);
                g.Click("ui/tab_bottom/parent_button/tab_quest");
                g.Click(Page + "win_quest" + Cell + "/button_reward");
                Assert.Equal(data_quest_element.Status.Done, quest.currentStatus);
                Assert.Equal(100, (double)player.ins.currency.gold.num);
                Assert.True(g.Active(Notice + "button_quest"));                   // its group is complete
                // Claiming the group raises gold to 200, marks the group Done, and hides the quest
                // notice.
                g.Click(Page + "win_quest/Panel_group/button_group");
                Assert.Equal(data_quest_group_element.Status.Done, quest.parent_group.currentStatus);
                Assert.Equal(200, (double)player.ins.currency.gold.num);         // what the wallet can't hold goes by mail
                Assert.False(g.Active(Notice + "button_quest"));

                g.Click("ui/tab_bottom/parent_button/tab_rank");                   // what each rank unlocks
                Assert.False(g.Active(Page + "win_quest"));
                // The rank page lists four cells, and opening it hides the quest page.
                Assert.Equal(4, g.Find(Page + "win_rank").GetComponentsInChildren<ui_win_rewards_rank_cell>().Length);

                // Twelve balloons popped, followed by a redraw, show the side record button.
                player.ins.record.Add_num("record_balloon", 12);
                Refresher.UI.Invoke();
                g.Click("ui/side/record");
                var cell = g.Find(Page + "win_record").GetComponentsInChildren<ui_win_rewards_record_cell>().First(c => c.text_todo.text.StartsWith("Balloons"));
                // The click goes through Engine.Click on the cell's own button, and one frame
                // applies it.
                Engine.Click(cell.button_reward.gameObject); g.Frames(1);
                Assert.Equal(1, (double)player.ins.currency.gem.num);
                // The claim gives 1 gem, moves the balloon record to Lv.2, and hides the side
                // record button.
                Assert.StartsWith("Balloons popped <leafgreen><size=10>Lv.2", cell.text_todo.text);
                Assert.False(g.Active("ui/side/record"));
                g.NoErrors();
            }
        }

        // the settings' coupon and cloud-save windows, answered by the server stand-in; the warning's no and yes buttons
        [Fact]
        public void TheSettingsOpenTheCouponAndCloudSaveWindowsWhoseButtonsAskTheServer()
        {
            var state = Path.GetTempFileName();
            // The server state holds one coupon, GIFT10, worth 10 gems.
            File.WriteAllText(state, "{\"coupons\":{\"GIFT10\":{\"item\":{\"cur_gem\":10}}}}");
            using (var server = new StandinServer.GameServer(state))
            {
                // The address is set before the GameHost is built so that the game connects to
                // this server.
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start(0));
                try
                {
                    using (var g = new GameHost())
                    {
                        Wake(g);
                        g.Call("player/character", "player_character.Add_Rank");
                        g.Call("player/character", "player_character.Add_Rank");
                        g.Click("ui/button_setting");
                        g.Click("ui/window/win_setting/button_coupon");
                        Type(g, "ui/window/win_coupon/inputfield_coupon", "GIFT10");
                        g.Click("ui/window/win_coupon/button_submit");
                        // RunUntilAnswered waits until the coupon's 10 gems have arrived.
                        Assert.True(g.RunUntilAnswered(() => (double)player.ins.currency.gem.num == 10));
                        Assert.Equal("Save to the cloud?", g.Text("ui/warning/Panel/text_info"));   // a coupon offers a save
                        // Choosing no on the save offer closes the warning.
                        g.Click("ui/warning/Panel/button_no");
                        Assert.False(g.Active("ui/warning/Panel/text_info"));

                        g.Click("ui/window/win_setting/button_savedata");
                        g.Click("ui/window/win_ralvarenSave/save_button");
                        // The save asks first. After yes, the wait ends once the server has
                        // written a "users" entry into its state file.
                        g.Click("ui/warning/Panel/button_yes");
                        Assert.True(g.RunUntilAnswered(() => File.ReadAllText(state).Contains("\"users\"")));
                        // Loading opens a warning naming where the save comes from. No declines
                        // it.
                        g.Click("ui/window/win_ralvarenSave/load_button");
                        Assert.True(g.RunUntilAnswered(() => g.Active("ui/warning/Panel")));
                        Assert.StartsWith("Load the cloud save from", g.Text("ui/warning/Panel/text_info"));
                        g.Click("ui/warning/Panel/button_no");
                        // This window is opened by name through ui_win.Open rather than by a
                        // button.
                        g.Call("ui/window", "ui_win.Open", "win_ralvarenSave_testerLoad");   // the tester's: a user id typed
                        Type(g, "ui/window/win_ralvarenSave_testerLoad/inputfield_userid", "nobody");
                        g.Click("ui/window/win_ralvarenSave_testerLoad/button_submit");
                        // The unknown user id "nobody" ends in the load-failure alert.
                        Assert.True(g.RunUntilAnswered(() => g.Text("ui/alert/myText") == "Loading from the cloud failed."));
                        g.NoErrors();
                    }
                }
                finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); File.Delete(state); }
            }
        }

        // the top bar's place button opens the map (off before the first catch); a touch on the sea closes it
        [Fact]
        public void ThePlaceButtonEntersMapModeOnceAFishIsCaught()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                g.Click("ui/top_place");
                // Before any catch, clicking the place button leaves the camera in main mode.
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                // Recording one successful catch and redrawing enables the button. Its click then
                // shows both the map panel and the map camera.
                player.ins.record.Add_num("record_fish_success");
                Refresher.UI.Invoke();
                g.Click("ui/top_place");
                Assert.True(g.Active("ui/map/Panel") && g.Active("cam/map"));
                g.Click("ui/map/Panel/button_portal");
                Assert.Equal(map.State.portal, map.ins.state);
                // In the portal state, a touch on the sea closes both the portal button and the
                // map camera.
                g.Down(Touch); g.Up(Touch);
                Assert.False(g.Active("ui/map/Panel/button_portal") || g.Active("cam/map"));
                g.NoErrors();
            }
        }

        // a panel hides what it holds: the rampage's level and bar without a rampage
        [Fact]
        public void TheRampagesTextAndBarHideWithItsPanel()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                g.Call("player/character", "player_character.Add_Rank");
                // activeInHierarchy also counts parents, so the text and the bar read inactive
                // while their panel is hidden.
                Assert.False(g.Find("ui/center/rampage/panel/text_rampage").activeInHierarchy);
                Assert.False(g.Find("ui/center/rampage/panel/img_rampage").activeInHierarchy);
                game.ins.character.Add_rampage(); g.Run(0.1f);
                Assert.True(g.Find("ui/center/rampage/panel/text_rampage").activeInHierarchy);
                g.NoErrors();
            }
        }

        [Fact]
        public void AFadeInCutShortByHidingLeavesItsGroupAtTheTargetAlpha()
        {
            using (var g = new GameHost())
            {
                var group = new GameObject("group").AddComponent<CanvasGroup>();
                // Attatch_Script starts a fade toward 0.8 on a bare CanvasGroup. The group is
                // deactivated after only 0.1, and its alpha must already equal the 0.8 target.
                LazyLoadAlphaAnimation.Attatch_Script(group, 0.8f);
                g.Run(0.1f);
                group.gameObject.SetActive(false);
                Assert.Equal(0.8f, group.alpha);
                g.NoErrors();
            }
        }
    }
}
