/*
 * List of blocked chat users, with one cell per entry of the addon's ban list. It is rebuilt on
 * enable and on each UI refresh event while enabled. Cells are added when the list grows and
 * hidden when it shrinks, so cell i always shows ban entry i.
 */
using System.Collections.Generic;
using UnityEngine;

public class ui_win_sendbird_block : MonoBehaviour {
    public GameObject cell_prefab;
    public Transform cell_parent;

    List<ui_win_sendbird_block_cell> cells = new List<ui_win_sendbird_block_cell>();

    private void OnEnable() {
        Refresher.UI.AddListener(Refresh);
        Refresh();
    }

    private void OnDisable() {
        Refresher.UI.RemoveListener(Refresh);
    }

    void Refresh() {
        int cell_count = cells.Count;
        int count = addon.ins.sendbird.list_ban.Count;

        // 객체 부족
        if (count > cell_count) {
            for (int i = 0; i < count - cell_count; i++) {
                GameObject tmp_cell = Instantiate(cell_prefab);
                tmp_cell.transform.SetParent(cell_parent, false);
                cells.Add(tmp_cell.GetComponent<ui_win_sendbird_block_cell>());
            }
            cell_count = cells.Count;
        }

        for (int i = 0; i < cell_count; i++) {
            if (i < count) {
                cells[i].gameObject.SetActive(true);
                // Each cell keeps the id for unblocking and the nickname for display.
                cells[i].Refresh(addon.ins.sendbird.list_ban[i].id, addon.ins.sendbird.list_ban[i].nickname);
            }
            else {
                cells[i].gameObject.SetActive(false);
            }
        }
    }
}
