// Issue 8, the economy: wallets, mail, inventory and selling, crafting, records (the rest of the issue is in
// ProgressionTests).
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class EconomyTests
    {
        // a game from a save holding these "key": value pairs, the ship at place (or at its start point)
        internal static GameHost Saved(string keys, string place = null)
        {
            string ship = "";
            if (place != null)
            {
                // The ship's base takes the position stored on the place's data asset, so the game
                // starts at that place.
                Vector2 p = Resources.Load<data_place_element>("SO/place/" + place).position;
                ship = ",\"ship\":{\"base\":{\"position\":{\"x\":" + p.x + ",\"y\":" + p.y + "},\"place\":\"" + place + "\"}}";
            }
            // The lambda given to GameHost writes the save into PlayerPrefs under player_data.
            return new GameHost(h => PlayerPrefs.SetString("player_data", "{\"version\":1.301" + (keys == "" ? "" : "," + keys) + ship + "}"));
        }

        internal static data_item_element Item(string name) { return data.ins.item.Get_element(name, true); }
        /// <summary>
        /// Amount of the named wallet in the current world; gold differs between the worlds, gem
        /// does not, as the first test shows.
        /// </summary>
        internal static double Num(string currency) { return player.ins.currency.Get_dic(currency).num; }
        /// <summary>
        /// Text of the alert; tests run 0.1 s first when an alert should follow.
        /// </summary>
        internal static string Alert(GameHost g) { return g.Text("ui/alert/myText"); }

        [Fact]
        public void AWalletClampsAtItsMaxUsesAreRecordedMailTakesTheOverflowAndTheParallelWorldHasItsOwnGold()
        {
            using (var g = Saved(""))
            {
                var gold = player.ins.currency.gold;
                // 999950 + 100 passes the 1e6 maximum: the wallet stops at 1e6 and alerts that it
                // is full.
                gold.Add(999950);
                gold.Add(100, Vector3.zero);
                g.Run(0.1f);
                Assert.Equal(1e6, (double)gold.num);
                Assert.Equal("Your Gold is full.", Alert(g));

                Assert.False(gold.Can_Use(1e6 + 1));
                // Using 300 leaves 999700 and counts 300 in num_used.
                gold.Use(300);
                Assert.Equal(999700, (double)gold.num);
                Assert.Equal(300, (double)gold.num_used);
                Assert.Equal(19, (int)player.ins.record.Get_num("record_cur_gold"));   // capped at twice its need minus one

                // 999700 + 500 would make 1000200: 300 fill the wallet back to 1e6 and the other
                // 200 go out as one gold mail.
                gold.Add_Mail(500, null, false, "Overflow");
                Assert.Equal(1e6, (double)gold.num);
                var mail = player.ins.mail.list.Single();
                Assert.Equal(200, mail.reward.num);
                Assert.Equal("cur_gold", mail.reward.currency.name);

                player.ins.currency.gem.Add(7);
                player.ins.dimension.switch_dimension();
                Assert.Equal(0, Num("cur_gold"));                                      // gold: a wallet of its own
                Assert.Equal(7, Num("cur_gem"));                                       // gem: one for both worlds
                player.ins.currency.gold.Add(5);
                player.ins.dimension.switch_dimension();
                Assert.Equal(1e6, Num("cur_gold"));
                // Both worlds' gold survives a restart: 1e6 here, 5 in the parallel world.
                g.Restart();
                Assert.Equal(1e6, Num("cur_gold"));
                player.ins.dimension.switch_dimension();
                Assert.Equal(5, Num("cur_gold"));
                g.NoErrors();
            }
        }

        [Fact]
        public void ClaimingAMailFillsTheWalletAndIsRefusedWhenItIsFull()
        {
            using (var g = Saved("\"mail\":[{\"text\":\"gift\",\"reward\":{\"cur\":\"cur_gem\",\"num\":30}}]"))
            {
                var mail = player.ins.mail.list.Single();
                player.ins.currency.gem.Add(999980);
                player.ins.mail.Use(mail, null, false);                              // 20 fit, 10 come back as mail
                Assert.Equal(1e6, Num("cur_gem"));
                Assert.Equal(10, player.ins.mail.list.Single().reward.num);

                // With the wallet full the 10-gem mail is refused and kept.
                player.ins.mail.Use(player.ins.mail.list[0], null, false);
                g.Run(0.1f);
                Assert.Equal("That is already full.", Alert(g));
                Assert.Single(player.ins.mail.list);

                // After spending 50 (1e6 → 999950) the 10 gems fit, giving 999960, and the mail is
                // gone.
                player.ins.currency.gem.Use(50);
                player.ins.mail.Use(player.ins.mail.list[0], null, false);
                Assert.Equal(999960, Num("cur_gem"));
                Assert.Empty(player.ins.mail.list);
                g.NoErrors();
            }
        }

        [Fact]
        public void ItemsStackOrTakeASlotUntilTheBagIsFull()
        {
            // mastery_inven_stack 1 lets item_001 stack two to a slot, as the three adds below
            // show (2 + 1).
            using (var g = Saved("\"mastery\":{\"mastery_inven_stack\":1}"))
            {
                var inven = player.ins.inven;
                inven.Add(Item("item_001"), null);
                inven.Add(Item("item_001"), null);                                   // joins the first stack
                inven.Add(Item("item_001"), null);                                   // that stack is full: a new slot
                Assert.Equal(2, inven.item_list.Count);
                Assert.Equal(3, inven.Get_num(Item("item_001")));
                // Two item_001 slots plus four item_000 fill all six slots, so the fifth item_000
                // is refused with an alert.
                for (int i = 0; i < 5; i++) inven.Add(Item("item_000"), null);
                g.Run(0.1f);
                Assert.Equal(6, inven.item_list.Count);                              // 6 slots at mastery_inven 0
                Assert.Equal("Your bag is full.", Alert(g));
                inven.Add(Item("item_001"), null);                                   // the second stack still has room
                Assert.Equal(4, inven.Get_num(Item("item_001")));
                g.NoErrors();
            }
        }

        [Fact]
        public void AtAHarborItemsSellForTheirRewardLockedOnesStayAndSellAllSellsTheRest()
        {
            // In the save "l" locks an entry and "s" adds to its stack: "s":2 is the item_001
            // stack of three sold below.
            using (var g = Saved("\"inven\":{\"item\":[{\"e\":\"000\",\"l\":true},{\"e\":\"000\"},{\"e\":\"001\",\"s\":2}]}", "place_harbor_000"))
            {
                var inven = player.ins.inven;
                inven.Sell(inven.item_list[0], null, false);
                g.Run(0.1f);
                Assert.Equal("This item is locked.", Alert(g));
                inven.Sell(inven.item_list[1], null, false);
                Assert.Equal(50, Num("cur_gold"));
                Assert.Equal("50", g.Text("ui/top/cur_gold/text_currency"));         // the top bar's counter
                Assert.Equal(1, player.ins.record.Get_num("record_item_sold"));

                inven.Sell_All_Button_Clicked(null, false);                          // the stack of three: 3 x 5 gems
                Assert.Equal(15, Num("cur_gem"));
                // The record counts items, not sales: 1 + 3 = 4.
                Assert.Equal(4, player.ins.record.Get_num("record_item_sold"));
                Assert.True(inven.item_list.Single().locked);
                // Only the locked item is left, so a second sell all finds nothing.
                inven.Sell_All_Button_Clicked(null, false);
                g.Run(0.1f);
                Assert.Equal("Nothing to sell.", Alert(g));
                g.NoErrors();
            }
        }

        [Fact]
        public void AwayFromAHarborTheAlertShowsThePriceAndAtTheMarketAnItemTurnsIntoMastery()
        {
            using (var g = Saved("\"inven\":{\"item\":[{\"e\":\"000\"},{\"e\":\"000\"},{\"e\":\"001\",\"s\":1}]}", "place_field_000"))
            {
                var inven = player.ins.inven;
                inven.Sell(inven.item_list[0], null, false);
                g.Run(0.1f);
                // Away from a harbor nothing is sold and the alert quotes the price: 50 for one
                // item_000; for all, 2 × 50 gold plus two item_001 at 5 gems each.
                Assert.Equal("Sell this at a harbor for <quad class=\"gold\"> 50.", Alert(g));
                inven.Sell_All_Button_Clicked(null, false);
                g.Run(0.1f);
                Assert.Equal("Sell all at a harbor for <quad class=\"gold\"> 100  <quad class=\"gem\"> 10.", Alert(g));
                Assert.Equal(3, inven.item_list.Count);

                player.ins.ship.Set_Place(data.ins.place.dic["place_special_002"]);
                g.Run(11);
                inven.Sell(inven.item_list[0], null, false);                         // 50 gold worth at rate 0.5
                Assert.Equal("Trade this item for 25 mastery points?", g.Text("ui/warning/Panel/text_info"));
                // The trade waits for the warning's Yes, which pays 25 mastery, takes the item and
                // records a use of the place.
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.Equal(25, Num("cur_mastery"));
                Assert.Equal(2, inven.item_list.Count);
                Assert.Equal(1, player.ins.record.Get_num("record_place_special_002"));
                inven.Sell(inven.item_list[0], null, false);
                g.Run(0.1f);
                Assert.Equal("Still recharging.", Alert(g));
                g.NoErrors();
            }
        }

        [Fact]
        public void DuringAutoMoveItemsAreSoldOnArrivalAtAFieldForOneAutosell()
        {
            using (var g = Saved("\"character\":{\"base\":{\"rank\":1}},\"mastery\":{\"mastery_chargepin\":2,\"mastery_move\":1},\"currency\":{\"cur_autosell\":3},\"inven\":{\"item\":[{\"e\":\"000\"},{\"e\":\"000\",\"l\":true}]}"))
            {
                // Auto-move stops at a charged field; on arrival one cur_autosell (3 → 2) sells
                // the unlocked item_000 for 50 gold and keeps the locked one.
                game.ins.automove.Play(true, false, false, false, true, game_automove.State.near);   // to the nearest charged field
                Assert.True(g.RunUntil(() => player.ins.ship.place_now != null, 30));
                Assert.Equal(data_place.Type.field, player.ins.ship.place_now.type);
                Assert.Equal(50, Num("cur_gold"));
                Assert.Equal(2, Num("cur_autosell"));
                Assert.True(player.ins.inven.item_list.Single().locked);
                g.NoErrors();
            }
        }

        [Fact]
        public void AtACraftPlaceItemsFeedTheCraftAndFinishItsLevels()
        {
            // the other craft holds an item the data no longer has: it is dropped, the saves go on
            using (var g = Saved("\"inven\":{\"item\":[{\"e\":\"000\"},{\"e\":\"000\"},{\"e\":\"000\"}]},\"craft\":{\"special_001\":{\"items\":{\"999\":1}}}", "place_special_000"))
            {
                var inven = player.ins.inven;
                // At a craft place an item sold goes to its craft instead of paying.
                var craft = player.ins.craft.Get_element("craft_special_000");
                inven.Sell(inven.item_list[0], null, false);
                Assert.Equal(1, craft.items.Get_num(Item("item_000")));
                inven.Sell(inven.item_list[0], null, false);                         // level 0 needs one
                g.Run(0.1f);
                Assert.Equal("This item is not needed here.", Alert(g));
                Assert.Equal(2, inven.item_list.Count);
                // Done raises the craft to level 1 and empties its items list.
                craft.Done();
                Assert.Equal(1, (int)craft.lv);
                Assert.Empty(craft.items.lists);
                Assert.Equal(11, player.ins.place.Get_dic("place_special_000").place.charge_time_now());   // 10 s, +10% a level

                Main.ins.BuildOptions.Godmod = true;
                g.Call("godmod", "godmod.Craft_Full");                              // level 1's needs, given at once
                craft.Done();
                Assert.Equal(2, (int)craft.lv);
                Assert.Equal(2, (int)craft.element.needs[1].lists.Single().num);    // the craft's data keeps its needs
                // Level 2 is kept across a restart.
                g.Restart();
                Assert.Equal(2, (int)player.ins.craft.Get_element("craft_special_000").lv);
                g.NoErrors();
            }
        }

        // the active cell T under parent that shows
        internal static T Cell<T>(GameHost g, string parent, System.Func<T, bool> shows) where T : Component
        {
            // Enumerating a transform visits its direct children only.
            foreach (Transform t in g.Find(parent).transform)
            {
                var c = t.gameObject.GetComponent<T>();
                // Only the child's own active flag is checked, and the first match wins.
                if (t.gameObject.activeSelf && c != null && shows(c)) return c;
            }
            // Assert.Fail throws, so no test goes on with a null cell.
            Assert.Fail("no cell under " + parent);
            return null;
        }

        [Fact]
        public void RecordsCountUpAndTheirCellClaimsTheNextRewardKeepingTheRest()
        {
            using (var g = Saved("\"currency\":{\"cur_gem\":20}"))
            {
                // 20 − 12 leaves 8 gems; the 12 spent count toward the record.
                player.ins.currency.gem.Use(12);
                // The UI refresh is invoked by hand so the record window shows the spending.
                Refresher.UI.Invoke();
                g.Find("ui/tab_bottom/parent_page/win_record").SetActive(true);
                var cell = Cell<ui_win_rewards_record_cell>(g, "ui/tab_bottom/parent_page/win_record/cell_parent", c => c.text_todo.text.StartsWith("Gem spent"));
                // Lv.1 needs 10, so 12 / 10 can claim its 1-gem reward and the side icon is lit.
                Assert.Equal("Gem spent <leafgreen><size=10>Lv.1</size></leafgreen> (12 / 10)", cell.text_todo.text);
                Assert.Equal("<quad class=\"gem\"> 1", cell.text_reward.text);
                Assert.True(cell.button_reward.interactable);
                Assert.True(g.Active("ui/side/record/icon_new"));

                // Claiming pays 1 gem (8 → 9) and moves to Lv.2, carrying the 2 over the need: 2 /
                // 10.
                cell.Add_Reward();
                Assert.Equal(9, Num("cur_gem"));
                Assert.Equal("Gem spent <leafgreen><size=10>Lv.2</size></leafgreen> (2 / 10)", cell.text_todo.text);
                Assert.False(cell.button_reward.interactable);
                Assert.False(g.Active("ui/side/record/icon_new"));
                // Below the need the claim does nothing: still 9 gems.
                cell.Add_Reward();
                Assert.Equal(9, Num("cur_gem"));
                g.Restart();
                // After a restart the record keeps rank 1 and its count of 2.
                Assert.Equal(1, (int)player.ins.record.Get_Dic("record_cur_gem").rank);
                Assert.Equal(2, player.ins.record.Get_num("record_cur_gem"));
                g.NoErrors();
            }
        }
    }
}
