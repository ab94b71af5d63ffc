// Issue 12, screens: the HUD and top bar, the side bar, the popup queue, alerts and effects, god mode.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class ScreenTests
    {
        readonly ITestOutputHelper o;
        public ScreenTests(ITestOutputHelper o) { this.o = o; }

        // from the title to the fisher awake and idle
        static void Wake(GameHost g)
        {
            g.Click("ui/button_start");
            g.Down("ui/touch"); g.Up("ui/touch");
            g.RunUntil(() => game.ins.state_now == game.state.idle, 5);
        }

        [Fact]
        public void TheHudFollowsChargeLevelRankPlaceAndSailing()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                g.Run(60);
                Assert.Equal("01:0", g.Text("ui/character/text_time").Substring(0, 4));
                Assert.Equal("0", g.Text("ui/top_character/text_rank"));
                Assert.Equal("0.0 %", g.Text("ui/character/text_exp"));

                // holding charges the gauge; the level marker shows while the line waits
                g.Down("ui/touch"); g.Run(1);
                o.WriteLine("fill " + g.Get<Image>("ui/center/charge/img_charge").fillAmount + " " + game.ins.state_now);
                g.Up("ui/touch"); g.Run(1);
                o.WriteLine("marker " + g.Active("ui/center/charge/trans_fishLv") + " " + game.ins.state_now);

                player.ins.character.Add_Exp(2.412f);
                g.Call("player/character", "player_character.Add_Rank");
                o.WriteLine("exp " + g.Text("ui/character/text_exp") + " rank " + g.Text("ui/top_character/text_rank") + " lv " + g.Text("ui/center/charge/text_lvMax") + "/" + g.Text("ui/center/charge/text_lvMin"));

                game.ins.character.Add_rampage(); g.Run(1);
                o.WriteLine("rampage " + g.Active("ui/center/rampage/panel") + " " + g.Text("ui/center/rampage/text_rampage") + " " + g.Get<Image>("ui/center/rampage/img_rampage").fillAmount);

                g.Call("player/ship", "player_ship.Set_Place", "place_field_001");
                g.Run(1.1f);
                o.WriteLine("eta " + g.Text("ui/top_place/text_timeLeft") + " | " + g.Text("ui/top_place/text_place"));
                g.RunUntil(() => !player.ins.ship.moving, 30);
                g.Run(1.1f);
                o.WriteLine("eta " + g.Text("ui/top_place/text_timeLeft") + " | " + g.Text("ui/top_place/text_place") + " " + g.Active("ui/top_place/img_placeState") + " " + g.Active("ui/center/placeState/img_placeState"));
                o.WriteLine(g.Show("ui"));
                foreach (var e in GameHost.Errors) o.WriteLine(e.ToString());
            }
        }

        [Fact]
        public void SideProbe()
        {
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(path, "{\"server\":{\"version_latest\":9}}");
            string url;
            using (var free = new StandinServer.GameServer(path)) url = free.Start(0);
            System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);
            try
            {
            using (var g = new GameHost())
            {
                Wake(g);
                o.WriteLine("connect " + g.Active("ui/side/notice/button_connect") + " version " + g.Active("ui/side/notice/button_version") + " legend " + g.Active("ui/side/notice/button_legend") + " shop " + g.Active("ui/side/notice/button_shop"));
                player.ins.dimension.switch_dimension(); Refresher.UI.Invoke();
                o.WriteLine("parallel " + g.Active("ui/side/notice/button_parallel"));
                g.Click("ui/side/notice/button_parallel"); g.Call("ui/warning", "ui_warning.Click_Yes"); g.Run(5);
                o.WriteLine("parallel " + g.Active("ui/side/notice/button_parallel") + " " + player.ins.dimension.dimension_state);
                using (var server = new StandinServer.GameServer(path))
                {
                    server.Start(new System.Uri(url).Port);
                    g.Click("ui/side/notice/button_connect");
                    o.WriteLine("cool " + g.Get<Button>("ui/side/notice/button_connect").interactable);
                    g.RunUntil(() => addon.ins.www.isConnected, 5);
                    g.Run(0.5f);
                    o.WriteLine("connect " + g.Active("ui/side/notice/button_connect") + " version " + g.Active("ui/side/notice/button_version") + " shop " + g.Active("ui/side/notice/button_shop"));
                    g.Click("ui/side/notice/button_version");
                    o.WriteLine("warn " + g.Text("ui/warning/text_info"));
                    g.Call("ui/warning", "ui_warning.Click_Yes");
                    o.WriteLine("urls " + string.Join(",", Engine.OpenedURLs));
                }
                o.WriteLine(g.Show("ui/side"));
                foreach (var e in GameHost.Errors) o.WriteLine(e.ToString());
            }
            }
            finally { System.Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); }
        }

        [Fact]
        public void PopupProbe()
        {
            using (var g = new GameHost())
            {
                Wake(g);
                g.Call("ui/popup", "ui_popup.Next"); g.Run(0.2f);
                var pop = ui.ins.popup;
                pop.Add_lv(5);
                pop.Add_Rank(1);
                pop.Add_Fish(data.ins.fish.dic["fish_nor_000"], ui_popup.State.isNew, 3);
                pop.Add_parallel(2);
                pop.Add_tutorial("tutorial_nothing");
                g.Run(0.2f);
                for (int i = 0; i < 6; i++)
                {
                    o.WriteLine("--- " + pop.isPlaying + " " + pop.list.Count);
                    o.WriteLine(g.Show("ui/popup"));
                    g.Call("ui/popup", "ui_popup.Next"); g.Run(0.2f);
                }
                game.ins.fish.time_legend_bonus = 2f;
                pop.Add_legend(30, Vector3.zero);
                g.Run(0.5f);
                o.WriteLine(g.Show("ui/popup"));
                g.Run(2f);
                o.WriteLine("after legend " + pop.isPlaying + " " + pop.list.Count);
                pop.Add_Skin(Resources.Load<data_skin_element>("SO/skin/skin_rod_001"), ui_popup_skin.State.buy);
                g.Run(0.2f);
                o.WriteLine(g.Show("ui/popup"));
                g.Call("ui/popup/skin", "ui_popup_skin.Click_Preview"); g.Run(0.2f);
                o.WriteLine(g.Show("ui/popup") + " cam " + cam.ins.mode_now);
                g.Call("ui/popup", "ui_popup.Next"); g.Run(0.2f);
                o.WriteLine(g.Show("ui/popup") + " cam " + cam.ins.mode_now);
                g.Call("ui/popup", "ui_popup.Next"); g.Run(0.2f);
                pop.Add_Quest(data.ins.quest.Get_Quest_Element("quest_sub_farm_000"), ui_popup.State.isNew);
                g.Run(0.2f);
                o.WriteLine(g.Show("ui/popup"));
                g.Call("ui/popup", "ui_popup.Next"); g.Run(0.2f);
                pop.Add_infinite(5, 25);
                g.Run(0.2f);
                o.WriteLine(g.Show("ui/popup"));
                g.Run(3f);
                o.WriteLine(g.Show("ui/popup"));
                foreach (var e in GameHost.Errors) o.WriteLine(e.ToString());
            }
        }
    }
}
