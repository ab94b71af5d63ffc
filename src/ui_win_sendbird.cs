/*
 * Chat window that mirrors the shared chat addon's state. Update compares the addon's version
 * counter with the last one drawn, and only on a change swaps the connected and disconnected
 * panels, sets the room title and rebuilds the message cells. The disconnected panel's inputs are
 * refreshed every frame. The Submit methods pass logins, logout and messages to the addon, whose
 * resulting state reaches the window through that counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_win_sendbird : ui_win_base {
    public GameObject cell_prefab;
    public Transform cell_parent;

    public GameObject panel_connected;
    public GameObject panel_disconnected;
    public GameObject panel_disc_input;
    public GameObject panel_disc_loading;

    public InputField input_room;
    public InputField input_message;
    public Text text_nickname;
    public Text text_room;

    public ui_button button_qna;
    public ui_button button_default;
    public ui_button button_anime;

    List<ui_win_sendbird_cell> cells = new List<ui_win_sendbird_cell>();
    public Toggle scrollbar_lock;
    public Scrollbar scrollbar;

    // 버전 정보
    int ver = -1;

    private void OnEnable() {
        // Update is called directly so the window draws at once. Because ver starts at -1, any
        // addon version of 0 or more counts as new.
        Update();
    }

    private void Update() {
        // 버전 체크
        if (addon.ins.sendbird.ver > ver) {
            panel_connected.SetActive(addon.ins.sendbird.isConnected);
            panel_disconnected.SetActive(addon.ins.sendbird.isConnected == false);

            if (addon.ins.sendbird.isConnected) {
                // On the KOREAN channel the typed room name is shown; on other channels, the
                // channel's own name is shown.
                if (addon.ins.sendbird.channel.url == addon_sendbird.KOREAN) {
                    text_room.text = addon.ins.sendbird.room;
                }
                else {
                    text_room.text = addon.ins.sendbird.channel.name;
                }
                OnTextChanged();
            }

            // 체크 완료
            ver = addon.ins.sendbird.ver;
        }

        if (addon.ins.sendbird.isConnected == false) {
            text_nickname.text = addon.ins.social.nickname;
            panel_disc_input.SetActive(addon.ins.sendbird.isConnecting == false);
            panel_disc_loading.SetActive(addon.ins.sendbird.isConnecting);
            
            if (addon.ins.sendbird.isConnecting == false) {
                button_qna.interactable = true;
                // While disconnected and not connecting, qna is enabled. The room field and the
                // other two buttons need base rank 12 or higher.
                button_default.interactable = (int)player.ins.character.base_rank >= 12;
                button_anime.interactable = (int)player.ins.character.base_rank >= 12;
                input_room.interactable = (int)player.ins.character.base_rank >= 12;
            }
        }
    }

    void OnTextChanged() {
        int cell_count = cells.Count;
        int count = addon.ins.sendbird.list_message.Count;

        // 객체 부족
        if (count > cell_count) {
            for (int i = 0; i < count - cell_count; i++) {
                GameObject tmp_cell = Instantiate(cell_prefab);
                tmp_cell.transform.SetParent(cell_parent, false);
                cells.Add(tmp_cell.GetComponent<ui_win_sendbird_cell>());
            }
            cell_count = cells.Count;
        }

        for (int i = 0; i < cell_count; i++) {
            if (i < count) {
                cells[i].gameObject.SetActive(true);
                cells[i].Refresh(addon.ins.sendbird.list_message[i].text, addon.ins.sendbird.list_message[i].id, addon.ins.sendbird.list_message[i].nickname);
            }
            else {
                cells[i].gameObject.SetActive(false);
            }
        }

        StartCoroutine(IE_GotoLast());
    }

    IEnumerator IE_GotoLast() {
        // This runs only with the lock toggle on. It waits two frames so the layout can take in
        // the cells just changed, then sets the scrollbar value to 0.
        if (scrollbar_lock.isOn) {
            yield return null;
            yield return null;
            scrollbar.value = 0;
        }
    }

    public void Submit_Login() {
        // An empty room name is ignored. Rooms typed here are always joined on the KOREAN channel.
        if (string.IsNullOrEmpty(input_room.text)) {
            return;
        }

        addon.ins.sendbird.Connect(input_room.text, addon_sendbird.KOREAN);
    }

    /// <summary>
    /// Joins the given room without checking it for emptiness.
    /// </summary>
    public void Submit_Login(string room) {
        addon.ins.sendbird.Connect(room, addon_sendbird.KOREAN);
    }

    public void Submit_Login_Event() {
        // The event channel is joined with an empty room name.
        addon.ins.sendbird.Connect(string.Empty, addon_sendbird.KOREAN_EVENT);
    }

    public void Submit_Logout() {
        addon.ins.sendbird.Disconnect();
    }

    public void Submit_Message() {
        // Empty text is not sent. After a send, the field is cleared for the next message.
        if (string.IsNullOrEmpty(input_message.text)) {
            return;
        }
        else {
            addon.ins.sendbird.Send(input_message.text);
            input_message.text = string.Empty;
        }
    }

    public void Submit_Email() {
        // Opens the mail client addressed to support.
        Application.OpenURL("mailto:support@studio.example");
    }
}
