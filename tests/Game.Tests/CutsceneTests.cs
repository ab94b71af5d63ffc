// Issue 12, cutscenes: a cutscene prefab played once, the scene scripts with their holders, the credits.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
    public class CutsceneTests
    {
        readonly ITestOutputHelper o;
        public CutsceneTests(ITestOutputHelper o) { this.o = o; }

        const string Touch = "ui/touch";

        static GameHost Idle()
        {
            var g = new GameHost();
            g.Click("ui/button_start");
            g.Down(Touch); g.Up(Touch);
            Assert.True(g.RunUntil(() => game.ins.state_now == game.state.idle, 5));
            g.Call("ui/popup", "ui_popup.Next");
            return g;
        }

        [Fact]
        public void Probe()
        {
            using (var g = Idle())
            {
                bool done = false;
                player.ins.cutscene.Show(data.ins.cutscene.Get_element("000"), () => done = true);
                for (int i = 0; i < 40; i++)
                {
                    g.Run(0.5f);
                    var c = Engine.Find("cutscene_000(Clone)");
                    o.WriteLine(i * 0.5 + " cam " + cam.ins.mode_now + " fader " + g.Active("ui/loading/Panel_Fader") + " " + g.Get<Image>("ui/loading/Panel_Fader").color.a
                        + (c == null ? "" : " text '" + c.GetComponent<GarlicCutsceneController>().cutsceneTextUI.text + "' player " + c.transform.Find("event/Player").GetComponent<Animator>().GetBool("sleep_to_idle")
                        + " box " + c.GetComponent<GarlicCutsceneController>().letterboxTop.transform.localScale.y + " sf " + c.GetComponent<GarlicCutsceneController>().screenFader.faderUIImage.color.a) + " done " + done);
                    if (i == 30) { g.Down(Touch); g.Up(Touch); }
                }
                o.WriteLine(g.Show("cutscene_000(Clone)"));
                o.WriteLine("list " + string.Join(",", player.ins.cutscene.list.Select(x => x.name)));
                foreach (var e in GameHost.Errors) o.WriteLine(e.ToString());
            }
        }
    }
}
