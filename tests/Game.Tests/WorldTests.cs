// Issue 9, the world: travel, auto-move, places, dimensions, the map, the rank-unlock showcase.
using System.Linq;
using SimpleJSON_Ex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the world through a GameHost: At seeds a save with the ship at a place, Wake starts
    /// the game and wakes the fisher, and Shown waits for the place's prefab to appear beside the
    /// ship. Each test then clicks markers, buttons and warnings and checks currencies, places and
    /// texts through the static player, data, game and map objects. A warning opened by a click is
    /// answered with Yes, which must come after that click. Time advances only through Run and
    /// RunUntil, so every wait is in run seconds, and most tests end with NoErrors.
    /// </summary>
    public class WorldTests
    {
        /// <summary>
        /// Reads the place data by name from data.ins; a name missing from the dictionary throws.
        /// </summary>
        internal static data_place_element Place(string name) { return data.ins.place.dic[name]; }

        // the map marker of a place, as its button calls it
        internal static void ClickMarker(GameHost g, string place) { g.Call("map/parent_place/" + place, "map_place.OnClick"); }

        /// <summary>
        /// Answers the open warning; it only means something right after the click that opened one.
        /// </summary>
        internal static void Yes(GameHost g) { g.Call("ui/warning", "ui_warning.Click_Yes"); }

        // the title's start, then a touch wakes the fisher (the places show while idle)
        internal static void Wake(GameHost g) { g.Click("ui/button_start"); g.Down("ui/touch"); g.Up("ui/touch"); g.Run(3); }

        // the place's prefab, shown beside the ship once it has arrived
        internal static string Shown(GameHost g, string place)
        {
            // Instantiated prefabs carry (Clone) in their names under anim/place; the wait allows
            // up to 45 run seconds and fails with the place's name if nothing appears.
            var path = "anim/place/" + place + "(Clone)";
            Assert.True(g.RunUntil(() => Engine.Find(path) != null, 45), place + " not shown");
            return path;
        }

        // a game saved with the ship at a place, and more save keys ('key': value, written with ' for ")
        internal static GameHost At(string place, string more = "", System.Action<GameHost> before = null)
        {
            // The saved position is taken from the place's own asset, so the ship loads already
            // standing at the place.
            Vector2 p = Resources.Load<data_place_element>("SO/place/" + place).position;
            // Keys in more are joined straight in front of ship, so more must be empty or end with
            // a comma; every single quote then becomes a double quote, so callers can write JSON
            // without escapes.
            return new GameHost(h => { if (before != null) before(h); PlayerPrefs.SetString("player_data", ("{'version':1.301," + more + "'ship':{'base':{'position':{'x':" +
                p.x + ",'y':" + p.y + "},'place':'" + place + "'}}}").Replace('\'', '"')); });
        }

        [Fact]
        public void TheShipSailsToAPlaceOnTheMapAndArrives()
        {
            using (var g = new GameHost())
            {
                ClickMarker(g, "place_field_000");
                // Clicking a marker starts sailing at once; 1.5 s later the top bar shows the time
                // left, and 10 s more bring the ship in.
                Assert.True(player.ins.ship.moving);
                g.Run(1.5f);
                Assert.StartsWith("Sailing..(00:0", g.Text("ui/top_place/text_timeLeft"));
                g.Run(10);
                Assert.Equal(Place("place_field_000"), player.ins.ship.place_now);
                // Arrival is saved right away: the place is read from the stored pref without any
                // Restart.
                Assert.Equal("place_field_000", JSONNode.Parse(GameHost.Pref("player_data"))["ship"]["base"]["place"].Value);
                g.NoErrors();
            }
        }

        [Fact]
        public void PortalsAreFreeBetweenFreePlacesPaidWithManaOrPotionsAndTheFarmsHasACooldown()
        {
            using (var g = At("place_field_000"))
            {
                ClickMarker(g, "place_harbor_000");                     // both free portals: no warning, no mana
                g.Run(8);
                Assert.Equal(Place("place_harbor_000"), player.ins.ship.place_now);
                // Mana is still 100 after the trip, so going between two free portal places costs
                // nothing.
                Assert.Equal(100, (double)player.ins.currency.mana.num);

                // portal mode: 23 mana for 22.4 units; with no mana one potion (30 mana) covers it
                player.ins.currency.mana.Use(100);
                // Mana and potions are spent to zero, so the portal warning can be accepted but
                // not paid.
                player.ins.currency.potion.Use(10);
                g.Call("ui/map", "ui_map.Click_Portal");
                ClickMarker(g, "place_field_001");
                Assert.Equal("Open a portal for 23 mana?", g.Text("ui/warning/Panel/text_info"));
                Yes(g);
                // With no mana the cost falls to potions, and with none left the portal is refused
                // with an alert.
                Assert.Equal("Not enough potions.", g.Text("ui/alert/myText"));
                player.ins.currency.potion.Add(1);
                ClickMarker(g, "place_field_001");                       // SmartMove: paid, so it sails
                Assert.True(player.ins.ship.moving);
                // Portal mode is opened again while the ship is under way; this time the one
                // potion pays and the ship goes by portal.
                g.Call("ui/map", "ui_map.Click_Portal");
                ClickMarker(g, "place_field_001");
                Yes(g);
                Assert.Equal(0, (double)player.ins.currency.potion.num);
                g.Run(8);
                Assert.Equal(Place("place_field_001"), player.ins.ship.place_now);
                // The potion's 30 mana minus the 23 due leaves 7, the lower bound; the range
                // leaves room up to 10.
                Assert.InRange((double)player.ins.currency.mana.num, 7, 10);

                // the farm portal, then its cooldown; SmartMove takes it while it is ready
                g.Call("ui/map", "ui_map.Click_Portal_Farm");
                Yes(g);
                g.Run(8);
                Assert.Equal(Place("place_farm_000"), player.ins.ship.place_now);
                ClickMarker(g, "place_field_001");
                g.Call("ui/map", "ui_map.Click_Portal_Farm");
                // Used once, the farm portal refuses until its cooldown has run; 10 s later a
                // click on the farm marker offers it again through its warning.
                Assert.Equal("Still recharging.", g.Text("ui/alert/myText"));
                g.Run(10);
                ClickMarker(g, "place_farm_000");
                Assert.Equal("Use the farm portal?", g.Text("ui/warning/Panel/text_info"));
                g.NoErrors();
            }
        }

        [Fact]
        public void AutoMoveSailsToTheNearOrTheRareTargetAndAutosellsAtTheField()
        {
            // Seeded at rank 2 with mastery_move 5 and mastery_chargepin 2; one item is added to
            // the inventory for auto-sell to sell.
            using (var g = At("place_monument_gold", "'character':{'base':{'rank':2}},'mastery':{'mastery_move':5,'mastery_chargepin':2},"))
            {
                player.ins.inven.Add(Resources.Load<data_item_element>("SO/item/item_000"), null);
                g.Click("ui/side/button_autoMove");
                g.Click("ui/window/win_autoMove/button_start");                    // no target picked: refused
                Assert.Equal("Auto-move is not available.", g.Text("ui/alert/myText"));
                g.Click("ui/window/win_autoMove/toggle_gem");
                g.Click("ui/window/win_autoMove/obj_autoSell/toggle_autoSell");
                // Buying a ticket goes through a warning, and its count then shows in the window.
                g.Click("ui/window/win_autoMove/obj_autoSell/button_autosell_add");   // one autosell for 2 potions
                Yes(g);
                Assert.StartsWith("Auto-sell tickets: ", g.Text("ui/window/win_autoMove/obj_autoSell/text_autosell_num"));
                g.Click("ui/window/win_autoMove/button_start");
                Assert.Equal(Place("place_field_000"), player.ins.ship.place);   // near: the closest charged field below the rank
                Assert.False(g.Active("ui/window/win_autoMove"));

                g.Call("player/ship", "player_ship.UnSet_Place");                   // a manual pick stops it
                Assert.Equal(game_automove.State.off, game.ins.automove.state_now);
                g.Click("ui/side/button_autoMove");
                g.Click("ui/window/win_autoMove/toggle_rare");
                g.Click("ui/window/win_autoMove/button_start");
                Assert.Equal(Place("place_field_001"), player.ins.ship.place);   // rare: the highest-ranked one
                // Waits up to 40 s for arrival; at the field the item is sold for 50 gold and the
                // one auto-sell ticket is used up.
                Assert.True(g.RunUntil(() => player.ins.ship.place_now != null, 40));
                Assert.Empty(player.ins.inven.item_list);                  // sold at the field
                Assert.Equal(50, (double)player.ins.currency.gold.num);
                Assert.Equal(0, (double)player.ins.currency.autosell.num);

                player.ins.mastery.dic["mastery_chargepin"] = 0;                    // locked: auto-sell hides
                g.Click("ui/side/button_autoMove");
                Assert.True(g.Active("ui/window/win_autoMove/obj_autoSell_Disabled"));
                Assert.False(g.Active("ui/window/win_autoMove/obj_autoSell"));
                // The add button under the hidden panel must not take potions, so the count is
                // compared before and after the click.
                double potion = player.ins.currency.potion.num;
                g.Click("ui/window/win_autoMove/obj_autoSell/button_autosell_add");
                Assert.Equal(potion, (double)player.ins.currency.potion.num);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheMonumentAndTheLegendUpgradeForAmberUpToTheirCap()
        {
            // the saved next legend index is past the list of one legend place: it wraps to it
            using (var g = At("place_monument_gold", "'currency':{'cur_amber':1000,'cur_essence':300},'place':{'place_legend_000':{'lv':7}},'place_legend_next':1,"))
            {
                Wake(g);
                var monument = Shown(g, "place_monument_gold");
                for (int i = 0; i < 5; i++)                        // 10, 15, 23, 34, 51 amber; cap 5 at rank 0
                {
                    g.Click(monument + "/button_upgrade");
                    Yes(g);
                }
                Assert.Equal(5, (int)player.ins.place.dic["place_monument_gold"].lv);
                // 1000 - (10 + 15 + 23 + 34 + 51) = 1000 - 133 = 867 amber left.
                Assert.Equal(867, (double)player.ins.currency.amber.num);
                Assert.Equal("Gold +50%", g.Text(monument + "/text_info"));
                // A sixth upgrade above the cap of 5 is refused with an alert and costs nothing.
                g.Click(monument + "/button_upgrade");
                Assert.Equal("It cannot be upgraded further now.", g.Text("ui/alert/myText"));

                // the legend place opens while trace is full; two upgrades asked at lv 7 give only lv 8
                ClickMarker(g, "place_legend_000");
                Assert.Equal(Place("place_monument_gold"), player.ins.ship.place);   // not its turn: the ship stays
                // With 100 trace added the same marker click now sails to the legend place.
                player.ins.currency.trace.Add(100);
                ClickMarker(g, "place_legend_000");
                Assert.True(g.RunUntil(() => player.ins.ship.place_now != null, 20));
                var legend = Shown(g, "place_legend_000");
                g.Click(legend + "/button_upgrade");
                Yes(g);
                g.Find(legend).SetActive(false); g.Find(legend).SetActive(true);   // hidden mid-animation: cancelled, not stuck
                g.Click(legend + "/button_upgrade");
                g.Click(legend + "/button_upgrade");
                // Each of the two asked upgrades needs its own Yes, and 5 s after each lets its
                // animation finish.
                Yes(g); g.Run(5);
                Yes(g); g.Run(5);
                Assert.Equal(8, (int)player.ins.place.dic["place_legend_000"].lv);
                // Only one upgrade, lv 7 to 8, is paid: 171 amber, leaving 696.
                Assert.Equal(867 - 171, (double)player.ins.currency.amber.num);

                // at 8 it is awakened with essence; the flag holds until trace empties and fills again
                g.Click(legend + "/button_upgrade");
                // At lv 8 the button turns to awakening, priced in essence, and the warning shows
                // both the cost and the stock.
                Assert.Equal("Spend 250 essence (you have 300) to awaken the legend?", g.Text("ui/warning/Panel/text_info"));
                Yes(g);
                // 300 - 250 = 50 essence left.
                Assert.Equal(50, (double)player.ins.currency.essence.num);
                Assert.True(g.Active(legend + "/obj_legend_upgrade"));
                // Trace dropping by one clears place_legend; filling it again brings the legend
                // place back but with the upgrade flag false.
                player.ins.currency.trace.Use(1);
                Assert.Null(player.ins.place.place_legend);
                player.ins.currency.trace.Add(1);
                Assert.Equal(Place("place_legend_000"), player.ins.place.place_legend);
                Assert.False((bool)player.ins.place.place_legend_upgrade);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheFarmStoresGoldAndExpByTimeAndShowsTheSelectedSkin()
        {
            // Seeded with time passed 100, the farm's time_gold at 85 and the farm_gold_000 skin
            // at lv 1.
            using (var g = At("place_farm_000", "'time':{'passed':100},'farm':{'time_gold':85},'craft':{'farm_gold_000':{'lv':1}},"))
            {
                Wake(g);
                var farm = Shown(g, "place_farm_000");
                g.Run(1);
                // 18 of 60 s is 0.3, checked with a margin either side.
                Assert.InRange(g.Get<Image>(farm + "/img_gold_fill").fillAmount, 0.25f, 0.35f);   // 18 of 60 s stored
                Assert.True(g.Get<ui_button>(farm + "/button_gold").interactable);
                // Collecting pays gold and exp and empties the store, so the button goes inactive
                // and a second click pays nothing.
                g.Click(farm + "/button_gold");
                double gold = (double)player.ins.currency.gold.num;
                Assert.True(gold > 0);
                Assert.True(player.ins.character.exp > 0);
                g.Run(1);
                Assert.False(g.Get<ui_button>(farm + "/button_gold").interactable);  // the store starts again
                g.Click(farm + "/button_gold");
                Assert.Equal(gold, (double)player.ins.currency.gold.num);
                // One second after collecting the countdown to a full 60 s store reads 00:59.
                Assert.Equal("00:59", g.Text(farm + "/text_gold_fill_left"));

                Assert.Equal(1, g.Find(farm + "/gold").transform.childCount);     // the default skin
                // Selecting the skin by name adds a child named after it under gold.
                g.Call("player/farm", "player_farm.Set_selected", "farm_gold_000");
                Assert.NotNull(Engine.Find(farm + "/gold/farm_gold_000"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheHarborsNpcSaysTheLinesOfTheRankReached()
        {
            // a line of another npc whose name begins with this one's is not among them
            using (var g = At("place_harbor_000", "", h => stringFormat.lang_json["npc_default_old_0_0"]["en"] = "Old times."))
            {
                // The added line goes into stringFormat.lang_json before boot, so it sits among
                // the lines loaded with the others.
                var said = g.Find(Shown(g, "place_harbor_000") + "/text_dialogue").GetComponent<Text>();
                var rank0 = new[] { "Fair winds!", "The big ones bite at the fields." };
                // Three checks 10 s apart: each line shown must be one of the rank 0 lines.
                for (int i = 0; i < 3; i++) { g.Run(10); Assert.Contains(said.text, rank0); }
                g.Call("player/character", "player_character.Add_Rank");
                // After one rank up a line outside the rank 0 set must appear within 100 s.
                Assert.True(g.RunUntil(() => !rank0.Contains(said.text), 100));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheWheelPaysMasteryBySectorAndTheMolesTheirScore()
        {
            // The place's rand of 100 is the wheel's stop, and special_000 at lv 1 gives the craft
            // bonus.
            using (var g = At("place_special_000", "'place':{'place_special_000':{'rand':100}},'craft':{'special_000':{'lv':1}},"))
            {
                Wake(g);
                var wheel = Shown(g, "place_special_000");
                g.Click(wheel + "/button_run");
                g.Find(wheel).SetActive(false); g.Find(wheel).SetActive(true);     // hidden mid-spin: it can spin again
                g.Click(wheel + "/button_run");
                g.Run(10);
                // 30 * 1.1 = 33.
                Assert.Equal(33, (double)player.ins.currency.mastery.num);         // stop at 100°: sector 2 of 8 pays 30, +10% craft
                g.Click(wheel + "/button_run");
                // A third spin before the wheel has recharged is refused.
                Assert.Equal("Still recharging.", g.Text("ui/alert/myText"));

                ClickMarker(g, "place_special_001");
                var moles = Shown(g, "place_special_001");
                var cells = g.Find(moles).GetComponent<prefab_place_special_001>().cells;
                g.Click(moles + "/button_start");
                int score = 0, tapped = 0;                                     // each mole tapped once as it pops up
                // Each poll taps the next mole only once it is playing and keeps a mirror score,
                // -20 for type 0 and +10 otherwise, never below 0; the wait ends when the score
                // text starts with Score.
                g.RunUntil(() =>
                {
                    if (tapped < cells.Length && cells[tapped].isPlaying)
                    {
                        score = System.Math.Max(0, score + (cells[tapped].type == 0 ? -20 : 10));
                        g.Click(moles + "/cell_" + tapped++);
                    }
                    return g.Text(moles + "/text_score").StartsWith("Score");
                }, 20);
                Assert.Equal("Score : " + score, g.Text(moles + "/text_score"));
                // Mastery is the wheel's 33 plus the moles' score.
                Assert.Equal(33 + score, (double)player.ins.currency.mastery.num);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheMarketShowsItsRateTheIsleItsHelpAndAlchemyTurnsPotionsIntoMasteryOrGems()
        {
            // The place's rand of 10 is what the market's rate is built from, giving the 100%
            // checked below.
            using (var g = At("place_special_002", "'place':{'place_special_002':{'rand':10}},"))
            {
                Wake(g);
                var market = Shown(g, "place_special_002");
                Assert.Equal("100<size=30>%</size>", g.Text(market + "/text_ready"));    // 0.5 + 10 * 0.05
                player.ins.inven.Add(Resources.Load<data_item_element>("SO/item/item_000"), null);
                // Selling the item here asks a warning; after Yes it pays 50 mastery and the
                // market's timer shows 00:10.
                player.ins.inven.Sell(player.ins.inven.item_list[0], null, true);
                Yes(g);
                Assert.Equal(50, (double)player.ins.currency.mastery.num);
                Assert.Equal("00:10", g.Text(market + "/text_time"));

                ClickMarker(g, "place_special_003");
                g.Click(Shown(g, "place_special_003") + "/button_help");
                Assert.Equal("Quiet Isle", g.Text("ui/popup/tutorial/text_title"));
                // The isle's help tutorial is closed with Click_Next before sailing on.
                g.Call("ui/popup/tutorial", "ui_popup_tutorial.Click_Next");

                ClickMarker(g, "place_special_alchemy");
                var alchemy = Shown(g, "place_special_alchemy");
                g.Click(alchemy + "/button_mastery");
                g.Find(alchemy).SetActive(false); g.Find(alchemy).SetActive(true); // hidden mid-play: it can play again
                g.Click(alchemy + "/button_mastery");      // the free charge: 3 potions' worth
                g.Run(6);
                // 50 + 30 = 80 mastery after the free charge.
                Assert.Equal(80, (double)player.ins.currency.mastery.num);
                g.Click(alchemy + "/button_gem");          // then potions, picked in the window
                g.Click("ui/window/alchemy/button_play");                        // no potion picked: off
                Assert.False(ui.ins.warning.isOpened);
                g.Get<Slider>("ui/window/alchemy/slider_potion").value = 2;
                g.Click("ui/window/alchemy/button_play");
                // The warning shows the slider's 2 and the stock of 10; after play 2 potions have
                // become 10 gems and 8 potions remain.
                Assert.Equal("Use 2 potions (you have 10)?", g.Text("ui/warning/Panel/text_info"));
                Yes(g);
                g.Run(6);
                Assert.Equal(10, (double)player.ins.currency.gem.num);
                Assert.Equal(8, (double)player.ins.currency.potion.num);
                g.NoErrors();
            }
        }

        [Fact]
        public void ThePortalPlaceOpensTheParallelWorldWhichIsClearedAtRank40()
        {
            // Seeded at rank 2 with main_000 done and dimension 2 cleared.
            using (var g = At("place_special_portal", "'character':{'base':{'rank':2}},'quest':{'done':['main_000']},'dimension':{'highest_cleared_dimension':2},"))
            {
                Wake(g);
                var portal = Shown(g, "place_special_portal");
                var dim = player.ins.dimension;
                g.Click(portal + "/button_npc");                                  // Alex's parallel window
                Assert.True(g.Active("ui/window/win_parallel"));
                g.Click(portal + "/button_portal");
                Assert.Equal("Open the dimension gate?", g.Text("ui/warning/Panel/text_info"));
                Yes(g);
                Assert.Equal("3", g.Text(portal + "/text_difficulty"));           // one past the highest cleared, opened by rank 2
                // Lowered to 2 before entering; while still in the base world the multipliers are
                // neutral, hp times 1 and dimension currency times 0.
                g.Call("player/dimension", "player_dimension.lower_difficulty");
                Assert.Equal("2", g.Text(portal + "/text_difficulty"));
                Assert.Equal(1f, dim.get_fish_hp_mult(10));
                Assert.Equal(0f, dim.get_dimension_currency_mult(10));

                g.Click(portal + "/button_portal");   // enter
                // Entering costs 0 mana here; 4 s later the state is Parallel.
                Assert.Equal("Enter the parallel world for 0 mana?", g.Text("ui/warning/Panel/text_info"));
                Yes(g);
                g.Run(4);
                Assert.Equal(player_dimension.Dimension_State.Parallel, dim.dimension_state);
                // Entering puts the ship at x 401, y 176 and shows the parallel world's tutorial.
                Assert.Equal(new Vector2(401, 176), (Vector2)player.ins.ship.position);
                Assert.Equal("The Other Sea", g.Text("ui/popup/tutorial/text_title"));
                g.Call("cam", "cam.Set_Mod", "map");
                Assert.Equal(455, cam.ins.map.transform.position.x);                // the map holds to the parallel sea
                g.Call("cam", "cam.Set_Mod", "main");
                // In the parallel world at difficulty 2 and argument 10: hp 2 * 1.00023^10 and
                // currency 10 * 2 * 1.001^10, both to four places.
                Assert.Equal(2 * Mathf.Pow(1.00023f, 10), dim.get_fish_hp_mult(10), 4);
                Assert.Equal(10 * 2 * Mathf.Pow(1.001f, 10), dim.get_dimension_currency_mult(10), 4);

                // Forty rank-ups clear dimension 2: its cleared count becomes 1, the highest stays
                // 2 and the door closes; the popup follows after 4 s.
                for (int i = 0; i < 40; i++) player.ins.character.Add_Rank();
                Assert.Equal(1, dim.get_dimension_cleared_count(2));
                Assert.Equal(2, dim.highest_cleared_dimension);
                Assert.False(dim.dimension_door_active);
                g.Run(4);
                Assert.Equal("Dimension 2 cleared!", g.Text("ui/popup/parallel/text_info"));

                g.Call("player/dimension", "player_dimension.enter_portal");    // back home, to the portal place
                Yes(g);
                g.Run(4);
                // Back in the base dimension the ship stands at the portal place.
                Assert.True(dim.is_base_dimension());
                Assert.Equal(Place("place_special_portal"), player.ins.ship.place_now);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheMapShowsVisiblePlacesAndHiddenSpotsInSightHasAPortalModeAndStaysInItsBounds()
        {
            using (var g = new GameHost())
            {
                // Switching the camera to map mode opens the map panel.
                g.Call("cam", "cam.Set_Mod", "map");
                Assert.True(g.Active("ui/map/Panel"));
                Assert.True(g.Active("map/parent_place/place_field_000/Panel"));
                Assert.False(g.Active("map/parent_place/place_special_portal/Panel"));     // shown from base rank 1
                Assert.False(g.Get<Button>("map/parent_place/place_legend_000/button").interactable);   // not its turn

                // The first hidden spot sits at the position of player.ins.hidden.elements[0]; its
                // icon shows only while the sonar is active.
                var spot = g.Find("map/parent_hidden").GetComponentInChildren<map_hidden>();
                Assert.Equal((Vector2)player.ins.hidden.elements[0].position, (Vector2)spot.transform.localPosition);
                Assert.False(spot.img_icon.enabled);
                game.ins.sonar.isActive = true;
                g.Run(0.1f);
                Assert.True(spot.img_icon.enabled);

                // Click_Portal toggles: the first call enters portal mode and lights the glow, the
                // second turns it off.
                g.Call("ui/map", "ui_map.Click_Portal");
                Assert.Equal(map.State.portal, map.ins.state);
                Assert.True(g.Active("ui/map/Panel/img_portal_glow"));
                g.Call("ui/map", "ui_map.Click_Portal");
                Assert.False(g.Active("ui/map/Panel/img_portal_glow"));

                Assert.False(g.Active("ui/map/Panel/icon_left"));                            // the ship (x 401) is left of the base sea's edge
                Assert.True(g.Active("ui/map/Panel/icon_right"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheRankRewardsShowWhatEachRankUnlocksAndLightUpWhenReached()
        {
            using (var g = new GameHost())
            {
                // GetComponentsInChildren without true skips inactive objects, so the page is
                // turned on before its cells are gathered.
                g.Find("ui/tab_bottom/parent_page/win_rank").SetActive(true);                          // the bottom tab's rank page
                var cells = g.Find("ui/tab_bottom/parent_page/win_rank").GetComponentsInChildren<ui_win_rewards_rank_cell>();
                Assert.Equal(new[] { 0, 1, 2, 3 }, cells.Select(c => c.Data));        // ranks that open something
                var rank1 = cells[1];
                // rank 1: the special place 001, the portal place, turret 1 and cur_dimension
                Assert.Equal(new[] { "cur_dimension", "place_special_001", "place_special_portal", "turret_01" },
                    rank1.GetComponentsInChildren<ui_win_rewards_rank_cell_icon>().Select(i => i.Data.name).OrderBy(n => n));
                // The cell of a rank not yet reached is dimmed to 0.3 alpha; reaching rank 1
                // raises it to 1 at once.
                Assert.Equal(0.3f, rank1.canvasGroup.alpha);

                g.Call("player/character", "player_character.Add_Rank");
                Assert.Equal(1f, rank1.canvasGroup.alpha);
                g.Run(1);                                                            // and the rank's popup shows the same
                Assert.Equal("1", g.Text("ui/popup/rank/text_rank"));
                // The popup lists the same four icons as the rank 1 cell.
                Assert.Equal(4, g.Find("ui/popup/rank/icons_parent").GetComponentsInChildren<ui_win_rewards_rank_cell_icon>().Length);
                g.NoErrors();
            }
        }
    
        [Fact]
        public void AClonedMarkersButtonSailsToItsPlaceAndAMasteryCellsButtonBuysItsMastery()
        {
            // Seeded with 25 mastery, enough for the one purchase below.
            using (var g = new GameHost(h => PlayerPrefs.SetString("player_data", "{\"version\":1.301,\"currency\":{\"cur_mastery\":25}}")))
            {
                // A real click on the cloned marker's button, not a direct OnClick call, so the
                // button's own wiring is used.
                g.Click("map/parent_place/place_field_000/button");
                g.Run(12);
                Assert.Equal(Place("place_field_000"), player.ins.ship.place_now);

                g.Click("ui/side/mastery/Panel");
                var cell = EconomyTests.Cell<ui_win_mastery_cell>(g, "ui/window/mastery/cell_parent", c => c.Data.name == "mastery_inven");
                // Clicking the cell's own buy button raises mastery_inven to 1 for 10 mastery: 25
                // - 10 = 15.
                Engine.Click(cell.button_buy.gameObject);
                Assert.Equal(1, (int)player.ins.mastery.dic["mastery_inven"]);
                Assert.Equal(15, (double)player.ins.currency.mastery.num);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheHarborsSkinRankButtonOpensTheSkinRankWindow()
        {
            using (var g = At("place_harbor_000"))
            {
                Wake(g);
                // The skinrank button under the shown harbour prefab opens the window.
                g.Click(Shown(g, "place_harbor_000") + "/skinrank");
                Assert.True(g.Active("ui/window/win_skinrank"));
                g.NoErrors();
            }
        }

        [Fact]
        public void AHitMoleStopsScoringAndMolesPopAgainInTheNextRound()
        {
            using (var g = At("place_special_001", "'character':{'base':{'rank':1}},"))
            {
                Wake(g);
                var moles = Shown(g, "place_special_001");
                var cells = g.Find(moles).GetComponent<prefab_place_special_001>().cells;
                g.Click(moles + "/button_start");
                g.Run(3);
                g.Find(moles).SetActive(false); g.Find(moles).SetActive(true);     // hidden mid-round: the balloons and the start come back
                // Hiding the prefab mid-round must also lift the balloon pause.
                Assert.False(game.ins.balloon.pause);
                for (int round = 0; round < 2; round++)
                {
                    g.Click(moles + "/button_start");
                    int hits = 0;
                    Assert.True(g.RunUntil(() =>
                    {
                        // Each poll taps the first scoring mole twice; only the first tap counts,
                        // so the score is 10 per hit.
                        var up = cells.FirstOrDefault(c => c.isPlaying && c.type != 0);
                        if (up != null) { g.Click(moles + "/" + up.name); g.Click(moles + "/" + up.name); hits++; }   // the second tap scores nothing
                        return g.Text(moles + "/text_score").StartsWith("Score");
                    }, 20));
                    // A round with no mole popped would make the score check pass trivially, so at
                    // least one hit is required.
                    Assert.True(hits > 0, "no mole popped in round " + round);
                    Assert.Equal("Score : " + 10 * hits, g.Text(moles + "/text_score"));
                    g.Run(10);                                                       // recharged
                }
                g.NoErrors();
            }
        }
    }
}
