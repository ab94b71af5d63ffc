/*
 * Shows the infinite-mode fight stats each frame while the game is in the fight state. The level
 * comes from fish_infinite.lv_now, so the name is rebuilt every frame rather than in Refresh. The
 * life bar measures progress between two life thresholds and is coloured by that fill. Refresh
 * only empties the bars so they animate from zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class ui_fish_infinite : MonoBehaviour {
  public HyperText text_fish_name, text_fish_life, text_time, text_tps, text_dps;
  public Image bar_fish_life, bar_tps;
  public RectTransform icon_time;
  float life_width;
  /// <summary>
  /// Life bar colours at zero and full fill, blended by the current fill amount.
  /// </summary>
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
      text_fish_name.text = string.Format("{0} <leafgreen><size=10>Lv.{1}</size></leafgreen>", stringFormat.get_language(game.ins.fish.fish.name), game.ins.fish_infinite.lv_now);
      text_fish_life.text = stringFormat.bigNum_toString(game.ins.life_left);
      // The fill is the position of life_left between life_target_rate_before and
      // life_target_rate: with 100 and 200 and life_left at 150, the target fill is 0.5.
      bar_fish_life.fillAmount = Mathf.Lerp(bar_fish_life.fillAmount,
                                            (float)((game.ins.life_left - game.ins.fish_infinite.life_target_rate_before) /
                                                    (game.ins.fish_infinite.life_target_rate - game.ins.fish_infinite.life_target_rate_before)),
                                            Time.deltaTime * 15);
      bar_fish_life.color = Color.Lerp(color_min, color_max, bar_fish_life.fillAmount);

      text_time.text = Mathf.FloorToInt(game.ins.time_left).ToString();
      icon_time.anchoredPosition = new Vector2((float)game.ins.time_left / (float)game.ins.fish.time * life_width, 0);
      bar_tps.fillAmount =
          Mathf.Lerp(bar_tps.fillAmount, game.ins.tps_rate, Time.deltaTime * 10);
      text_tps.text = string.Format("{0} / s", game.ins.tps);
      // Here life_left itself is the amount divided by elapsed seconds, unlike the default panel,
      // which subtracts it from fish.life.
      text_dps.text = stringFormat.bigNum_toString(
                       (game.ins.life_left) /
                       (game.ins.fish.time - game.ins.time_left));
    }
  }
}
