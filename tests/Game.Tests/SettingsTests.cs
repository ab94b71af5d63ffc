// Issue 11: settings, chat and the other add-ons (EU consent, analytics, GC, the back key, camera modes, sound).
using System.Linq;
using CodeStage.AntiCheat.Storage;
using SendBird;
using SendBird.Model;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        const string W = "ui/window/win_setting/";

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
                g.Click(W + "button_lang_jp");
                Assert.Equal("arial", addon.ins.font_changer.defaultStyle.Font.name);
                g.Click(W + "button_lang_kr");
                Assert.Equal("nanumgothic", addon.ins.font_changer.defaultStyle.Font.name);
                Assert.StartsWith("로그인 계정 : ", g.Text(W + "text_gpgs_id_now"));
                g.Click(W + "button_quality_low");
                g.Click(W + "button_res_mid");
                g.Click(W + "button_fps_max");
                g.Click(W + "button_tip_2");
                g.Click(W + "button_popup_0");
                foreach (var t in new[] { "mute", "vibrate", "autosave", "damage", "itemeffect", "skilleffect", "sound_sonar" })
                    g.Click(W + "toggle_" + t);
                g.Get<Slider>(W + "slider_volume_bgm").value = 0.5f;
                g.Get<Slider>(W + "slider_volume_sfx").value = 0f;

                Assert.True(g.Active("anim/water/water_low"));
                Assert.False(g.Active("anim/water/water_high"));
                Assert.Equal(540, Screen.width);
                Assert.Equal(60, Application.targetFrameRate);
                Assert.Equal(0f, AudioListener.volume);
                Assert.Equal(-10f, Mixer("volume_bgm"));
                Assert.Equal(-80f, Mixer("volume_sfx"));
                Assert.False(g.Get<Button>(W + "button_fps_max").interactable);

                g.Restart();
                Assert.Equal("nanumgothic", addon.ins.font_changer.defaultStyle.Font.name);
                Assert.True(g.Active("anim/water/water_low"));
                Assert.Equal(540, Screen.width);
                Assert.Equal(60, Application.targetFrameRate);
                Assert.Equal(0f, AudioListener.volume);
                Assert.Equal(0f, Mixer("volume_ambient"));
                Assert.Equal(-10f, Mixer("volume_bgm"));
                Assert.Equal(-80f, Mixer("volume_sfx"));
                int vibrations = Handheld.vibrateCount;
                addon.ins.setting.Vibrate_Play();
                Assert.Equal(vibrations, Handheld.vibrateCount);

                // the window shows what was kept: the current choice's button is off, the toggles follow
                g.Click("ui/button_setting");
                Assert.StartsWith("로그인 계정 : ", g.Text(W + "text_gpgs_id_now"));
                foreach (var b in new[] { "lang_kr", "quality_low", "res_mid", "fps_max", "tip_2", "popup_0" })
                    Assert.False(g.Get<Button>(W + "button_" + b).interactable, b);
                Assert.True(g.Get<Button>(W + "button_lang_en").interactable);
                foreach (var t in new[] { "vibrate", "autosave", "damage", "itemeffect", "skilleffect", "sound_sonar" })
                    Assert.False(g.Get<Toggle>(W + "toggle_" + t).isOn, t);
                Assert.True(g.Get<Toggle>(W + "toggle_mute").isOn);
                Assert.Equal(0.5f, g.Get<Slider>(W + "slider_volume_bgm").value);

                // vibrate back on: the change is felt at once
                g.Click(W + "toggle_vibrate");
                Assert.Equal(vibrations + 1, Handheld.vibrateCount);
                g.NoErrors();
            }
        }
        const string CHAT = "ui/window/sendbird_global/";

        static GameHost AtRank(int rank)
        {
            return new GameHost(h => ObscuredPrefs.SetString("player_data", "{\"version\":1.301,\"character\":{\"base\":{\"rank\":" + rank + "}}}"));
        }

        // a message from another player arriving in the joined channel
        static void Receive(string id, string nickname, string text)
        {
            addon.ins.sendbird.OnMessageRecieved(null, new MessageModelEventArgs(new Message(addon_sendbird.KOREAN, new Sender(id, nickname), text)));
        }

        static string[] Lines(GameHost g)
        {
            return g.Find(CHAT + "cell_parent").GetComponentsInChildren<ui_win_sendbird_cell>().Select(c => c.text_message.text).ToArray();
        }

        [Fact]
        public void ChatOpensAtRankFiveItsRoomsAtTwelveAndALanguageChangeLeavesIt()
        {
            using (var g = AtRank(4))
            {
                g.Click("ui/sendbird");
                Assert.False(g.Active(CHAT));
                Assert.Equal("Chat opens at a higher rank.", g.Text("ui/alert/myText"));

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
                g.Find(CHAT + "input_message").GetComponent<InputField>().text = "hello <all>";
                g.Call("ui/window/sendbird_global", "ui_win_sendbird.Submit_Message");
                Receive("u2", "Bob", "#QNA<Bob<hi there");
                Receive("u3", "Eve", "other room<Eve<not here");
                g.Run(0.1f);
                string me = addon.ins.sendbird.randomId.ToString("000000");
                Assert.Equal(new[] { "<blue>#QNA</blue> connected", "<blue>" + me + ":</blue> hello  all>", "<blue>Bob:</blue> hi there" }, Lines(g));
                Assert.Equal("<blue>Bob:</blue> hi there", g.Text("ui/sendbird/text_message"));
                Assert.Equal("", g.Text(CHAT + "input_message"));
                g.Call("ui/window/sendbird_global", "ui_win_sendbird.Submit_Logout");

                for (int i = 5; i < 12; i++) g.Call("player/character", "player_character.Add_Rank");
                g.Run(0.1f);
                Assert.True(g.Get<ui_button>(CHAT + "button_default").interactable);
                g.Click(CHAT + "button_default");
                Assert.Equal("default", g.Text(CHAT + "text_room"));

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
                Assert.False(cells[0].button_ban.activeSelf);     // the "connected" line
                Assert.True(cells[1].button_ban.activeSelf);
                cells[1].Click_Ban();
                Assert.Equal("Block Bob?", g.Get<Candlelight.UI.HyperText>("ui/warning/text_info").text);
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.Equal("Blocked.", g.Text("ui/alert/myText"));
                Receive("u2", "Bob", "default<Bob<more spam");
                g.Run(0.1f);
                Assert.Equal(2, Lines(g).Length);

                g.Restart();
                g.Click("ui/sendbird");
                var blocked = g.Find(CHAT + "block/cell_parent").GetComponentsInChildren<ui_win_sendbird_block_cell>();
                Assert.Equal("<blue>Bob</blue>", Assert.Single(blocked).text_message.text);
                blocked[0].Click_UnBan();
                g.Call("ui/warning", "ui_warning.Click_Yes");
                Assert.Equal("Unblocked.", g.Text("ui/alert/myText"));
                Assert.Empty(g.Find(CHAT + "block/cell_parent").GetComponentsInChildren<ui_win_sendbird_block_cell>());
                g.Click(CHAT + "button_default");
                Receive("u2", "Bob", "default<Bob<back");
                g.Run(0.1f);
                Assert.Equal("<blue>Bob:</blue> back", Lines(g).Last());
                g.NoErrors();
            }
        }
    }
}
