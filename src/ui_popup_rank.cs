using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Announces a reached rank with the icons of everything it unlocks.
/// </summary>
public class ui_popup_rank : MonoBehaviour {
  public Text text_rank;
  public GameObject icons_prefab;
  public Transform icons_parent;

  SimplePool<Sprite> pool_icons;

  public void Open(int rank) {
    gameObject.SetActive(true);
    text_rank.text = rank.ToString();

    // The pool is created on first use because the prefab and parent come from the inspector.
    if (pool_icons == null) {
      pool_icons = new SimplePool<Sprite>(icons_prefab, icons_parent, false);
    }

    // Cleared first so each unlock gets its icon, even when two share a sprite.
    pool_icons.Destroy_All();
    if (data.ins.rank_unlock_info.rank_contents_pair.ContainsKey(rank)) {
      List<RankUnlockObject> list = data.ins.rank_unlock_info.rank_contents_pair[rank];
      for (int i = 0, count = list.Count; i < count; i++) {
        pool_icons.Add_Use(list[i].icon);
      }
    }
  }
}
