// Issue 11: settings, chat and the other add-ons (EU consent, analytics, GC, the back key, camera modes, sound).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.Storage;
using Facebook.Unity;
using IgaworksUnityAOS;
using SendBird;
using SendBird.Model;
using SimpleJSON_Ex;
using StandinServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Drives the running game through GameHost: it clicks paths under the settings, chat and shop
    /// windows, then checks engine globals (screen width, target frame rate, listener volume, mixer
    /// parameters) and the singletons behind them. Many tests call Restart partway through and
    /// repeat the same checks, so a passing test shows both that a choice takes effect and that it
    /// is restored at the next start. The chat tests seed the save with a rank through AtRank, push
    /// incoming messages through Receive and read the rendered lines through Lines. Every test ends
    /// with NoErrors, and environment variables set for the chat folder, player id or server are
    /// cleared in finally blocks so that later tests start without them.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Settings-window path prefix; each control's name is appended to it, as in W + "toggle_"
        /// + t.
        /// </summary>
        const string W = "ui/window/win_setting/";

        /// <summary>
        /// Reads an exposed parameter of sound.ins.mixer by name. GetFloat returns false when no
        /// such parameter is exposed, and the Assert turns that into a failure instead of letting a
        /// default 0 pass as a real reading.
        /// </summary>
        static float Mixer(string name)
        {
            float v;
            Assert.True(sound.ins.mixer.GetFloat(name, out v));
            return v;
        }

        [Fact]
        public void SettingsTakeEffectAndAreKeptAcrossStarts()
        {
            using (var g = new GameHost())
            {
                g.Click("ui/button_setting");
                // Japanese is picked first so that the later Korean pick must really change the
                // font, from arial to nanumgothic.
                g.Click(W + "button_lang_jp");
                Assert.Equal("arial", addon.ins.font_changer.defaultStyle.Font.name);
                g.Click(W + "button_lang_kr");
                Assert.Equal("nanumgothic", addon.ins.font_changer.defaultStyle.Font.name);
                Assert.StartsWith("로그인 계정 : ", g.Text(W + "text_gpgs_id_now"));
                // Each choice button is clicked once. The effects are checked below, and the same
                // buttons turn non-interactable as the window's record of the current choice.
                g.Click(W + "button_quality_low");
                g.Click(W + "button_res_mid");
                g.Click(W + "button_fps_max");
                g.Click(W + "button_tip_2");
                g.Click(W + "button_popup_0");
                // Each toggle is clicked once, flipping it from its default. The checks after
                // Restart show that mute starts off and the other six start on.
                foreach (var t in new[] { "mute", "vibrate", "autosave", "damage", "itemeffect", "skilleffect", "sound_sonar" })
                    g.Click(W + "toggle_" + t);
                // Setting Slider.value directly fires the slider's onValueChanged just as dragging
                // does, so the game applies the new volume without a click.
                g.Get<Slider>(W + "slider_volume_bgm").value = 0.5f;
                g.Get<Slider>(W + "slider_volume_sfx").value = 0f;

                // Low quality switches the water to its low variant, mid resolution gives a
                // 540-pixel-wide screen, the max fps choice gives 60, and mute drives
                // AudioListener.volume to 0.
                Assert.True(g.Active("anim/water/water_low"));
                Assert.False(g.Active("anim/water/water_high"));
                Assert.Equal(540, Screen.width);
                Assert.Equal(60, Application.targetFrameRate);
                Assert.Equal(0f, AudioListener.volume);
                // The slider positions map to mixer values: 0.5 gives -10 and 0 gives -80.
                Assert.Equal(-10f, Mixer("volume_bgm"));
                Assert.Equal(-80f, Mixer("volume_sfx"));
                Assert.False(g.Get<Button>(W + "button_fps_max").interactable);

                // Restart starts the game again from what was saved. Each check below repeats one
                // made before it, plus ambient at 0, which was never moved.
                g.Restart();
                Assert.Equal("nanumgothic", addon.ins.font_changer.defaultStyle.Font.name);
                Assert.True(g.Active("anim/water/water_low"));
                Assert.Equal(540, Screen.width);
                Assert.Equal(60, Application.targetFrameRate);
                Assert.Equal(0f, AudioListener.volume);
                Assert.Equal(0f, Mixer("volume_ambient"));
                Assert.Equal(-10f, Mixer("volume_bgm"));
                Assert.Equal(-80f, Mixer("volume_sfx"));
                // Vibration was toggled off above, so Vibrate_Play must leave
                // Handheld.vibrateCount where it was.
                int vibrations = Handheld.vibrateCount;
                addon.ins.setting.Vibrate_Play();
                Assert.Equal(vibrations, Handheld.vibrateCount);

                // the window shows what was kept: the current choice's button is off, the toggles follow
                g.Click("ui/button_setting");
                Assert.StartsWith("로그인 계정 : ", g.Text(W + "text_gpgs_id_now"));
                // A disabled button marks the kept choice; lang_en stays enabled because it was
                // never chosen.
                foreach (var b in new[] { "lang_kr", "quality_low", "res_mid", "fps_max", "tip_2", "popup_0" })
                    Assert.False(g.Get<Button>(W + "button_" + b).interactable, b);
                Assert.True(g.Get<Button>(W + "button_lang_en").interactable);
                foreach (var t in new[] { "vibrate", "autosave", "damage", "itemeffect", "skilleffect", "sound_sonar" })
                    Assert.False(g.Get<Toggle>(W + "toggle_" + t).isOn, t);
                Assert.True(g.Get<Toggle>(W + "toggle_mute").isOn);
                Assert.Equal(0.5f, g.Get<Slider>(W + "slider_volume_bgm").value);

                // vibrate back on: the change is felt at once
                g.Click(W + "toggle_vibrate");
                // Turning vibration back on vibrates exactly once as feedback.
                Assert.Equal(vibrations + 1, Handheld.vibrateCount);
                g.NoErrors();
            }
        }
        /// <summary>
        /// Path prefix of the global chat window.
        /// </summary>
        const string CHAT = "ui/window/sendbird_global/";

        /// <summary>
        /// Creates a GameHost whose setup step writes a minimal player_data save into ObscuredPrefs
        /// before the game starts, so the game loads at the given rank. The rank is spliced into
        /// the JSON as a bare number, e.g. 12 gives "rank":12.
        /// </summary>
        static GameHost AtRank(int rank)
        {
            return new GameHost(h => ObscuredPrefs.SetString("player_data", "{\"version\":1.301,\"character\":{\"base\":{\"rank\":" + rank + "}}}"));
        }

        // a message from another player arriving in the joined channel
        static void Receive(string id, string nickname, string text)
        {
            // Calls the chat's message handler directly, with a null sender object, on the KOREAN
            // channel. The text carries room, nickname and body separated by '<'; the chat test
            // shows that a line whose room is not the joined one is never added.
            addon.ins.sendbird.OnMessageRecieved(null, new MessageModelEventArgs(new Message(addon_sendbird.KOREAN, new Sender(id, nickname), text)));
        }

        /// <summary>
        /// Collects the text of every chat cell in hierarchy order, including the "connected" line
        /// the window adds when a room is joined.
        /// </summary>
        static string[] Lines(GameHost g)
        {
            return g.Find(CHAT + "cell_parent").GetComponentsInChildren<ui_win_sendbird_cell>().Select(c => c.text_message.text).ToArray();
        }

        [Fact]
        public void ChatOpensAtRankFiveItsRoomsAtTwelveAndALanguageChangeLeavesIt()
        {
            using (var g = AtRank(4))
            {
                // At rank 4 the chat button only raises an alert and the window stays closed.
                g.Click("ui/sendbird");
                Assert.False(g.Active(CHAT));
                Assert.Equal("Chat opens at a higher rank.", g.Text("ui/alert/myText"));

                // One Add_Rank takes the seeded rank 4 to 5, which opens the window, but the
                // default room stays locked and clicking it does not connect.
                g.Call("player/character", "player_character.Add_Rank");
                g.Click("ui/sendbird");
                Assert.True(g.Active(CHAT));
                Assert.False(g.Get<ui_button>(CHAT + "button_default").interactable);
                g.Click(CHAT + "button_default");
                Assert.False(addon.ins.sendbird.isConnected);

                // the support room is open to all; names there are anonymous numbers
                g.Click(CHAT + "button_qna");
                Assert.True(g.Active(CHAT + "panel_connected"));
                Assert.Equal("#QNA", g.Text(CHAT + "text_room"));
                // The '<' in the typed text is turned into a space, so "hello <all>" is shown as
                // "hello  all>" and cannot be read as a room or name separator.
                g.Find(CHAT + "input_message").GetComponent<InputField>().text = "hello <all>";
                g.Click(CHAT + "button_send");
                Receive("u2", "Bob", "#QNA<Bob<hi there");
                Receive("u3", "Eve", "other room<Eve<not here");
                g.Run(0.1f);
                // In the support room the player's own name is randomId padded to six digits, e.g.
                // 42 becomes "000042". Eve's line for "other room" is missing from the expected
                // list.
                string me = addon.ins.sendbird.randomId.ToString("000000");
                Assert.Equal(new[] { "<blue>#QNA</blue> connected", "<blue>" + me + ":</blue> hello  all>", "<blue>Bob:</blue> hi there" }, Lines(g));
                // The newest received line is also shown on the chat button outside the window,
                // and sending clears the input field.
                Assert.Equal("<blue>Bob:</blue> hi there", g.Text("ui/sendbird/text_message"));
                Assert.Equal("", g.Text(CHAT + "input_message"));
                g.Call("ui/window/sendbird_global", "ui_win_sendbird.Submit_Logout");

                // Seven more ranks take the player from 5 to 12, which unlocks the default room.
                for (int i = 5; i < 12; i++) g.Call("player/character", "player_character.Add_Rank");
                g.Run(0.1f);
                Assert.True(g.Get<ui_button>(CHAT + "button_default").interactable);
                g.Click(CHAT + "button_default");
                Assert.Equal("default", g.Text(CHAT + "text_room"));

                // A language change while in a room disconnects and shows the disconnected panel.
                g.Call("addon/setting", "addon_setting.Set_Language", "1");
                Assert.False(addon.ins.sendbird.isConnected);
                Assert.True(g.Active(CHAT + "panel_disconnected"));
                g.NoErrors();
            }
        }

        [Fact]
        public void ABlockedPlayerIsHiddenUntilUnblockedAndTheListIsKept()
        {
            using (var g = AtRank(12))
            {
                g.Click("ui/sendbird");
                g.Click(CHAT + "button_default");
                Receive("u2", "Bob", "default<Bob<spam");
                g.Run(0.1f);
                var cells = g.Find(CHAT + "cell_parent").GetComponentsInChildren<ui_win_sendbird_cell>();
                // Only lines from other players get a block button; the first cell is the window's
                // own "connected" line.
                Assert.False(cells[0].button_ban.activeSelf);     // the "connected" line
                Assert.True(cells[1].button_ban.activeSelf);
                // Blocking asks for confirmation with the sender's nickname; Click_Yes confirms
                // it.
                cells[1].Click_Ban();
                Assert.Equal("Block Bob?", g.Get<Candlelight.UI.HyperText>("ui/warning/Panel/text_info").text);
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.Equal("Blocked.", g.Text("ui/alert/myText"));
                Receive("u2", "Bob", "default<Bob<more spam");
                g.Run(0.1f);
                // Bob's later message is dropped, so the list still holds just the "connected"
                // line and the blocked line.
                Assert.Equal(2, Lines(g).Length);

                // After Restart the block list is shown in the window's block section, so it was
                // saved with the player's data.
                g.Restart();
                g.Click("ui/sendbird");
                var blocked = g.Find(CHAT + "block/cell_parent").GetComponentsInChildren<ui_win_sendbird_block_cell>();
                Assert.Equal("<blue>Bob</blue>", Assert.Single(blocked).text_message.text);
                blocked[0].Click_UnBan();
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.Equal("Unblocked.", g.Text("ui/alert/myText"));
                // Unblocking empties the list, and Bob's next message appears again as the last
                // line.
                Assert.Empty(g.Find(CHAT + "block/cell_parent").GetComponentsInChildren<ui_win_sendbird_block_cell>());
                g.Click(CHAT + "button_default");
                Receive("u2", "Bob", "default<Bob<back");
                g.Run(0.1f);
                Assert.Equal("<blue>Bob:</blue> back", Lines(g).Last());
                g.NoErrors();
            }
        }
        [Fact]
        public void AnotherGamesLinesArriveThroughTheSharedChatFolderAndCanBeBlocked()
        {
            // A fresh folder per run keeps lines from earlier runs out of the channel file the
            // game reads.
            string dir = Path.Combine(Path.GetTempPath(), "chat_" + Guid.NewGuid().ToString("N")), file = Path.Combine(dir, "korean_android.txt");
            // The game reads both variables at start, so they must be set before the GameHost is
            // created.
            Environment.SetEnvironmentVariable("GAME_CHAT_DIR", dir);
            Environment.SetEnvironmentVariable("GAME_PLAYER_ID", "alice");
            try
            {
                using (var g = AtRank(12))
                {
                    g.Click("ui/sendbird");
                    g.Click(CHAT + "button_default");
                    g.Find(CHAT + "input_message").GetComponent<InputField>().text = "hi";
                    g.Click(CHAT + "button_send");
                    // bob's game appends his line to the same channel file
                    File.AppendAllText(file, "{\"id\":\"local_bob\",\"name\":\"bob\",\"message\":\"default<bob<hello alice\"}\n");
                    // One short run lets the game pick up the appended line and render it after
                    // the player's own.
                    g.Run(0.1f);
                    Assert.Equal(new[] { "<blue>default</blue> connected", "<blue>alice:</blue> hi", "<blue>bob:</blue> hello alice" }, Lines(g));
                    // The player's own sent line was written to the file first, with id "local_"
                    // followed by the GAME_PLAYER_ID value.
                    Assert.StartsWith("{\"id\":\"local_alice\"", File.ReadAllText(file));
                    // The #n suffix picks among same-named cell clones; the test expects #1 to
                    // have no visible block button and #2 to have one.
                    Assert.False(g.Active(CHAT + "cell_parent/cell_prefab(Clone)#1/button_ban"));
                    g.Click(CHAT + "cell_parent/cell_prefab(Clone)#2/button_ban");
                    g.Call("ui/warning", "ui_warning.Click_Yes");
                    File.AppendAllText(file, "{\"id\":\"local_bob\",\"name\":\"bob\",\"message\":\"default<bob<still here\"}\n");
                    g.Run(0.1f);
                    // After bob is blocked his appended line is not rendered, so the count stays
                    // at 3.
                    Assert.Equal(3, Lines(g).Length);
                    g.NoErrors();
                }
            }
            finally
            {
                // Cleared even on failure so that later tests do not read the chat folder or
                // player id.
                Environment.SetEnvironmentVariable("GAME_CHAT_DIR", null);
                Environment.SetEnvironmentVariable("GAME_PLAYER_ID", null);
            }
        }

        [Fact]
        public void ANetworkChangeAfterConnectingLeavesTheChat()
        {
            using (var g = AtRank(12))
            {
                g.Click("ui/sendbird");
                g.Click(CHAT + "button_default");
                // Ten seconds of game time let the connection finish before the network switch.
                g.Run(10);
                Assert.True(addon.ins.sendbird.isConnected);
                // After the network type changes, the chat drops its connection and the window
                // shows the disconnected panel.
                Host.Program.Execute("network carrier");
                g.Run(10);
                Assert.False(addon.ins.sendbird.isConnected);
                Assert.True(g.Active(CHAT + "panel_disconnected"));
                g.NoErrors();
            }
        }

        [Fact]
        public void PurchaseAndRankAreLoggedAndThePushChoiceIsKept()
        {
            string file = Path.Combine(Path.GetTempPath(), "j11_" + Guid.NewGuid().ToString("N") + ".json");
            // Server state file for GameServer; the store's answer in the game is switched in-test
            // with StandinStore.SetPaid.
            File.WriteAllText(file, "{\"paid\":[\"gem_000\"]}");
            using (var server = new GameServer(file))
            {
                Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Start(0));
                try
                {
                    using (var g = new GameHost())
                    {
                        Assert.True(g.RunUntilAnswered(() => addon.ins.www.isConnected));
                        // Only events logged after this point are counted, so earlier start-up
                        // events cannot match.
                        int logged = FB.LoggedEvents.Count;
                        g.Call("ui/side_shop", "ui_side_shop.OnClick");
                        g.Call("ui/window/shop/cell_iap_gem_000", "ui_win_shop_cell.OnClick");   // the store answers unpaid
                        g.Run(2);
                        StandinStore.SetPaid("gem_000");
                        g.Call("ui/window/shop/cell_iap_gem_000", "ui_win_shop_cell.OnClick");
                        Assert.True(g.RunUntilAnswered(() => player.ins.iap.purchased.Count > 0));
                        var purchase = Assert.Single(FB.LoggedEvents.Skip(logged), e => e.name == "fb_mobile_purchase");
                        // 1100 KRW matches the ₩1,100 price the shop shows for gem_000.
                        Assert.Equal(1100f, purchase.valueToSum);
                        Assert.Equal("KRW", purchase.currency);

                        // The first Add_Rank on a fresh player logs Rank_1_reached with a level
                        // parameter stored as an ObscuredInt, hence the cast before comparing.
                        g.Call("player/character", "player_character.Add_Rank");
                        var rank = FB.LoggedEvents.Last();
                        Assert.Equal("Rank_1_reached", rank.name);
                        Assert.Equal(1, (int)(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)rank.parameters["level"]);

                        // push is on until the player turns it off; the choice holds at the next start
                        Assert.True(IgaworksUnityPluginAOS.LiveOps.serviceEnabled);
                        g.Click("ui/button_setting");
                        g.Click(W + "toggle_push");
                        // Toggling push off disables the LiveOps service at once.
                        Assert.False(IgaworksUnityPluginAOS.LiveOps.serviceEnabled);
                        g.Restart();
                        // At the next start the game applies the saved choice by calling
                        // enableService with False, and the toggle opens unchecked.
                        Assert.Contains("LiveOps.enableService False", IgaworksUnityPluginAOS.Calls.Last(c => c.StartsWith("LiveOps.enableService")));
                        Assert.False(IgaworksUnityPluginAOS.LiveOps.serviceEnabled);
                        g.Click("ui/button_setting");
                        Assert.False(g.Get<Toggle>(W + "toggle_push").isOn);
                        g.NoErrors();
                    }
                }
                finally { Environment.SetEnvironmentVariable("GAME_SERVER_URL", null); File.Delete(file); }
            }
        }
        [Fact]
        public void ConsentOnceGivenIsNotAskedAgain()
        {
            // The current culture is saved and restored in finally, since it is process-wide and
            // other tests read it.
            var culture = CultureInfo.CurrentCulture;
            // Under a French culture the game waits for consent at ui/gdpr before loading the
            // player.
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                using (var g = new GameHost())
                {
                    Assert.False(player.isLoaded);
                    g.Click("ui/gdpr/button_accept");
                    // The player loads within 2 seconds of accepting; after Restart it is loaded
                    // at once and the consent panel stays hidden.
                    Assert.True(g.RunUntil(() => player.isLoaded, 2));
                    g.Restart();
                    Assert.True(player.isLoaded);
                    Assert.False(g.Active("ui/gdpr"));
                }
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void GCSavesEvery900sOrAfter20FishOnce300sPassed()
        {
            using (var g = new GameHost())
            {
                // Reads gold from the saved pref JSON rather than from memory, so it only changes
                // when the GC step actually saves.
                Func<double> saved = () => JSONNode.Parse(GameHost.Pref("player_data"))["currency"]["cur_gold"].AsDouble;
                Time.timeScale = 10;                         // the idle title, 10 times faster: Run(89) is 890 s
                player.ins.currency.gold.Add(10);
                // 89 s at scale 10 is 890 s, just under the 900 s period, so nothing is saved; two
                // more seconds reach 910 s and the 10 gold is saved.
                g.Run(89);
                Assert.Equal(0, saved());
                g.Run(2);
                Assert.Equal(10, saved());

                player.ins.currency.gold.Add(5);
                // With 21 fish, over the 20 needed, a save still waits until 300 s have passed
                // since the last one: 28 s is 280 s and too early, 31 s is 310 s and saves the 15.
                addon.ins.gc.fish_num = 21;                 // as 21 finished fights leave it
                g.Run(28);
                Assert.Equal(10, saved());
                g.Run(3);
                Assert.Equal(15, saved());
                // The save resets the fish counter to 0.
                Assert.Equal(0, addon.ins.gc.fish_num);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheBackKeyClosesTheTopLayerFirstThenAsksToQuit()
        {
            using (var g = new GameHost())
            {
                // Five layers are opened from bottom to top: quest page, screensaver, settings
                // window, level popup and review warning.
                g.Click("ui/tab_bottom/parent_button/tab_quest");
                g.Click("ui/top_screensaver");
                g.Click("ui/button_setting");
                g.Call("ui/popup", "ui_popup.Add_lv", "2");
                g.Call("ui/warning", "ui_warning.Add", "warning_reviewApp");
                g.Run(0.1f);

                // Each Escape closes only the topmost layer, in the reverse order of opening.
                g.Key(KeyCode.Escape);
                Assert.False(ui.ins.warning.isOpened);
                Assert.True(g.Active("ui/popup/lv"));
                g.Key(KeyCode.Escape);
                Assert.False(g.Active("ui/popup/lv"));
                Assert.True(g.Active("ui/window/win_setting"));
                g.Key(KeyCode.Escape);
                Assert.False(g.Active("ui/window/win_setting"));
                Assert.Equal(cam.mode.screensaver_uiOnly, cam.ins.mode_now);
                g.Key(KeyCode.Escape);
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                Assert.True(g.Active("ui/tab_bottom/parent_page/win_quest"));
                // Closing the last page does not quit; only the following Escape asks, and only
                // Click_Yes sets Engine.QuitRequested.
                g.Key(KeyCode.Escape);
                Assert.False(g.Active("ui/tab_bottom/parent_page/win_quest"));
                Assert.False(Engine.QuitRequested);

                g.Key(KeyCode.Escape);
                Assert.Equal("Quit the game?", g.Get<Candlelight.UI.HyperText>("ui/warning/Panel/text_info").text);
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.True(Engine.QuitRequested);
                g.NoErrors();
            }
        }

        [Fact]
        public void TheScreensaverHidesTheWorldThenEverythingAndLowersTheFrameRate()
        {
            using (var g = new GameHost())
            {
                var world = g.Get<Camera>("cam/game/myCamera");
                // The world camera's mask is saved so the test can check that waking restores
                // exactly it.
                int mask = world.cullingMask;
                Assert.Equal(30, Application.targetFrameRate);

                // The first screensaver click blanks the world camera's culling mask but keeps the
                // UI and the frame rate.
                g.Click("ui/top_screensaver");
                Assert.Equal(cam.mode.screensaver_uiOnly, cam.ins.mode_now);
                Assert.Equal(0, world.cullingMask);
                Assert.Equal(1f, cam.ins.canvas_ui.alpha);
                Assert.Equal(30, Application.targetFrameRate);

                // The second click also hides the UI through the canvas alpha and drops the frame
                // rate from 30 to 10.
                g.Click("ui/top_screensaver");
                Assert.Equal(cam.mode.screensaver_hideAll, cam.ins.mode_now);
                Assert.Equal(0f, cam.ins.canvas_ui.alpha);
                Assert.Equal(10, Application.targetFrameRate);
                // The sky colour is changed while everything is hidden; the camera background must
                // not follow until the game wakes.
                Ambient_Controller.ins.color_sky = Color.red;          // the sky is not redrawn while hidden
                g.Run(0.1f);
                Assert.NotEqual(Color.red, Ambient_Controller.ins.MainCam.backgroundColor);

                // a touch brings the game back
                g.Down("ui/touch"); g.Up("ui/touch");
                Assert.Equal(cam.mode.main, cam.ins.mode_now);
                Assert.Equal(mask, world.cullingMask);
                Assert.Equal(1f, cam.ins.canvas_ui.alpha);
                Assert.Equal(30, Application.targetFrameRate);
                Assert.Equal(Color.red, Ambient_Controller.ins.MainCam.backgroundColor);
                g.NoErrors();
            }
        }

        [Fact]
        public void ASkyStartsInItsColoursAndOnceDestroyedHearsNoRefresh()
        {
            using (var g = new GameHost())
            {
                Ambient_Controller.ins.color_sky = Color.red;                  // a sky set up red in the scene
                // The copy picks up the red sky colour when it starts.
                var sky = UnityEngine.Object.Instantiate(Ambient_Controller.ins.gameObject).GetComponent<Ambient_Controller>();
                g.Run(0.1f);
                Assert.Equal(Color.red, sky.MainCam.backgroundColor);
                // After the copy is destroyed and a frame has run, Refresher.UI.Invoke must not
                // reach it, so its camera keeps red even though color_sky is now white.
                UnityEngine.Object.Destroy(sky.gameObject);
                g.Run(0.1f);
                sky.color_sky = Color.white;
                Refresher.UI.Invoke();
                Assert.Equal(Color.red, sky.MainCam.backgroundColor);
                g.NoErrors();
            }
        }

        [Fact]
        public void SoundAmbientFadesInAndFollowsTheShipChannelsPlayByName()
        {
            using (var g = new GameHost())
            {
                // After a second the fixed ambient plays at full volume and the moving one is
                // silent.
                g.Run(1);
                Assert.True(sound.ins.ambient.isPlaying);
                Assert.Equal(1f, sound.ins.ambient.volume);
                Assert.False(sound.ins.ambient_move.isPlaying);

                // sailing: the moving ambient fades in over a second, and out after arrival
                g.Call("player/ship", "player_ship.Set_Place", "place_field_000");
                // Half a second into sailing, the moving ambient is halfway through its one-second
                // fade, hence the 0.4 to 0.6 range; a second later it is full.
                g.Run(0.5f);
                Assert.True(sound.ins.ambient_move.isPlaying);
                Assert.InRange(sound.ins.ambient_move.volume, 0.4f, 0.6f);
                g.Run(1);
                Assert.Equal(1f, sound.ins.ambient_move.volume);
                // The ship must stop within 15 s. Half a second after arrival the sound is still
                // fading out, and after another second it is at 0 and stopped.
                Assert.True(g.RunUntil(() => !player.ins.ship.moving, 15));
                g.Run(0.5f);
                Assert.True(sound.ins.ambient_move.isPlaying);
                g.Run(1);
                Assert.Equal(0f, sound.ins.ambient_move.volume);
                Assert.False(sound.ins.ambient_move.isPlaying);

                // a charge plays on its own channel in the sfx group; a settings button ticks by name
                g.Click("ui/button_start");
                // A tap after start brings the game to idle, and the following held touch starts a
                // fishing charge.
                g.Down("ui/touch"); g.Up("ui/touch");
                Assert.True(g.RunUntil(() => game.ins.state_now == game.state.idle, 5));
                g.Down("ui/touch");
                // The charge sound plays once, not looping, on its own channel routed to the sfx
                // mixer group, and stops when the touch is released.
                var channel = g.Get<AudioSource>("sound/channel_fishing");
                Assert.True(channel.isPlaying);
                Assert.Equal("sfx_fish_charge", channel.clip.name);
                Assert.Equal("sfx", channel.outputAudioMixerGroup.name);
                Assert.False(channel.loop);
                g.Up("ui/touch");
                Assert.False(channel.isPlaying);
                g.Click("ui/button_setting");
                g.Click(W + "button_tip_0");
                // A settings button plays its tick by clip name through the sfx source, recorded
                // in played.
                Assert.Equal("sfx_tic_pos", sound.ins.sfx.played.Last().name);
                g.NoErrors();
            }
        }
    
        [Fact]
        public void ASkillShowsItsEffectOnTheCharacterUnlessSkillEffectsAreOff()
        {
            using (var g = new GameHost())
            {
                // Charging a skill shows only that skill's particle on the character; turning
                // skill effects off hides it at once.
                g.Call("player/skill", "player_skill.Charge_skill", "skill_fish");
                Assert.True(g.Active("anim/character/skill_fish/particle"));
                Assert.False(g.Active("anim/character/skill_speed/particle"));
                g.Click("ui/button_setting");
                g.Click(W + "toggle_skilleffect");
                Assert.False(g.Active("anim/character/skill_fish/particle"));
                g.NoErrors();
            }
        }

        [Fact]
        public void TheAmbientAndSfxSlidersReachTheirSources()
        {
            using (var g = new GameHost())
            {
                g.Click("ui/button_setting");
                g.Get<Slider>(W + "slider_volume_ambient").value = 0.5f;
                g.Get<Slider>(W + "slider_volume_sfx").value = 0f;
                // Each source's mixer parameter name is "volume_" plus its group name, so both
                // ambient sources must read -10 from the ambient slider at 0.5 and the sfx source
                // -80 from its slider at 0.
                foreach (var source in new[] { sound.ins.ambient, sound.ins.ambient_move })
                    Assert.Equal(-10f, Mixer("volume_" + source.outputAudioMixerGroup.name));
                Assert.Equal(-80f, Mixer("volume_" + sound.ins.sfx.outputAudioMixerGroup.name));
                g.NoErrors();
            }
        }
    }
}
