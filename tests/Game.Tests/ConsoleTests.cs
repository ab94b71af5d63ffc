// Issue 15, the console: pause, the argument forms of call (null, x,y,z, a list entry, an entry's method), the
// store's methods refused, and the skill auto-charge switch.
using System;
using SimpleJSON_Ex;
using Xunit;

namespace Game.Tests
{
    public class ConsoleTests
    {
        /// <summary>
        /// Reads a wallet's current amount through EconomyTests.Num, which asks
        /// player.ins.currency.Get_dic.
        /// </summary>
        static double Num(string currency) { return EconomyTests.Num(currency); }

        [Fact]
        public void PauseSavesTheProgressAndTheGameGoesOn()
        {
            using (var g = new GameHost())
            {
                g.Call("player/skill", "player_skill.Charge_skill", "skill_speed");    // 10 of 100 mana
                // Charging alone leaves the saved player_data at 100 mana; only the pause writes
                // the 90 (100 − 10) checked next.
                Assert.Equal(100, JSONNode.Parse(GameHost.Pref("player_data"))["currency"]["cur_mana"].AsDouble);
                Host.Program.Execute("pause");
                Assert.Equal(90, JSONNode.Parse(GameHost.Pref("player_data"))["currency"]["cur_mana"].AsDouble);
                Host.Program.Execute("resume");
                Assert.True(player.ins.skill.dic[data.ins.skill.speed].isOn);
                // quit: false restarts without quitting, so the 90 read next can only come from
                // the save the pause wrote.
                g.Restart(quit: false);                                                 // killed after the pause
                Assert.Equal(90, Num("cur_mana"));
                g.NoErrors();
            }
        }

        [Fact]
        public void CallTakesNullAVectorAListEntryAndAnEntrysMethod()
        {
            using (var g = EconomyTests.Saved("\"currency\":{\"cur_amber\":10},\"inven\":{\"item\":[{\"e\":\"000\"},{\"e\":\"001\",\"s\":1}]}", "place_harbor_000"))
            {
                // "player_inven.item_list[0]" passes that entry itself and "null" passes null; the
                // item_000 sold gives the 50 gold checked next.
                g.Call("player/inven", "player_inven.Sell", "player_inven.item_list[0]", "null", "false");
                Assert.Equal(50, Num("cur_gold"));
                g.Call("player/relic", "player_relic.list[1].Add_withItem", "0,0,0", "false");   // relic_005 takes item_001
                Assert.Equal(1, (int)player.ins.relic.Get_element("relic_005").num);
                // Elsewhere in these tests item_001 with "s":1 is worth 10 gems; the 5 here show
                // one of the two went to the relic, and selling all empties the bag.
                g.Call("player/inven", "player_inven.Sell_All_Button_Clicked", "0.5,1,0", "true");
                Assert.Equal(5, Num("cur_gem"));
                Assert.Empty(player.ins.inven.item_list);
                // An entry's method with no arguments: the second enhance entry is upgraded to
                // level 1.
                g.Call("player/enhance", "player_enhance.list[1].Upgrade");
                Assert.Equal(1, (int)player.ins.enhance.Get_element("enhance_rod").lv);
                // The save holds no mail, so player_mail.list[0] has no entry and the call throws
                // out of range instead of running Use.
                Assert.Throws<ArgumentOutOfRangeException>(() => g.Call("player/mail", "player_mail.Use", "player_mail.list[0]", "null", "false"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheStoresCallbacksAndRemoveAdAreRefused()
        {
            using (var g = new GameHost())
            {
                Assert.Throws<ArgumentException>(() => g.Call("addon/iap", "addon_iap_unity.onPurchaseSuccess", "iap_gem_000"));
                Assert.Throws<ArgumentException>(() => g.Call("addon/iap", "addon_iap_unity.ProcessPurchase", "null"));
                Assert.Throws<ArgumentException>(() => g.Call("player/setting", "player_setting.Set_RemoveAD"));
                // A second of frames after the refusals shows none took effect: no gems, no ad
                // removal, no purchase recorded.
                g.Run(1);
                Assert.Equal(0, Num("cur_gem"));
                Assert.False(player.ins.setting.removeAd);
                Assert.Empty(player.ins.iap.purchased);
                g.NoErrors();
            }
        }

        [Fact]
        public void AutoChargeIsSwitchedOnAndOffOnlyWithItsMastery()
        {
            using (var g = EconomyTests.Saved("\"currency\":{\"cur_mana\":50,\"cur_mastery\":10}"))
            {
                var speed = player.ins.skill.dic[data.ins.skill.speed];
                g.Call("player/skill", "player_skill.Use_Auto", "skill_speed");          // canAuto off: refused
                g.Run(1);
                Assert.False(speed.auto_enabled);
                Assert.False(speed.isOn);

                // Once the mastery is added the same call switches auto on, and one frame later
                // the skill is charged, 50 → 40 mana.
                g.Call("player/mastery", "player_mastery.Add", "mastery_skill_auto");
                g.Call("player/skill", "player_skill.Use_Auto", "skill_speed");
                g.Frames(1);
                Assert.True(speed.isOn);
                // The precision 0 rounds both sides to whole numbers before comparing.
                Assert.Equal(40, Num("cur_mana"), 0);
                g.Call("player/skill", "player_skill.Use_Auto", "skill_speed");          // off: not charged again
                // With auto off nothing recharges, so 11 s later the skill is off again.
                g.Run(11);
                Assert.False(speed.isOn);
                g.NoErrors();
            }
        }
    }
}
