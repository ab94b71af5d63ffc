// Issue 7, fishing: cast, catch, the choice of fish, legend and infinite fights, turrets, rampage, balloon, sonar, helper.
using System;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class FishingTests
    {
        readonly ITestOutputHelper o;
        public FishingTests(ITestOutputHelper o) { this.o = o; }

        [Fact]
        public void Explore()
        {
            using (var g = new GameHost())
            {
                g.Click("ui/button_start");
                g.Down("ui/touch"); g.Up("ui/touch");
                g.RunUntil(() => game.ins.state_now == game.state.idle, 5);
                o.WriteLine("state " + game.ins.state_now + " place " + player.ins.ship.place_now);
                g.Down("ui/touch");
                g.Run(1);
                o.WriteLine("charge " + game.ins.charge_now + " " + game.ins.state_now);
                g.Up("ui/touch");
                g.RunUntil(() => game.ins.state_now == game.state.found, 10);
                o.WriteLine("state " + game.ins.state_now + " fish " + game.ins.fish.fish + " lv " + (int)game.ins.fish.lv + " life " + (double)game.ins.fish.life + " dps " + player.ins.character.dps_total);
                g.Down("ui/touch"); g.Up("ui/touch");
                g.RunUntil(() => game.ins.state_now == game.state.fight, 5);
                for (int i = 0; i < 20; i++) { g.Down("ui/touch"); g.Up("ui/touch"); g.Run(0.1f); } o.WriteLine(g.Show("ui/fish"));
                o.WriteLine("state " + game.ins.state_now + " life_left " + game.ins.life_left + " tps " + (int)game.ins.tps);
                g.RunUntil(() => game.ins.state_now == game.state.done, 15);
                o.WriteLine("state " + game.ins.state_now + " success " + (bool)game.ins.success + " gold " + (double)player.ins.currency.gold.num);
                g.Run(1);
                o.WriteLine(g.Show("ui/popup"));
                o.WriteLine(g.Show("ui/fish")); o.WriteLine(g.Show("ui/center"));
                foreach (var e in GameHost.Errors) o.WriteLine(e.ToString());
            }
        }
    }
}
