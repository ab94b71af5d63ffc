/*
 * Fills the fish detail popup. The new and up badges are set from the state before the null check,
 * so a null fish still opens the popup with its badges and leaves the other fields as they were.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_popup_fish : MonoBehaviour {
  public Candlelight.UI.HyperText text_name, text_lv, text_info;
  public Image img_sprite, img_type;
  public GameObject img_new;
  public GameObject img_up;
  public void Open(data_fish_element fish, ui_popup.State state, int lv) {
    gameObject.SetActive(true);
    img_new.SetActive(state == ui_popup.State.isNew);
    img_up.SetActive(state == ui_popup.State.isUp);
    if (fish == null) return;

    text_name.text = stringFormat.get_language(fish.name);
    text_lv.text = string.Format("<quad class=\"lv\"> {0}", lv);
    text_info.text = stringFormat.get_language("info_" + fish.name);
    img_sprite.sprite = fish.icon_big;
    // The type label sprite key is "text_" plus the enum name, e.g. "text_rare".
    img_type.sprite = data.ins.sprite.dic["text_" + fish.type.ToString()];
  }
}
