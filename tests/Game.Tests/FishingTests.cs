// Issue 7, fishing: cast, catch, the choice of fish, legend and infinite fights, turrets, rampage, balloon, sonar, helper.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class FishingTests
    {
        const string Touch = "ui/touch";

        static game.state State { get { return game.ins.state_now; } }
        static double Record(string name) { return (double)player.ins.record.Get_Dic(name).num; }
        static data_place_element Place(string name) { return data.ins.place.dic[name]; }

        static void Tap(GameHost g) { g.Down(Touch); g.Up(Touch); }

        // A new game, started from the title; a touch wakes the fisher, who is then idle at the start.
        static GameHost Idle()
        {
            var g = new GameHost();
            g.Click("ui/button_start");
            Tap(g);
            Assert.True(g.RunUntil(() => State == game.state.idle, 5));
            return g;
        }

        // Holds the touch for hold seconds, lets go and waits for the bite.
        static void Cast(GameHost g, float hold)
        {
            g.Down(Touch);
            g.Run(hold);
            g.Up(Touch);
            Assert.True(g.RunUntil(() => State == game.state.found, 10));
        }

        // A tap hooks the fish; then taps come as fast as a finger goes until the fight ends.
        static void Fight(GameHost g)
        {
            Tap(g);
            Assert.True(g.RunUntil(() => State == game.state.fight, 3));
            while (State == game.state.fight) { Tap(g); g.Frames(2); }
        }

        static void Mastery(string name, int lv)
        {
            player.ins.currency.Get_dic("cur_mastery").Add(1000);
            for (int i = 0; i < lv; i++) player.ins.mastery.Add(data.ins.mastery.dic[name]);
            Assert.Equal(lv, (int)player.ins.mastery.dic[name]);
        }

        static void Sail(GameHost g, string place)
        {
            player.ins.ship.Set_Place(Place(place));
            Assert.True(g.RunUntil(() => player.ins.ship.place_now == Place(place), 40));
        }

        [Fact]
        public void HoldingChargesAndReleasingCastsUntilAFishBites()
        {
            using (var g = Idle())
            {
                g.Down(Touch);
                g.Run(1);
                Assert.Equal(game.state.charge, State);
                Assert.InRange(game.ins.charge_now, 0.45f, 0.6f);          // half a charge a second
                g.Run(2);
                Assert.Equal(1f, game.ins.charge_now);                      // up to charge_max
                Assert.Equal(1f, g.Get<Image>("ui/center/charge/img_charge").fillAmount);
                g.Up(Touch);
                Assert.Equal(game.state.shot, State);
                Assert.True(g.RunUntil(() => State == game.state.wait, 2));
                Assert.True(g.RunUntil(() => State == game.state.found, 6));
                Assert.Equal("fish_nor_000", game.ins.fish.fish.name);
                Assert.Equal(1, (int)game.ins.fish.lv);                     // full charge: the rank's top level
                g.NoErrors();
            }
        }

        [Fact]
        public void TheChargePinCapsTheCharge()
        {
            using (var g = Idle())
            {
                Mastery("mastery_chargepin", 1);
                for (int i = 0; i < 3; i++) player.ins.character.Add_Rank();   // rank 3: levels 3 to 5
                g.Run(0.1f);
                var input = g.Get<InputField>("ui/center/pin/input_lv");
                input.text = "4";
                g.Call("ui/center/pin", "ui_center_pin.Input_finished");
                Assert.Equal("4", g.Text("ui/center/pin/text_lv"));
                g.Down(Touch);
                g.Run(3);
                Assert.Equal(0.5f, game.ins.charge_now, 3);                 // pin at the middle of 3..5
                g.NoErrors();
            }
        }

        [Fact]
        public void EmptyingTheLifeInTimeCatchesTheFish()
        {
            using (var g = Idle())
            {
                Cast(g, 1);
                var fish = game.ins.fish.fish;
                int lv = game.ins.fish.lv;
                Tap(g);
                Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                Assert.Contains("Sardine", g.Text("ui/fish/Panel_Default/text_fish_name"));
                while (State == game.state.fight) { Tap(g); g.Frames(2); }
                Assert.True(game.ins.success);
                Assert.Equal(0, game.ins.life_left);
                Assert.True(g.RunUntil(() => State == game.state.done, 5));
                g.Frames(1);

                double gold = data.ins.setting.Get_gold(lv) * player.ins.status.gold_mult;
                Assert.Equal(gold, (double)player.ins.currency.gold.num, 6);
                Assert.True((float)player.ins.character.exp > 0);
                Assert.Equal(1, Record("record_fish_success"));
                Assert.Equal(1, Record("record_fish_nor_success"));
                var quest = data.ins.quest.Get_Quest_Element("quest_main_000");
                Assert.Equal(1, player.ins.quest.Get_task_num(quest));      // catch 3 sardines: 1 of 3
                Assert.Equal(lv, (int)player.ins.fish.dic[fish]);           // into the collection
                Assert.Equal(lv, player.ins.fish.bestRecord);
                // the popups: the new fish, after the move tutorial
                g.Run(1);
                while (g.Active("ui/popup/tutorial")) { g.Call("ui/popup", "ui_popup.Next"); g.Run(0.5f); }
                Assert.True(g.Active("ui/popup/fish"));
                Assert.True(g.Active("ui/popup/fish/img_new"));
                Assert.Equal("Sardine", g.Text("ui/popup/fish/text_name"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TimeOutFailsAndWithoutATapTheCatchIsAuto()
        {
            using (var g = Idle())
            {
                Mastery("mastery_auto", 1);
                Cast(g, 1);
                Tap(g);
                Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                g.Run(9);
                Assert.Equal(game.state.fight, State);
                Assert.True(g.RunUntil(() => State != game.state.fight, 2));  // 10 s, life left
                Assert.False(game.ins.success);
                Assert.True(g.RunUntil(() => State == game.state.done, 5));
                g.Frames(1);
                Assert.Equal(1, Record("record_fish_fail"));
                Assert.Equal(0, (double)player.ins.currency.gold.num);

                // the line goes out again by itself; untouched, the bite ends as an auto catch,
                // which fails for a fish not caught at that level yet
                Assert.True(g.RunUntil(() => State == game.state.found, 10));
                Assert.True(g.RunUntil(() => State == game.state.done, 8));
                Assert.True(game.ins.auto);
                Assert.False(game.ins.success);
                Assert.Equal(1, Record("record_fish_fail"));                // auto fails are not counted

                // once caught by hand, the auto catch of the same fish succeeds
                Assert.True(g.RunUntil(() => State == game.state.found, 10));
                Fight(g);
                Assert.True(game.ins.success);
                Assert.True(g.RunUntil(() => State == game.state.found, 12));
                Assert.True(g.RunUntil(() => State == game.state.done, 8));
                Assert.True(game.ins.auto);
                Assert.True(game.ins.success);
                g.Frames(1);
                Assert.Equal(1, Record("record_fish_success_auto"));
                g.NoErrors();
            }
        }

        [Fact]
        public void ATapDealsAFifthOfTheDpsAtMostSevenASecondAndCritsAccumulate()
        {
            using (var g = Idle())
            {
                Cast(g, 1);
                Tap(g);
                Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                double life = game.ins.fish.life, hit = player.ins.character.dps_total / 5;
                for (int i = 0; i < 14; i++) Tap(g);                        // 14 taps within a second
                Assert.Equal(7, (int)game.ins.tps);
                Assert.Equal(7 * hit, life - game.ins.life_left, 6);
                g.Run(1.1f);
                Assert.Equal(0, (int)game.ins.tps);
                for (int i = 0; i < 3; i++) Tap(g);
                Assert.Equal(10 * hit, life - game.ins.life_left, 6);       // crit rate 0.1: 1.0 after 10 taps
                Tap(g);
                Assert.Equal(10 * hit + hit * player.ins.status.crit_mult, life - game.ins.life_left, 6);
                var texts = g.Find("ui/fishDmg").GetComponentsInChildren<Candlelight.UI.HyperText>().Select(t => t.text).ToList();
                Assert.Single(texts, t => t.StartsWith("<yellow>"));
                g.NoErrors();
            }
        }
    }
}
