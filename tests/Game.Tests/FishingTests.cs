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
        // A tap between two frames.
        static void TapNow(GameHost g) { Engine.PointerDown(g.Find(Touch)); Engine.PointerUp(g.Find(Touch)); }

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
            TapOn(g);
        }
        static void TapOn(GameHost g) { while (State == game.state.fight) { Tap(g); g.Frames(2); } }

        // The fish is settled as the state turns to done.
        static void Done(GameHost g) { Assert.True(g.RunUntil(() => State == game.state.done, 5)); g.Frames(1); }

        // Closes the popups in the way until the named one shows.
        static bool Popup(GameHost g, string name)
        {
            g.Run(0.5f);
            for (int i = 0; i < 8 && !g.Active("ui/popup/" + name); i++) { g.Call("ui/popup", "ui_popup.Next"); g.Run(0.5f); }
            return g.Active("ui/popup/" + name);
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
                var body = anim.ins.character.animator;
                Assert.True(g.RunUntil(() => body.GetBool("walk"), 6));   // roaming while idle
                g.Down(Touch);
                g.Run(1);
                Assert.Equal(game.state.charge, State);
                Assert.False(body.GetBool("walk"));                         // stands still to charge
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
        public void TheBossGlowFadesEvenlyToTheAttackLevel()
        {
            using (var g = new GameHost())
            {
                var parts = new GarlicSlowEmissive[4];                     // the boss's legs and head, held inactive: only their levels count
                for (int i = 0; i < 4; i++) { var o = new GameObject("part"); o.SetActive(false); parts[i] = o.AddComponent<GarlicSlowEmissive>(); }
                var glow = new GameObject("boss").AddComponent<boss_039_emissive_manager>();
                glow.leftLegEmissive = parts[0]; glow.centerLegEmissive = parts[1]; glow.rightLegEmissive = parts[2]; glow.headEmissive = parts[3];
                glow.setupAttackEmissive(Boss_039_Attack_Type.Attack_Left);
                g.Run(0.25f);
                Assert.InRange(parts[0].emissiveMin, 0.3f, 0.5f);           // half way from 0.1 to 0.7
                g.Run(0.5f);
                Assert.Equal(0.7f, parts[0].emissiveMin);
                Assert.Equal(0.1f, parts[1].emissiveMin);                   // the centre leg keeps its level
                g.NoErrors();
            }
        }

        [Fact]
        public void TheChargePinCapsTheCharge()
        {
            using (var g = Idle())
            {
                for (int i = 0; i < 3; i++) player.ins.character.Add_Rank();   // rank 3: levels 3 to 5
                Mastery("mastery_chargepin", 1);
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
                TapOn(g);
                Assert.True(game.ins.success);
                Assert.Equal(0, game.ins.life_left);
                Done(g);

                double gold = data.ins.setting.Get_gold(lv) * player.ins.status.gold_mult;
                Assert.Equal(gold, (double)player.ins.currency.gold.num, 6);
                Assert.True((float)player.ins.character.exp > 0);
                Assert.Equal(1, Record("record_fish_success"));
                Assert.Equal(1, Record("record_fish_nor_success"));
                Assert.True(player.ins.quest.doing.ContainsKey(data.ins.quest.Get_Quest_Element("quest_main_000")));
                Assert.Equal(lv, (int)player.ins.fish.dic[fish]);           // into the collection
                Assert.Equal(lv, player.ins.fish.bestRecord);
                // the popups: the new fish, after the move tutorial; a better catch later shows it up
                g.Run(1);
                Assert.True(Popup(g, "fish"));
                Assert.True(g.Active("ui/popup/fish/img_new"));
                Assert.Equal("Sardine", g.Text("ui/popup/fish/text_name"));
                g.Call("ui/popup", "ui_popup.Next");
                player.ins.fish.Add_fish(fish, lv + 1);
                g.Run(0.5f);
                Assert.True(g.Active("ui/popup/fish/img_up"));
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
                Done(g);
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
                var quest = data.ins.quest.Get_Quest_Element("quest_main_000");
                Assert.Equal(1, player.ins.quest.Get_task_num(quest));      // catch 3 sardines: the quest came with the first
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
                Assert.Equal(0.15f, player.ins.status.crit_rate, 4);       // 0.1 and the hat's 0.05
                for (int i = 0; i < 14; i++) TapNow(g);
                Assert.Equal(7, (int)game.ins.tps);
                Assert.Equal(7 * hit, life - game.ins.life_left, 6);        // 7 count; 7 * 0.15 = 1.05 built up
                g.Run(1.1f);
                Assert.Equal(0, (int)game.ins.tps);
                life = game.ins.life_left;
                TapNow(g);
                Assert.Equal(hit * player.ins.status.crit_mult, life - game.ins.life_left, 6);
                TapNow(g);
                Assert.Equal(hit + hit * player.ins.status.crit_mult, life - game.ins.life_left, 6);
                g.Frames(1);
                var texts = g.Find("ui/fishDmg").GetComponentsInChildren<Candlelight.UI.HyperText>().Select(t => t.text).ToList();
                Assert.Single(texts, t => t.StartsWith("<yellow>"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheFieldBossBitesAtTheOwnRankAndItsCatchRanksUp()
        {
            using (var g = Idle())
            {
                Sail(g, "place_field_000");                                 // the field of rank 0
                for (int i = 0; i < 12; i++)
                {
                    // 4 bites in 5 are its boss; another is let go, and at a field the line then stays in
                    Assert.True(g.RunUntil(() => State == game.state.idle, 10));
                    Cast(g, 1);
                    if (game.ins.fish.fish.type == data_fish.Type.boss) break;
                }
                Assert.Equal("fish_boss_000", game.ins.fish.fish.name);
                Assert.True(game.ins.fish.rank_add);
                Fight(g);
                Assert.True(game.ins.success);
                Done(g);
                Assert.Equal(1, (int)player.ins.character.rank);
                Assert.Equal(1, player.ins.inven.Get_num(data.ins.item.Get_element("item_000", true)));   // the boss's item
                Assert.Equal(1, Record("record_fish_boss_success"));
                Assert.True(player.ins.place.Get_dic(Place("place_field_000")).charge_time_left > 0);
                g.NoErrors();
            }
        }

        // The fish of 40 bites as Set_Fish picks them at the charge given.
        static string[] Bites(float charge)
        {
            return Enumerable.Range(0, 40).Select(i => { game.ins.fish.Set_Fish(charge); return game.ins.fish.fish.name; }).Distinct().OrderBy(n => n).ToArray();
        }

        [Fact]
        public void TheFishIsChosenBySonarQuestRollPlaceAndCharge()
        {
            using (var g = Idle())
            {
                var fish = game.ins.fish;
                // at sea a normal fish of the rank
                Assert.Equal(new[] { "fish_nor_000" }, Bites(1));

                // the sonar on and a hidden spot in reach: its fish, never auto
                for (int i = 0; i < 30 && player.ins.hidden.elements[0].name != "hidden_000"; i++) player.ins.hidden.Use_element(player.ins.hidden.elements[0]);
                g.Click("ui/side/sonar/button");
                Assert.True(game.ins.sonar.isActive);
                Assert.Equal(new[] { "fish_hidden_000" }, Bites(1));
                Assert.False(fish.canAuto);
                g.Click("ui/side/sonar/button");

                // a charged field of another rank: 3 in 10 bites are special, rare below the place's roll of 90, boss above
                Sail(g, "place_field_001");
                var field = player.ins.place.Get_dic(Place("place_field_001"));
                field.Set_Rand_int(0, 1);
                Assert.Equal(new[] { "fish_nor_000", "fish_rare_001" }, Bites(1));
                field.Set_Rand_int(95, 96);
                Assert.Equal(new[] { "fish_boss_001", "fish_nor_000" }, Bites(1));
                // an open quest for its rare or its boss brings that one, the boss first
                player.ins.quest.Add_Quest(data.ins.quest.Get_Quest_Element("quest_sub_rare_001"));
                Assert.Equal(new[] { "fish_rare_001" }, Bites(1));
                Assert.Equal(data.ins.setting.Get_lvMax(1), (int)fish.lv);  // rank 0 levels 0 to 1, but not below the place's top
                player.ins.quest.Add_Quest(data.ins.quest.Get_Quest_Element("quest_sub_boss_001"));
                Assert.Equal(new[] { "fish_boss_001" }, Bites(1));

                // the level: no charge gives the lowest of the rank, a full one up to the top (rank 3: 3 to 5)
                for (int i = 0; i < 3; i++) player.ins.character.Add_Rank();
                Assert.Equal(new[] { 3 }, Enumerable.Range(0, 20).Select(i => { fish.Set_Fish(0); return (int)fish.lv; }).Distinct());
                var lvs = Enumerable.Range(0, 40).Select(i => { fish.Set_Fish(1); return (int)fish.lv; }).ToList();
                Assert.Equal(3, lvs.Min()); Assert.Equal(5, lvs.Max());

                // the first field once its charge is used: the infinite fish
                Sail(g, "place_field_000");
                player.ins.place.Get_dic(Place("place_field_000")).Use_charge(true);
                Assert.Equal(new[] { "fish_infinite_000" }, Bites(1));

                // the legend place, once the trace is full: the mermaid, after the upgrade the essence
                player.ins.currency.trace.Add(100);
                Assert.Equal(Place("place_legend_000"), player.ins.place.place_legend);
                Sail(g, "place_legend_000");
                Assert.Equal(new[] { "fish_legend_mermaid" }, Bites(1));
                player.ins.place.place_legend_upgrade = true;
                Assert.Equal(new[] { "fish_legend_essence" }, Bites(1));
                g.NoErrors();
            }
        }

        [Fact]
        public void LegendAndInfiniteFightsCountDamageUpInStepsAndPayAmber()
        {
            using (var g = Idle())
            {
                // the legend: at its place with the trace full; the damage of 10 s adds up
                player.ins.currency.trace.Add(100);
                Sail(g, "place_legend_000");
                Cast(g, 1);
                Assert.Equal("fish_legend_mermaid", game.ins.fish.fish.name);
                Fight(g);
                var legend = game.ins.fish_legend;
                double dealt = game.ins.life_left;
                Assert.True(game.ins.success);
                Assert.True(dealt > data.ins.setting.Get_fish_life_base(legend.lv_now - 1) * 10 && dealt <= legend.life_target_lv);
                Assert.Equal(data.ins.setting.Get_fish_life_base(legend.lv_now) * 10, legend.life_target_lv, 6);
                Assert.Equal(1, legend.rate_now);                           // under the first step of ten levels
                Assert.Equal(System.Math.Pow(1.0007, legend.lv_now), legend.amber_num, 9);
                Done(g);
                Assert.Equal(legend.amber_num, (double)player.ins.currency.amber.num, 9);
                Assert.Equal(0, (double)player.ins.currency.trace.num);
                Assert.True(player.ins.place.place_legend_upgrade);
                Assert.Equal(1, Record("record_fish_legend_success"));
                Assert.True(Popup(g, "legend"));

                // the infinite fish: the level reached in the fight is its record, and the rewards on the way are paid
                for (int i = 0; i < 5; i++) player.ins.character.Add_Lv();
                player.ins.character.Add_Rank();
                Sail(g, "place_field_000");
                player.ins.place.Get_dic(Place("place_field_000")).Use_charge(true);
                Assert.True(g.RunUntil(() => State == game.state.idle, 15));
                Cast(g, 1);
                Assert.Equal("fish_infinite_000", game.ins.fish.fish.name);
                Tap(g);
                Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                Assert.True(g.Active("ui/fish/Panel_Infinite"));
                TapOn(g);
                var infinite = game.ins.fish_infinite;
                Assert.InRange(infinite.lv_now, 10, 19);
                Assert.True(game.ins.life_left > data.ins.setting.Get_fish_life_base(infinite.lv_now - 1) * 10);
                Done(g);
                Assert.Equal(infinite.lv_now, player.ins.fish.get_fish_bestrecord("fish_infinite_000"));
                Assert.Equal(10, (double)player.ins.currency.gem.num);      // the reward of level 10
                Assert.True(Popup(g, "infinite"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TurretsHitInFightsAndStopWithThemAndGivingUpLosesTheFish()
        {
            using (var g = Idle())
            {
                double volley = player.ins.turret[0].damage;                // turret 0 opens at rank 0, turret 1 at rank 1
                Assert.True(volley > 0);
                Cast(g, 1);
                for (int fight = 1; fight <= 2; fight++)
                {
                    Tap(g);
                    Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                    double life = game.ins.life_left;
                    g.Run(3.5f);
                    Assert.Equal(3 * volley, life - game.ins.life_left, 6);  // a volley a second, in each fight
                    Assert.True(g.Find("anim/turret_0").GetComponentInChildren<Animator>().GetBool("attack"));
                    Assert.False(g.Find("anim/turret_1").GetComponentInChildren<Animator>().GetBool("attack"));
                    g.Call("game", "game.Fight_Giveup");
                    Assert.False(game.ins.success);
                    Done(g);
                    Assert.Equal(fight, Record("record_fish_fail"));
                    Assert.True(g.RunUntil(() => State == game.state.found, 10));
                }
                g.NoErrors();
            }
        }

        [Fact]
        public void AutoFightNeedsMasterySixAndCatchesBuildARampage()
        {
            using (var g = Idle())
            {
                player.ins.character.Add_Rank();                            // rampage from rank 1
                g.Call("game/character", "game_character.Set_autofight", "true");
                Assert.False(game.ins.character.autofight);
                Mastery("mastery_auto", 6);
                g.Call("game/character", "game_character.Set_autofight", "true");
                Assert.True(game.ins.character.autofight);

                // a fish that can't be caught by auto: the fight starts without a tap
                Cast(g, 1);
                Assert.False(game.ins.fish.canAuto);
                Assert.True(g.RunUntil(() => State == game.state.fight, 5));
                Assert.False(game.ins.auto);
                TapOn(g);
                Done(g);
                Assert.Equal(1, (int)game.ins.character.rampage_lv);
                Assert.Equal(game_character.RAMPAGE_TIME, (float)game.ins.character.rampage_time, 1);
                Assert.Equal("1", g.Text("ui/center/rampage/panel/text_rampage"));

                // the next catch pays a tenth more and raises the rampage
                Assert.True(g.RunUntil(() => State == game.state.found, 12));
                int lv = game.ins.fish.lv;
                double gold = player.ins.currency.gold.num;
                Fight(g);
                Done(g);
                Assert.Equal(data.ins.setting.Get_gold(lv) * player.ins.status.gold_mult * 1.1f, player.ins.currency.gold.num - gold, 6);
                Assert.Equal(2, (int)game.ins.character.rampage_lv);
                g.NoErrors();
            }
        }

        [Fact]
        public void ABalloonComesEveryFortySecondsATapPaysAndTheRelicPopsIt()
        {
            using (var g = Idle())
            {
                player.ins.character.Add_Rank();                            // balloons from rank 1
                player.ins.currency.mana.Use(50);
                g.Run(39);
                Assert.False(g.Active("game/balloon/icon_gold") || g.Active("game/balloon/icon_mana"));
                g.Run(1.5f);
                bool gold = g.Active("game/balloon/icon_gold");
                Assert.True(gold || g.Active("game/balloon/icon_mana"));
                float exp = player.ins.character.exp;
                double mana = player.ins.currency.mana.num;
                g.Down("game/balloon");
                if (gold)
                {
                    Assert.Equal(data.ins.setting.Get_gold(0) * player.ins.status.gold_mult / 2, (double)player.ins.currency.gold.num, 6);
                    Assert.True((float)player.ins.character.exp > exp);
                }
                else Assert.InRange(player.ins.currency.mana.num - mana, 1, 10.1);   // 1 to 10, and a frame's regen
                Assert.Equal(1, Record("record_balloon"));
                Assert.False(g.Active("game/balloon/icon_gold") || g.Active("game/balloon/icon_mana"));

                // relic_003 at level 5 fills the auto timer in 120 s; then the balloon out pops by itself
                player.ins.relic.Get_element("relic_003").Add(100, Vector3.zero, true);
                Assert.Equal(0.5f, player.ins.relic.Get_stat_now("relic_003"), 4);
                int auto = 0;
                game.ins.balloon.OnAutoActivated.AddListener(() => auto++);
                float start = Time.time;
                Assert.True(g.RunUntil(() => Record("record_balloon") == 2, 200));
                Assert.True(Time.time - start >= 119);
                Assert.Equal(1, auto);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheSonarPulsesEveryFiveSecondsAndShowsTheSpotsInSight()
        {
            using (var g = Idle())
            {
                // one spot of the two in the group is out at a time; a used one is replaced by a new pick
                var hidden = player.ins.hidden;
                var seen = new System.Collections.Generic.HashSet<string>();
                for (int i = 0; i < 30; i++)
                {
                    Assert.Single(hidden.elements);
                    seen.Add(hidden.elements[0].name);
                    hidden.Use_element(hidden.elements[0]);
                }
                Assert.Equal(new[] { "hidden_000", "hidden_001" }, seen.OrderBy(n => n));
                for (int i = 0; i < 30 && hidden.elements[0].name != "hidden_001"; i++) hidden.Use_element(hidden.elements[0]);

                int pulses = 0;
                game_sonar.Refresh_Sonar += () => pulses++;
                g.Click("ui/side/sonar/button");
                Assert.True(g.Active("ui/side/sonar/img_active"));
                System.Func<int> shown = () => g.Find("ui/center/sonar").GetComponentsInChildren<ui_center_sonar_cell>().Length;
                System.Func<bool> marked = () => g.Find("map").GetComponentsInChildren<map_hidden>().Single().img_icon.enabled;
                g.Run(4.1f);
                Assert.Equal(1, pulses);
                Assert.Equal(1, shown());                                   // 20 away: at the edge of sight
                Assert.True(marked());
                g.Run(5);
                Assert.Equal(2, pulses);

                // from the second field the spot is 28 away: out of sight
                Sail(g, "place_field_001");
                int now = pulses;
                g.Run(5);
                Assert.Equal(now + 1, pulses);
                Assert.Equal(0, shown());
                Assert.False(marked());
                g.NoErrors();
            }
        }

        [Fact]
        public void TheHelperTipsAfterStreaksAndTheCollectionKeepsTheBestPerWorld()
        {
            using (var g = Idle())
            {
                // three fish lost by hand at sea: a tip to tap faster comes before the one to move
                var helper = game.ins.helper;
                Assert.Null(helper.tutorial_now);
                Cast(g, 1);
                for (int i = 0; i < 3; i++)
                {
                    if (i > 0) Assert.True(g.RunUntil(() => State == game.state.found, 10));
                    Tap(g);
                    Assert.True(g.RunUntil(() => State == game.state.fight, 3));
                    g.Call("game", "game.Fight_Giveup");
                    Done(g);
                }
                Assert.Equal(3, helper.stat_hard);
                Assert.Equal("tutorial_hard", helper.tutorial_now.name);
                g.Call("game/helper", "game_helper.Show_Tutorial");
                Assert.True(Popup(g, "tutorial"));
                Assert.Equal("Tap Faster", g.Text("ui/popup/tutorial/text_title"));
                Assert.Equal(0, helper.stat_hard);
                Assert.Equal("tutorial_move", helper.tutorial_now.name);
                g.Call("ui/popup", "ui_popup.Next");

                // a catch goes into this world's collection only
                Assert.True(g.RunUntil(() => State == game.state.found, 10));
                var fish = game.ins.fish.fish;
                int lv = game.ins.fish.lv;
                Fight(g);
                Done(g);
                Assert.Equal(lv, (int)player.ins.fish.dic[fish]);
                player.ins.dimension.switch_dimension();
                Assert.True(player.ins.fish.isNew(fish));
                Assert.Equal(0, player.ins.fish.bestRecord);
                player.ins.dimension.switch_dimension();
                Assert.Equal(lv, player.ins.fish.bestRecord);
                g.Restart();
                Assert.Equal(lv, player.ins.fish.get_fish_bestrecord(fish.name));
                Assert.Equal(lv, (int)player.ins.fish.bestRecord_base);
                g.NoErrors();
            }
        }
    }
}
