/*
 * Share window that offers a one-time diamond reward for sharing to Twitter or Facebook. Each
 * share button opens a language-dependent link. Unless the reward was already given, it also
 * schedules give_reward one second later, which marks the player as shared, adds 200 diamonds and
 * raises the UI refresh event. Refresh then closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_share : ui_win_base {
    private const string twitter_jp = "https://share.example/jp";

    private const string facebook_hanja = "https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fvideos.example%2Fclip-asia%2F&quote=";
    private const string facebook_eng = "https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fvideos.example%2Fclip-global%2F&quote=";

    public Text text_reward;
    public ui_button button_twitter;
    public ui_button button_facebook;

    private void OnEnable() {
        Refresher.UI.AddListener(Refresh);

        // Only before_share is changed, to share_cancelled; shared and other states are kept.
        if (player.ins.sharestate == player.share_state.before_share) {
            player.ins.sharestate = player.share_state.share_cancelled;
        }

        Refresh();
    }

    private void OnDisable() {
        Refresher.UI.RemoveListener(Refresh);
    }

    private void Refresh() {
        // Until the player has shared, the reward line shows 200 diamonds. Once shared, any
        // refresh closes the window.
        if (player.ins.sharestate != player.share_state.shared) {
            text_reward.text = "reward".get_language() + " : " + data.ins.currecny.diamond.toStringFormat(200d, true);
        }
        else {
            ui.ins.window.Close();
        }
    }

    public void Onclick_Twitter() {
        string tmp_url = string.Empty;

        switch (addon_setting.language) {
            case stringFormat.lang_type.jp:
                tmp_url = twitter_jp;
                break;
        }

        // As with Facebook, give_reward sets shared and closes the window one second later.
        if (player.ins.sharestate != player.share_state.shared) {
            Invoke("give_reward", 1f);
        }


        addon.ins.url.Open(tmp_url);
    }

    public void Onclick_Facebook() {
        string tmp_url = string.Empty;

        // jp, ch and tw use facebook_hanja; every other language uses facebook_eng.
        switch (addon_setting.language) {
            // 한자권
            case stringFormat.lang_type.jp:
            case stringFormat.lang_type.ch:
            case stringFormat.lang_type.tw:
                tmp_url = facebook_hanja;
                break;

            // 영어권
            default:
                tmp_url = facebook_eng;
                break;
        }

        if (player.ins.sharestate != player.share_state.shared) {
            Invoke("give_reward", 1f);
        }

        addon.ins.url.Open(tmp_url);
    }

    void give_reward() {
        // This is rechecked because both buttons can schedule it. A second call finds shared
        // already set and adds nothing.
        if (player.ins.sharestate != player.share_state.shared) {
            player.ins.sharestate = player.share_state.shared;
            player.ins.currency.Add(new CurNumPair(data.ins.currecny.diamond, 200d), Vector3.zero, true);
            Refresher.UI.Invoke();
        }
    }
}
