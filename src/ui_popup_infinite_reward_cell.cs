/*
 * Reward cell in the infinite popup's list. Instantiate shows the reward's level and icon. It also
 * marks the cell done if lv_origin already covers that level, so those rewards play no effect.
 * Update then watches the popup's animated lv_now and plays the sound and effects once when the
 * level is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_popup_infinite_reward_cell : SimplePool_element<data_fish_infinite_element.LvRewardPair> {
  public Text text_lv;
  public Image img_skin;
  public Image img_done;
  public CanvasGroup canvasGroup;
  public AudioClip sfx_done;
  bool _isDone;
  /// <summary>
  /// Setting done dims the cell to 30% opacity and shows the check image; clearing restores full
  /// opacity.
  /// </summary>
  public bool isDone {
    get { return _isDone; }
    set {
      if (!value) {
        canvasGroup.alpha = 1;
        img_done.gameObject.SetActive(false);
      }
      else {
        canvasGroup.alpha = 0.3f;
        img_done.gameObject.SetActive(true);
      }
      _isDone = value;
    }
  }
  public override void Instantiate() {
    text_lv.text = Data.target_level.ToString();
    if(Data.reward != null)
      img_skin.sprite = Data.reward.icon;
    int lv_now = ui.ins.popup.infinite.lv_origin;
    isDone = Data.target_level <= lv_now;
  }
  private void Update() {
    if (isDone)
      return;

    // Once isDone is set, the early return above keeps this from firing again for the same cell.
    if (Data.target_level <= ui.ins.popup.infinite.lv_now) {
      isDone = true;
      sound.ins.Play_Sfx(sfx_done);
      ui.ins.effect.Play(this.img_skin.sprite, this.img_skin.transform.position, ui.ins.effect.pos_skin.position, false);
      // One currency effect is played per entry in reward_currency, starting from the icon's
      // position.
      for (int i = 0; i < Data.reward_currency.Count; i++) {
        ui.ins.effect.Play(Data.reward_currency[i].currency, Data.reward_currency[i].num, this.img_skin.transform.position, false);
      }
    }
  }
}
