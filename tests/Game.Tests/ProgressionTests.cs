// Issue 8, progression: character, pet, turrets, mastery, skills, enhance, relics and the derived stats (the
// economy's helpers are in EconomyTests).
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ProgressionTests
    {
        /// <summary>
        /// Builds a host from a saved-game fragment through EconomyTests' helper, so the save
        /// format and the optional start place are handled the same way in both test classes.
        /// </summary>
        static GameHost Saved(string keys, string place = null) { return EconomyTests.Saved(keys, place); }
        /// <summary>
        /// Reads a currency's current amount by its name, such as "cur_gold", for comparison with
        /// expected sums.
        /// </summary>
        static double Num(string currency) { return EconomyTests.Num(currency); }
        /// <summary>
        /// Returns the alert text the host is showing; callers run the host briefly first so the
        /// alert has time to appear.
        /// </summary>
        static string Alert(GameHost g) { return EconomyTests.Alert(g); }

        [Fact]
        public void ExperienceRaisesTheLevelARankUpShowsItsPopupsAndGoldUpgradesTheRod()
        {
            // An empty fragment starts at rank 0 and level 1 with no gold, which the gold check
            // further down depends on.
            using (var g = Saved(""))
            {
                var c = player.ins.character;
                // A rank-up raises a popup that has to be dismissed with Next before the level-up
                // popup can be read.
                c.Add_Rank();
                g.Run(0.5f);
                Assert.Equal(1, (int)c.rank);
                Assert.True(g.Active("ui/popup/rank"));
                Assert.Equal("1", g.Text("ui/popup/rank/text_rank"));
                g.Call("ui/popup", "ui_popup.Next");
                g.Run(0.5f);
                Assert.False(g.Active("ui/popup/rank"));

                // 10 exp is enough for two levels: 10 - 4.82 - 4.85 leaves about 0.33, which the
                // range below allows for.
                c.Add_Exp(10);                                                       // 4.82 for level 2, then 4.85 for 3
                g.Run(0.5f);
                Assert.Equal(3, (int)c.lv);
                Assert.InRange((float)c.exp, 0.32f, 0.34f);
                Assert.Equal("3", g.Text("ui/popup/lv/text_lv"));
                // The level popup shows damage before and after the level-up, so the text also
                // covers the damage formula at level 3.
                Assert.Equal("61 → 92", g.Text("ui/popup/lv/text_dmg"));

                // Without gold the upgrade leaves rod_lv unchanged and only shows an alert, so the
                // 100 gold added below is the first money spent.
                c.rod_Upgrade();
                g.Run(0.1f);
                Assert.Equal("Not enough gold.", Alert(g));
                player.ins.currency.gold.Add(100);
                c.rod_Upgrade();                                                     // 10 x 1.02 x 8 x 1.008
                Assert.Equal(2, (int)c.rod_lv);
                // 10 x 1.02 x 8 x 1.008 = 82.2528, which leaves about 17.75 gold; the check is
                // accurate to two decimal places.
                Assert.Equal(100 - 82.25, Num("cur_gold"), 2);
                g.NoErrors();
            }
        }

        [Fact]
        public void ThePetGainsLevelsOnlyOnceItsQuestIsDoneAndEachWorldHasItsOwnPet()
        {
            using (var g = Saved(""))
            {
                var pet = player.ins.pet;
                // The pet is not yet activated, so this exp is dropped, the level stays at 1 and
                // the damage multiplier stays at 1.
                pet.Add_Exp(10);
                Assert.Equal(1, (int)pet.lv);
                Assert.Equal(1f, player.ins.status.dps_mult);

                // Finishing quest_main_000, whose task is 3 of fish_nor_000, is the step that
                // activates the pet.
                var quest = data.ins.quest.Get_Quest_Element("quest_main_000", true);
                player.ins.quest.Add_Quest(quest);
                player.ins.quest.Add_Task("fish_nor_000", 3);
                player.ins.quest.Finish_Quest(quest, Vector3.zero);
                Assert.True(pet.isActivated);
                pet.Add_Exp(10);
                // Once active, 10 exp takes the pet from level 1 to 3, and the multiplier goes
                // from 1 to 1 + 2 x 0.1 = 1.3.
                Assert.Equal(3, (int)pet.lv);
                Assert.Equal(1.3f, player.ins.status.dps_mult, 4);                 // +0.1 a level

                // The other world keeps its own pet, which starts at level 1; 5 exp gives it one
                // level there, and switching back brings the first pet, still at level 3.
                player.ins.dimension.switch_dimension();
                Assert.Equal(1, (int)pet.lv);
                pet.Add_Exp(5);
                Assert.Equal(2, (int)pet.lv);
                player.ins.dimension.switch_dimension();
                Assert.Equal(3, (int)pet.lv);
                g.NoErrors();
            }
        }

        [Fact]
        public void TurretsOpenByRankAndBuyLevelsWithGoldThatRaiseTheirDamage()
        {
            using (var g = Saved(""))
            {
                var t0 = player.ins.turret[0];
                var t1 = player.ins.turret[1];
                // A turret that can't be used yet reports zero damage.
                Assert.False(t1.canUse);                                            // needs rank 1
                Assert.Equal(0, t1.damage);
                // At level 1: 0.1 x 1 x 1.01 = 0.101 a second, x 1.05 = 0.10605.
                Assert.Equal(0.1 * 1.01 * 1.05, t0.damage, 5);                      // 0.1 x lv x 1.01^lv a second, x1.05 the turret skin

                t0.Upgrade();
                g.Run(0.1f);
                Assert.Equal("Not enough gold.", Alert(g));
                player.ins.currency.gold.Add(200);
                t0.Upgrade();                                                        // 10 x 1.02 x 10 x 1.1
                Assert.Equal(2, (int)t0.lv);
                // 10 x 1.02 x 10 x 1.1 = 112.2, which leaves 87.8 of the 200.
                Assert.Equal(200 - 112.2, Num("cur_gold"), 2);
                // At level 2: 0.1 x 2 x 1.01^2 x 1.05 ≈ 0.21422.
                Assert.Equal(0.2 * 1.01 * 1.01 * 1.05, t0.damage, 5);

                // Rank 1 unlocks the second turret, and 100 gold is enough for its first upgrade.
                player.ins.character.Add_Rank();
                Assert.True(t1.canUse);
                player.ins.currency.gold.Add(100);
                t1.Upgrade();
                Assert.Equal(2, (int)t1.lv);
                // The restart reloads from the save, so turret levels have to survive persistence.
                g.Restart();
                Assert.Equal(2, (int)player.ins.turret[0].lv);
                g.NoErrors();
            }
        }

        [Fact]
        public void AMasteryLevelIsBoughtWithMasteryPointsInItsWindow()
        {
            // The saved mastery balance of 25 pays for level 1 (10) but not level 2 (20).
            using (var g = Saved("\"currency\":{\"cur_mastery\":25}"))
            {
                g.Call("ui/window", "ui_win.Open", "mastery");
                // Finds the window cell for mastery_inven; its price, level and buy button are
                // checked directly.
                var cell = EconomyTests.Cell<ui_win_mastery_cell>(g, "ui/window/mastery/cell_parent", c => c.Data.name == "mastery_inven");
                Assert.Equal("<quad class=\"mastery\"> 10", cell.text_price.text);
                cell.Click_Buy();
                Assert.Equal(1, (int)player.ins.mastery.dic["mastery_inven"]);
                Assert.Equal(15, Num("cur_mastery"));
                // One level of mastery_inven adds one inventory slot, taking size_max to 7.
                Assert.Equal(7, player.ins.inven.size_max);                          // one more slot
                Assert.Equal("Lv.1 / 3", cell.text_lv.text);
                Assert.Equal("Owned : <quad class=\"mastery\"> 15", g.Text("ui/window/mastery/text_mastery"));

                cell.Click_Buy();                                                    // level 2 costs 20
                g.Run(0.1f);
                Assert.Equal("Not enough mastery points.", Alert(g));
                player.ins.currency.mastery.Add(100);
                // Path to the buy button of this cell, used for press-and-hold: the second cloned
                // cell under cell_parent.
                var buy = "ui/window/mastery/cell_parent/cell_prefab(Clone)#2/button_buy";   // this cell's, held:
                g.Down(buy); g.Run(1);                                               // fast upgrade off: an alert,
                Assert.Equal("Turn fast upgrade on in the settings to repeat while held.", Alert(g));
                // 115 - 20 = 95: while fast upgrade is off, a hold only alerts, and the release
                // makes a single purchase.
                g.Up(buy);                                                           // the release buys once
                Assert.Equal(95, Num("cur_mastery"));
                g.Click("ui/button_setting"); g.Click("ui/window/win_setting/toggle_fastupgrade");
                // With the setting on, holding buys level 3 for 30 (95 - 30 = 65), which reaches
                // the top of the 3 levels, so the price reads Max.
                g.Down(buy); g.Run(1); g.Up(buy);                                    // on: it buys again while held
                Assert.Equal(65, Num("cur_mastery"));
                Assert.Equal("Max", cell.text_price.text);
                // Adding past the top level is refused with an alert instead of raising the level.
                player.ins.mastery.Add(data.ins.mastery.dic["mastery_inven"]);
                g.Run(0.1f);
                Assert.Equal("This mastery is at its top level.", Alert(g));
                g.NoErrors();
            }
        }

        [Fact]
        public void ASkillIsChargedWithManaPotionsCoverAShortfallAndTheBoostTogglesWithACooldown()
        {
            // A saved level of mastery_skill_boost makes the boost available for the fish skill.
            using (var g = Saved("\"mastery\":{\"mastery_skill_boost\":1}"))
            {
                var skills = player.ins.skill;
                var fish = data.ins.skill.fish;
                // Starting mana is 100 in this save, and a charge takes 10 of it.
                skills.Charge_skill(fish);                                          // 10 mana for 10 s (+5% skin) at x2
                Assert.Equal(90, Num("cur_mana"));
                Assert.True(skills.dic[fish].isOn);
                Assert.Equal(2f, skills.Get_mult_now(fish));

                skills.Use_Boost(fish);
                // The boost raises the active multiplier from 2 to 2 x 1.5 = 3.
                Assert.Equal(3f, skills.Get_mult_now(fish));                         // x(1 + 0.5)
                // A second use straight after is blocked by the cooldown and leaves the boost
                // enabled.
                skills.Use_Boost(fish);
                g.Run(0.1f);
                Assert.Equal("The boost is cooling down.", Alert(g));
                Assert.True(skills.dic[fish].boost_enabled);
                // 10 s plus the 5% skin gives 10.5 s; the boost halves it to 5.25, so the skill is
                // off after 5.2 s plus the earlier 0.1.
                g.Run(5.2f);                                                         // boosted, the 10.5 s run out in 5.25
                Assert.False(skills.dic[fish].isOn);
                Assert.Equal(1f, skills.Get_mult_now(fish));
                // 90 + about 5.3 s x 0.2 brings the count to 91.
                Assert.Equal(91, Num("cur_mana"));                                    // 0.2 a second came back

                player.ins.currency.mana.Use(86);
                // With 91 - 86 = 5 mana the charge is 5 short, so a potion adds 30: 5 + 30 - 10 =
                // 25, and the potions go from 10 to 9.
                skills.Charge_skill(fish);                                          // 5 short: one potion of 30 mana
                Assert.Equal(25, Num("cur_mana"));
                Assert.Equal(9, Num("cur_potion"));
                // The new charge starts from the full 10.5 s.
                Assert.Equal(10.5, (double)skills.dic[fish].time_now, 3);
                g.Run(25);
                // When the cooldown is over, Use_Boost toggles the boost off instead of on.
                skills.Use_Boost(fish);                                              // cooled down: off again
                Assert.False(skills.dic[fish].boost_enabled);

                // With no mana and no potions the charge can't be paid for, and only the alert
                // appears.
                player.ins.currency.potion.Use(9);
                player.ins.currency.mana.Use(25);
                skills.Charge_skill(fish);
                g.Run(0.1f);
                Assert.Equal("Not enough potions.", Alert(g));
                g.NoErrors();
            }
        }

        [Fact]
        public void ManaRegeneratesAutoChargeRenewsAnEndedSkillAndAPotionRefillsMana()
        {
            // The save gives mastery_skill_auto and begins with empty mana, so regeneration and
            // auto-charge can be measured from zero.
            using (var g = Saved("\"mastery\":{\"mastery_skill_auto\":1},\"currency\":{\"cur_mana\":0}"))
            {
                var skills = player.ins.skill;
                var speed = data.ins.skill.speed;
                // 5.2 s x 0.2 mana a second is about 1.04, checked as 1.
                g.Run(5.2f);                                                          // 0.2 mana a second
                Assert.Equal(1, Num("cur_mana"));

                player.ins.skill.Use_Potion();                                       // 30 mana, +0.02% for each potion used
                // The potion adds 30 x 1.0002 = 30.006 on top of the 1.
                Assert.Equal(1 + 30 * 1.0002, Num("cur_mana"), 4);
                Assert.Equal(9, Num("cur_potion"));

                Assert.True(skills.canAuto);
                // auto_enabled only sets the toggle; the host's next frames are what charge the
                // skill.
                skills.dic[speed].auto_enabled = true;                              // the skill's auto toggle
                g.Frames(2);
                Assert.True(skills.dic[speed].isOn);
                // 31.006 - 10 ≈ 21, checked with zero decimal places.
                Assert.Equal(21, Num("cur_mana"), 0);
                g.Run(10.5f);                                                        // ended, charged again
                Assert.True(skills.dic[speed].isOn);
                // 10.5 s of regeneration adds about 2.1, and the auto recharge spends 10: 21 + 2.1
                // - 10 ≈ 13.
                Assert.Equal(13, Num("cur_mana"), 0);                                // 2 back, 10 spent

                player.ins.currency.mana.Add(100);
                // With mana full the potion is refused, so the count stays at 9.
                player.ins.skill.Use_Potion();
                g.Run(0.1f);
                Assert.Equal("Your Mana is full.", Alert(g));
                Assert.Equal(9, Num("cur_potion"));
                g.NoErrors();
            }
        }

        [Fact]
        public void AnEnhanceLevelIsBoughtWithAmberRaisesItsStatAndIsRefundedInPart()
        {
            // 30 amber covers the first two levels (10 + 15 = 25) and leaves 5, too little for a
            // third.
            using (var g = Saved("\"currency\":{\"cur_amber\":30}"))
            {
                var rod = player.ins.enhance.Get_element("enhance_rod");
                rod.Upgrade();                                                       // 10, then 15
                rod.Upgrade();
                Assert.Equal(2, (int)rod.lv);
                Assert.Equal(5, Num("cur_amber"));
                Assert.Equal("Rod damage +20%", rod.Get_Stat_Info());
                // 0.5 is the base rod multiplier at level 1, and two enhance levels raise it by
                // 20%.
                Assert.Equal(0.5f * 1.2f, player.ins.character.dps_rod_mult(1), 4);
                rod.Upgrade();
                g.Run(0.1f);
                Assert.Equal("Not enough to pay.", Alert(g));
                Assert.Equal(2, (int)rod.lv);

                // The refund returns part of the last level's 15 and lowers the level; 5 + 13 = 18
                // is the expected balance.
                rod.Refund();                                                        // 90% of 15
                Assert.Equal(1, (int)rod.lv);
                Assert.Equal(18, Num("cur_amber"));
                // Once amber is at its cap, Refund is refused with an alert and the level stays at
                // 1.
                player.ins.currency.amber.Add(1e6);
                rod.Refund();
                g.Run(0.1f);
                Assert.Equal("Your Amber is full.", Alert(g));
                Assert.Equal(1, (int)rod.lv);
                // The refunded level is saved, so it reads 1 after a restart.
                g.Restart();
                Assert.Equal(1, (int)player.ins.enhance.Get_element("enhance_rod").lv);
                g.NoErrors();
            }
        }

        [Fact]
        public void AnItemGivesARelicAPointAndTenRandomPointsCostGems()
        {
            // The save holds one item in the inventory, which the relic uses below.
            using (var g = Saved("\"inven\":{\"item\":[{\"e\":\"001\",\"s\":1}]}"))
            {
                var relics = player.ins.relic;
                var r5 = relics.Get_element("relic_005");
                // The first call adds a point; the second makes 2, completing level 1 and
                // resetting num to 0, and removes the saved item.
                r5.Add_withItem(Vector3.zero, false);
                Assert.Equal(1, (int)r5.num);
                r5.Add_withItem(Vector3.zero, false);                                // level 1 needs 2
                Assert.Equal(1, (int)r5.lv);
                Assert.Equal(0, (int)r5.num);
                Assert.Empty(player.ins.inven.item_list);
                // With the inventory now empty, a third call is refused with an alert.
                r5.Add_withItem(Vector3.zero, false);
                g.Run(0.1f);
                Assert.Equal("Not enough to pay.", Alert(g));
                // The fish skill's base is 2, and relic_005 at level 1 raises it by 10% to 2.2.
                Assert.Equal(2.2f, player.ins.skill.Get_mult_base(data.ins.skill.fish), 4);   // relic_005: +10% to skills

                // Ten random points cost 300 gems; the first try has none, and after paying the
                // balance is back to 0.
                relics.Add_Randoms(Vector3.zero, false);
                g.Run(0.1f);
                Assert.Equal("Not enough to pay.", Alert(g));
                player.ins.currency.gem.Add(300);
                relics.Add_Randoms(Vector3.zero, false);
                Assert.Equal(0, Num("cur_gem"));
                int[] need = { 2, 3, 5, 7, 11 };                                     // points for each level
                // For each relic, the points spent on its reached levels plus its leftover num;
                // the item's 2 and the 10 random points give 12 in total, wherever they landed.
                Assert.Equal(12, relics.list.Sum(r => need.Take((int)r.lv).Sum() + (int)r.num));
                g.Restart();
                Assert.Equal(12, player.ins.relic.list.Sum(r => need.Take((int)r.lv).Sum() + (int)r.num));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheDerivedStatsShowInTheHudAndApplyToACatch()
        {
            // The save starts at level 11 with rank 0 and sets place_monument_gold to level 3 for
            // the gold multiplier.
            using (var g = Saved("\"character\":{\"base\":{\"lv\":11}},\"place\":{\"place_monument_gold\":{\"lv\":3}}"))
            {
                var c = player.ins.character;
                Assert.Equal("11", g.Text("ui/character/text_lv"));
                Assert.Equal(21, player.ins.status.overLv_max_now());                 // rank 0: level 1, +20 over
                // Exp is halved when the level is 10 over a cap of 20 past the rank's level, so 4
                // exp gives 2; the HUD shows it as 39.4 %.
                c.Add_Exp(4);                                                        // 10 levels over of 20: half the exp
                // The HUD text is updated only when Refresher.UI is invoked, so it is called
                // before each text check.
                Refresher.UI.Invoke();
                Assert.Equal(2f, (float)c.exp, 4);
                Assert.Equal("39.4 %", g.Text("ui/character/text_exp"));
                // Exp stops at the cap of 21: the level stays there, exp is held at 0 and the bar
                // reads Max.
                c.Add_Exp(1000);
                Refresher.UI.Invoke();
                Assert.Equal(21, (int)c.lv);
                Assert.Equal(0f, (float)c.exp);
                Assert.Equal("Max", g.Text("ui/character/text_exp"));

                // 1.05 from the inventory skin plus 3 monument levels x 0.1 = 1.35.
                Assert.Equal(1.05f + 0.3f, player.ins.status.gold_mult, 4);          // inven skin +5%, monument +10% a level
                // Start, cast and a 1 s hold drive the game through idle to found; the fish's
                // level is read before the fight for the gold check.
                g.Click("ui/button_start");
                g.Down("ui/touch"); g.Up("ui/touch");
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.idle, 5));
                g.Down("ui/touch"); g.Run(1); g.Up("ui/touch");
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.found, 10));
                int lv = game.ins.fish.lv;
                g.Down("ui/touch"); g.Up("ui/touch");
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.fight, 3));
                // Touches are repeated every two frames until the fight ends.
                while (game.ins.state_now == game.state.fight) { g.Down("ui/touch"); g.Up("ui/touch"); g.Frames(2); }
                Assert.True(game.ins.success);
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.done, 5));
                g.Frames(1);
                // The catch pays Get_gold for the fish's level times the 1.35 multiplier.
                Assert.Equal(data.ins.setting.Get_gold(lv) * 1.35, Num("cur_gold"), 3);
                g.NoErrors();
            }
        }
    }
}
