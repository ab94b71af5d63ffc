// Issue 12, cutscenes: a cutscene prefab played once, the scene scripts with their holders, the credits.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class CutsceneTests
    {
        /// <summary>
        /// The touch target Idle presses and releases to wake the game.
        /// </summary>
        const string Touch = "ui/touch";

        // awake and idle, the first tutorial closed
        static GameHost Idle()
        {
            var g = new GameHost();
            g.Click("ui/button_start");
            g.Down(Touch); g.Up(Touch);
            // RunUntil reports whether the condition came true within its limit, so every wait is
            // wrapped in Assert.True; here the game must reach idle within 5.
            Assert.True(g.RunUntil(() => game.ins.state_now == game.state.idle, 5));
            g.Call("ui/popup", "ui_popup.Next");
            return g;
        }

        static data_cutscene_element Cut(string no) { return data.ins.cutscene.Get_element(no); }
        /// <summary>
        /// Instantiated prefabs carry Unity's "(Clone)" suffix, so "000" gives
        /// "cutscene_000(Clone)", the root every path below starts from.
        /// </summary>
        static string Root(string no) { return "cutscene_" + no + "(Clone)"; }
        static string Line(string no)
        {
            // Null once the cutscene object is gone, so waits on a line end quietly instead of
            // throwing after the scene closes.
            var c = Engine.Find(Root(no));
            return c == null ? null : c.GetComponent<GarlicCutsceneController>().cutsceneTextUI.text;
        }
        /// <summary>
        /// Actors sit under the root's "event" child: Anim(g, "001", "boss") reads
        /// cutscene_001(Clone)/event/boss.
        /// </summary>
        static Animator Anim(GameHost g, string no, string path) { return g.Get<Animator>(Root(no) + "/event/" + path); }

        // plays cutscene no up to its last line (which waits for a tap)
        static void PlayTo(GameHost g, string no, string last)
        {
            player.ins.cutscene.Show(Cut(no));
            // Fails the test if the last line is not shown within 90.
            Assert.True(g.RunUntil(() => Line(no) == last, 90));
        }

        // the tap on the cutscene that ends it
        static void End(GameHost g, string no)
        {
            g.Run(0.5f);
            g.Click(Root(no) + "/scriptPanelObject");
            // A scene counts as ended only when its root object is destroyed, which must happen
            // within 10.
            Assert.True(g.RunUntil(() => Engine.Find(Root(no)) == null, 10));
        }

        [Fact]
        public void ACutscenePlaysOnceTypingItsLinesThenRunsItsAction()
        {
            using (var g = Idle())
            {
                player.ins.dimension.switch_dimension(); // not in the parallel world
                player.ins.cutscene.Show(Cut("000"));
                g.Run(1);
                // No fader a second later shows Show did nothing in the parallel world.
                Assert.False(g.Active("ui/loading/Panel_Fader"));
                player.ins.dimension.switch_dimension();

                bool done = false;
                // The second argument runs when the scene has ended; done stays false until End's
                // tap.
                player.ins.cutscene.Show(Cut("000"), () => done = true);
                g.Run(1.1f); // the game fades to black
                // Alpha is compared to 2 decimal places; the sfx volume has dipped below 0.05 with
                // the fade.
                Assert.Equal(1f, g.Get<Image>("ui/loading/Panel_Fader").color.a, 2);
                Assert.True(sound.ins.sfx.volume < 0.05f);
                g.Run(3);
                // Three seconds later the camera is in its cutscene mode.
                Assert.Equal(cam.mode.cutscene, cam.ins.mode_now);
                var c = g.Find(Root("000")).GetComponent<GarlicCutsceneController>();

                // its own fade in, the letterbox, then each line typed from the language file
                Assert.True(g.RunUntil(() => Line("000") == "A", 10));
                Assert.Equal(1f, c.letterboxTop.transform.localScale.y);
                Assert.Equal(0f, c.screenFader.faderUIImage.color.a);
                Assert.True(Anim(g, "000", "Player").GetBool("sleep_to_idle")); // its scene script, before the line
                Assert.True(g.RunUntil(() => Line("000") == "Ahoy!", 3));
                Assert.True(g.RunUntil(() => Line("000") == "What a catch!", 5));
                g.Run(0.5f); // held a second by its scene script
                Assert.Equal("What a catch!", Line("000"));
                Assert.True(g.RunUntil(() => Line("000") == "Hold on tight!", 5));
                g.Run(3); // the last line waits for a tap
                // Three seconds on the last line neither end the scene nor run its action; only
                // the tap does.
                Assert.False(done);
                End(g, "000");
                Assert.True(done);
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                // The played cutscene is recorded in player.ins.cutscene.list, which later Show
                // calls look up.
                Assert.Contains(Cut("000"), player.ins.cutscene.list);
                g.Run(5);
                Assert.False(g.Active("ui/loading/Panel_Fader"));
                // Five seconds after the end the fader is gone and the sfx volume is back at 1.
                Assert.Equal(1f, sound.ins.sfx.volume);

                player.ins.cutscene.Show(Cut("000")); // seen: not again
                g.Run(1);
                Assert.False(g.Active("ui/loading/Panel_Fader"));
                g.Restart();
                // The record survives a restart, so the cutscene stays seen.
                Assert.Contains(Cut("000"), player.ins.cutscene.list);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheMonumentRisesGlowsAndBreaksWithItsSounds()
        {
            using (var g = Idle())
            {
                PlayTo(g, "001", "It rises...");
                g.Run(3); // rising, a spell fading in
                var inner = g.Find(Root("001") + "/event/monument_inner_normal");
                // Mid-rise the inner monument is between heights 0.5 and 4.5 and tinted (1, 0.4,
                // 0.4).
                Assert.InRange(inner.transform.position.y, 0.5f, 4.5f);
                Assert.Equal(new Color(1, 0.4f, 0.4f, 1), inner.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
                // The spell channel loops its clip until the scene fades it out.
                var spell = g.Get<AudioSource>(Root("001") + "/audio/channel_spell");
                Assert.Equal("spell", spell.clip.name);
                Assert.True(spell.loop);
                Assert.True(Anim(g, "001", "becky").GetBool("CloseEye"));

                Assert.True(g.RunUntil(() => Line("001") == "It glows red!", 10)); // risen to the broken one's height, shaking
                // Risen to between 4.6 and 5.4, with a shake component added and the glow
                // particles at 3 times speed.
                Assert.InRange(inner.transform.position.y, 4.6f, 5.4f);
                Assert.NotNull(inner.GetComponent<GarlicLoopingShake>());
                Assert.Equal(3f, g.Get<ParticleSystem>(Root("001") + "/event/particles/glow").playbackSpeed);

                Assert.True(g.RunUntil(() => Line("001") == "What is that?", 15)); // broken: the boss is out
                Assert.False(inner.activeSelf);
                Assert.True(g.Active(Root("001") + "/event/monument_inner_break"));
                Assert.True(Anim(g, "001", "boss").GetBool("move_cutscene"));
                Assert.True(Anim(g, "001", "monument_outer").GetBool("Break"));
                Assert.False(g.Active(Root("001") + "/event/octo_0")); // flown away
                // The audio source lists its clips in the order played: earthquake, explosion,
                // then howl.
                Assert.Equal(new[] { "earthquake", "explosion", "howl" }, g.Get<AudioSource>(Root("001") + "/audio").played.Select(a => a.name));
                var audio = g.Get<GarlicCutsceneAudioPlayer>(Root("001") + "/audio");
                // After initAudioNames the player finds clips by name in that folder, so sfx_beep
                // becomes the last played.
                audio.initAudioNames("Res/sound");                                   // clips from another folder, played by name
                audio.Play("sfx_beep");
                Assert.Equal("sfx_beep", g.Get<AudioSource>(Root("001") + "/audio").played.Last().name);
                g.Run(0.5f);
                g.Click(Root("001") + "/scriptPanelObject");
                g.Run(4); // the loops fade out with the scene
                // Four seconds after the tap the looping spell is at half volume or below.
                Assert.InRange(spell.volume, 0f, 0.5f);
                Assert.True(g.RunUntil(() => Engine.Find(Root("001")) == null, 10));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheFallAndTheLastBossScenesDriveTheirActors()
        {
            using (var g = Idle())
            {
                // Becky falls and the camera pulls back as it starts; the next line waits for the fall
                player.ins.cutscene.Show(Cut("002"));
                Assert.True(g.RunUntil(() => Line("002") == "Becky!", 15));
                Assert.True(g.RunUntil(() => Line("002") == "She is down.", 8));
                // Positions are compared to 1 decimal place: the fallen actor at y 3, the camera
                // pulled back to z −20.
                Assert.Equal(3f, g.Find(Root("002") + "/event/becky").transform.position.y, 1);
                Assert.Equal(-20f, g.Find(Root("002") + "/camera").transform.position.z, 1);
                End(g, "002");

                PlayTo(g, "004", "Bye.");
                // All three lastboss bools are set by the time the last line shows.
                foreach (var t in new[] { "lastboss_hello", "lastboss_frightened", "lastboss_bye" })
                    Assert.True(Anim(g, "004", "lastboss").GetBool(t));
                End(g, "004");

                // the heart bursts: the breakable model, its shards pushed out, the core at the hand
                PlayTo(g, "005", "It is over.");
                Assert.False(g.Active(Root("005") + "/event/default"));
                // A positive x velocity shows the shard was pushed out; the intact model is
                // hidden.
                Assert.True(g.Get<Rigidbody>(Root("005") + "/event/breakable/shard").velocity.x > 0);
                Assert.Equal(3f, g.Find(Root("005") + "/event/core").transform.position.y, 1);
                // The camera carries no shake component at the last line.
                Assert.Null(g.Find(Root("005") + "/camera").GetComponent<GarlicLoopingShake>());
                Assert.True(Anim(g, "005", "lastboss").GetBool("lastboss_bye"));
                End(g, "005");

                PlayTo(g, "006", "Hm?");
                Assert.Equal(-3f, g.Find(Root("006") + "/camera").transform.position.z, 1); // zoomed in
                foreach (var t in new[] { "laydown_to_idle", "babaam", "babaam_to_smile", "idle_question" })
                    Assert.True(Anim(g, "006", "lastboss").GetBool(t));
                End(g, "006");
                // Four scenes were ended here, 002, 004, 005 and 006, and each was added once to
                // the list.
                Assert.Equal(4, player.ins.cutscene.list.Count);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheEndingRollsTheCreditsAndTheCreditWindowPlaysItsImages()
        {
            using (var g = Idle())
            {
                player.ins.cutscene.Show(Cut("003"));
                Assert.True(g.RunUntil(() => Line("003") == "The sea is calm.", 15));
                // The ending animation plays and the credit text shows while the first line holds.
                Assert.True(Anim(g, "003", "ending").GetBool("play"));
                Assert.True(g.Active(Root("003") + "/event/creditText"));
                g.Run(50); // the ending's 58 s
                // Fifty seconds on, the first line is still up; the next comes within 15 more, and
                // the credit text is off.
                Assert.Equal("The sea is calm.", Line("003"));
                Assert.True(g.RunUntil(() => Line("003") == "Thank you.", 15));
                Assert.False(g.Active(Root("003") + "/event/creditText"));
                End(g, "003");

                // the credit window: P plays its images one after another between two fades
                g.Find("ui/window/credit").SetActive(true);
                g.Key(KeyCode.P);
                g.Run(2.5f);
                Assert.True(g.Active("ui/window/credit/roll/image_0"));
                // After 2.5 s the first image shows with "00"; 10 s later the second with "01"; 12
                // s after that the roll is over and the fader fully black.
                Assert.Equal("00", g.Text("ui/window/credit/roll/creditText"));
                g.Run(10);
                Assert.False(g.Active("ui/window/credit/roll/image_0"));
                Assert.True(g.Active("ui/window/credit/roll/image_1"));
                Assert.Equal("01", g.Text("ui/window/credit/roll/creditText"));
                g.Run(12);
                Assert.False(g.Active("ui/window/credit/roll/image_1"));
                Assert.Equal(1f, g.Get<Image>("ui/window/credit/roll/screenFader/faderUIImage").color.a);

                // a fade started from the end of the last one runs and reports too
                var fader = g.Get<GarlicScreenFader>("ui/window/credit/roll/screenFader");
                bool back = false;
                // fadeIn starts from fadeOut's own callback; 1.5 s covers both 0.5 s fades, ending
                // transparent with back set.
                fader.fadeOut(0.5f, () => fader.fadeIn(0.5f, () => back = true));
                g.Run(1.5f);
                Assert.Equal(0f, fader.faderUIImage.color.a);
                Assert.True(back);
                g.NoErrors();
            }
        }
    }
}
