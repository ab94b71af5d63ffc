/*
 * Offers the legend-mode amber reward through an ad. Open stores the amount and the effect
 * position, fills the texts and runs Update once at once. Update then keeps the countdown text
 * current each frame. When the bonus time reaches zero, it advances the popup queue.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_popup_legend : MonoBehaviour {
  public Text text_popup_legend_amber;
  public Text text_popup_legend_time;
  public Text text_popup_legend_button;
  public const int POTION_NUM = 2;
  double num_amber;
  Vector3 effect_pos;

  public void Open(double num_amber, Vector3 effect_pos) {
    gameObject.SetActive(true);
    this.num_amber = num_amber;
    this.effect_pos = effect_pos;

    text_popup_legend_button.text = stringFormat.get_language("popup_legend_button_ads");
    text_popup_legend_amber.text = stringFormat.get_language("popup_legend_amber", stringFormat.bigNum_toString(num_amber));

    Update();
  }
  void Update() {
    if ((float)game.ins.fish.time_legend_bonus > 0f)
      text_popup_legend_time.text = stringFormat.get_language("popup_legend_time", game.ins.fish.time_legend_bonus.ToString("f0"));
    else
      ui.ins.popup.Next();
  }
  public void Click() {
    // The reward is paid only if the bonus time is still above zero when the ad callback runs.
    // Zeroing the bonus afterward makes Update advance the queue.
    System.Action func = () => {
      if ((float)game.ins.fish.time_legend_bonus > 0f) {
        player.ins.currency.amber.Add(num_amber, effect_pos, true);
        game.ins.fish.time_legend_bonus = 0f;
      }
    };

    addon.ins.ads.Show(func, true, true);
  }
}
