/*
 * Row for one blocked user: it shows the nickname in blue and, after a warning, removes the block
 * by id.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_sendbird_block_cell : MonoBehaviour {
    public Text text_message;
    public GameObject button_ban;

    string id;
    string nickname;
    string text;

    // 차단 유저
    public void Refresh(string id, string nickname) {
        this.id = id;
        this.nickname = nickname;

        text_message.text = "<blue>" + nickname + "</blue>";
    }

    public void Click_UnBan() {
        // The nickname fills the warning, and the delegate removes the block by id.
        ui.ins.warning.Add("warning_sendbird_ban_cancel", "continue", "cancel", delegate {
            addon.ins.sendbird.Remove_Ban(id);
        }, nickname);
    }
}
