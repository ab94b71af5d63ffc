/*
 * Row for one chat message: it shows the text and offers a block button only for messages with a
 * sender id other than the user's own.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_win_sendbird_cell : MonoBehaviour {
    public Text text_message;
    public GameObject button_ban;

    string id;
    string nickname;
    string text;

    public void Refresh(string text, string id, string nickname) {
        this.text = text;
        this.id = id;
        this.nickname = nickname;

        text_message.text = text;

        // 켜고 끄기
        button_ban.SetActive(string.IsNullOrEmpty(id) == false && id != addon.ins.sendbird.id);
    }

    /// <summary>
    /// These checks repeat the button's visibility rule, so a call from elsewhere still skips such
    /// messages.
    /// </summary>
    public void Click_Ban() {
        // 차단할 수 없는 메시지
        if (string.IsNullOrEmpty(id)) {
            return;
        }

        // 자기 자신일 경우
        if (id == addon.ins.sendbird.id) {
            return;
        }

        // Both id and nickname are stored, so the block list can show the name.
        ui.ins.warning.Add("warning_sendbird_ban", "continue", "cancel", delegate {
            addon.ins.sendbird.Add_Ban(id, nickname);
        }, nickname);
    }
}
