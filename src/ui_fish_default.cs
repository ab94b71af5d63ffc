/*
 * Shows the stats of the fish currently being fought in normal mode. Refresh sets the parts that
 * stay fixed for one fish: its name with level, its type sprite and a charge icon shown for any
 * type other than normal. It also empties both bars. Update then runs each frame, only in the
 * fight state. It eases the bars toward the live values from game.ins, moves the time marker and
 * prints the remaining life, time, taps per second and damage per second.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class ui_fish_default : MonoBehaviour {
  public HyperText text_fish_name, text_fish_life, text_time, text_tps, text_dps;
  public Image icon_charge, img_fish_type, bar_fish_life, bar_tps;
  public Sprite sprite_normal, sprite_rare, sprite_boss;
  public RectTransform icon_time;
  /// <summary>
  /// Full pixel width of the life bar, read once in Awake and reused to place the time marker along
  /// the same span.
  /// </summary>
  float life_width;
  private void Awake() {
    life_width = bar_fish_life.rectTransform.rect.width;
  }
  public void Refresh() {
    text_fish_name.text = string.Format("{0} <leafgreen><size=10>Lv.{1}</size></leafgreen>", stringFormat.get_language(game.ins.fish.fish.name), game.ins.fish.lv);
    icon_charge.gameObject.SetActive(game.ins.fish.fish.type != data_fish.Type.nor);
    // rank_add picks the boss map icon; otherwise the charge icon is used, though it is only
    // visible for non-normal types.
    if(game.ins.fish.rank_add) {
      icon_charge.sprite = data.ins.sprite.dic["map_boss"];
    }
    else {
      icon_charge.sprite = data.ins.sprite.dic["map_charge_fish"];
    }
    // Starting both bars at zero makes the Update lerp animate them up from empty for each new
    // fish.
    bar_fish_life.fillAmount = 0;
    bar_tps.fillAmount = 0;
    switch (game.ins.fish.fish.type) {
      case data_fish.Type.nor:
        img_fish_type.sprite = sprite_normal;
        break;
      case data_fish.Type.rare:
        img_fish_type.sprite = sprite_rare;
        break;
      case data_fish.Type.boss:
        img_fish_type.sprite = sprite_boss;
        break;
    }
  }
  private void Update() {
    if (game.ins.state_now == game.state.fight) {
      text_fish_life.text = stringFormat.bigNum_toString(game.ins.life_left);
      // The division is done in double, so the ratio stays fractional. A factor of deltaTime*20
      // closes about a third of the gap per frame at 60 fps.
      bar_fish_life.fillAmount = Mathf.Lerp(bar_fish_life.fillAmount, (float)(game.ins.life_left / (double)game.ins.fish.life),
                                            Time.deltaTime * 20);
      bar_fish_life.color =
          ui.ins.center.charge.Get_Color(ui.ins.center.charge.Get_Rate(game.ins.fish.lv));

      text_time.text = Mathf.FloorToInt(game.ins.time_left).ToString();
      // The marker slides left as time runs out: 15 of 30 seconds left on a 200-pixel bar puts it
      // at x = 100.
      icon_time.anchoredPosition = new Vector2((float)game.ins.time_left / game.ins.fish.time * life_width, 0);
      bar_tps.fillAmount =
          Mathf.Lerp(bar_tps.fillAmount, game.ins.tps_rate, Time.deltaTime * 10);
      text_tps.text = string.Format("{0} / s", game.ins.tps);
      // Damage per second is the life removed so far divided by the seconds elapsed, e.g. 600 life
      // lost after 20 seconds shows 30.
      text_dps.text = stringFormat.bigNum_toString(
                       (game.ins.fish.life - game.ins.life_left) /
                       (game.ins.fish.time - game.ins.time_left));
    }
  }
}
