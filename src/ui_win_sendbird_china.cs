/*
 * Chat window that uses the same version-checked redraw, message cells and scroll lock as the
 * other chat window, but has no room field and no rank gating. Logins take a given room name or
 * join the event channel. The disconnected panel shows a localized nickname label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ui_win_sendbird_china : ui_win_base {
    public GameObject cell_prefab;
    public Transform cell_parent;

    public GameObject panel_connected;
    public GameObject panel_disconnected;
    public GameObject panel_disc_input;
    public GameObject panel_disc_loading;

    public InputField input_message;
    public Text text_nickname;
    public Text text_room;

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
            // This is reached only when the addon's version has moved past the last one drawn, so
            // an idle chat costs one comparison per frame.
            panel_connected.SetActive(addon.ins.sendbird.isConnected);
            panel_disconnected.SetActive(addon.ins.sendbird.isConnected == false);

            if (addon.ins.sendbird.isConnected) {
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
            // This is refreshed every frame while disconnected, so a nickname change shows without
            // a version bump.
            text_nickname.text = "nickname".get_language() + " : " + addon.ins.social.nickname;
            panel_disc_input.SetActive(addon.ins.sendbird.isConnecting == false);
            panel_disc_loading.SetActive(addon.ins.sendbird.isConnecting);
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

        // Cell i shows message i. Cells beyond the message count are hidden and kept for reuse.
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

    /// <summary>
    /// Joins the KOREAN channel with the given room, without checking it for emptiness.
    /// </summary>
    public void Submit_Login(string room) {
        addon.ins.sendbird.Connect(room, addon_sendbird.KOREAN);
    }

    public void Submit_Login_Event() {
        addon.ins.sendbird.Connect(string.Empty, addon_sendbird.KOREAN_EVENT);
    }

    public void Submit_Logout() {
        addon.ins.sendbird.Disconnect();
    }

    public void Submit_Message() {
        if (string.IsNullOrEmpty(input_message.text)) {
            return;
        }
        else {
            addon.ins.sendbird.Send(input_message.text);
            input_message.text = string.Empty;
        }
    }

    public void Submit_Email() {
        Application.OpenURL("mailto:support@studio.example");
    }
}
