/*
 * Shows the legend-mode fight stats each frame, but only in the fight state, following the same
 * layout as the infinite panel. The level and the life thresholds come from fish_legend. The panel
 * also prints the amber count held in fish_legend. Refresh only zeroes both bars so they grow from
 * empty when a fight starts.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class ui_fish_legend : MonoBehaviour {
  public HyperText text_fish_name, text_fish_life, text_time, text_tps, text_dps, text_amber;
  public Image bar_fish_life, bar_tps;
  public RectTransform icon_time;
  float life_width;
  public Color color_min, color_max;
  private void Awake() {
    life_width = bar_fish_life.rectTransform.rect.width;
  }
  public void Refresh() {
    bar_fish_life.fillAmount = 0;
    bar_tps.fillAmount = 0;
  }
  private void Update() {
    if (game.ins.state_now == game.state.fight) {
      text_fish_name.text = string.Format("{0} <leafgreen><size=10>Lv.{1}</size></leafgreen>", stringFormat.get_language(game.ins.fish.fish.name), game.ins.fish_legend.lv_now);
      text_fish_life.text = stringFormat.bigNum_toString(game.ins.life_left);
      // The target fill is how far life_left has moved from life_target_rate_before toward
      // life_target_rate, e.g. 250 between 200 and 300 gives 0.5. It is eased at deltaTime*15 per
      // frame.
      bar_fish_life.fillAmount = Mathf.Lerp(bar_fish_life.fillAmount,
                                            (float)((game.ins.life_left - game.ins.fish_legend.life_target_rate_before) /
                                                    (game.ins.fish_legend.life_target_rate - game.ins.fish_legend.life_target_rate_before)),
                                            Time.deltaTime * 15);
      // The colour follows the displayed, eased fill, not the raw target, so the colour and the
      // bar length change together.
      bar_fish_life.color = Color.Lerp(color_min, color_max, bar_fish_life.fillAmount);

      text_time.text = Mathf.FloorToInt(game.ins.time_left).ToString();
      icon_time.anchoredPosition = new Vector2((float)game.ins.time_left / (float)game.ins.fish.time * life_width, 0);
      bar_tps.fillAmount =
          Mathf.Lerp(bar_tps.fillAmount, game.ins.tps_rate, Time.deltaTime * 10);
      text_tps.text = string.Format("{0} / s", game.ins.tps);
      text_dps.text = stringFormat.bigNum_toString(
                       (game.ins.life_left) /
                       (game.ins.fish.time - game.ins.time_left));
      // Amber count is refreshed every frame alongside the other stats.
      text_amber.text = stringFormat.bigNum_toString(game.ins.fish_legend.amber_num);
    }
  }
}
