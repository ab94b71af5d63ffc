using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

/// <summary>
/// One skin's details: where it comes from, its ranks and stat. Owned skins can be worn; in buy
/// state an unowned skin shows its price and a buy button. Any skin can be previewed.
/// </summary>
public class ui_popup_skin : MonoBehaviour {
  public enum State {
    none,
    buy,
  }

  public Image img_icon;
  public Image[] icon_rank;
  public HyperText text_name, text_from, text_stat, text_price;
  public GameObject button_select, button_buy;

  data_skin_element skin;
  State state;

  void OnEnable() {
    Refresher.UI.AddListener(Refresh_UI);
  }

  void OnDisable() {
    Refresher.UI.RemoveListener(Refresh_UI);
  }

  public void Open(data_skin_element skin, State state) {
    gameObject.SetActive(true);
    this.skin = skin;
    this.state = state;

    // Also runs on every UI refresh while open, so a purchase turns the buy button into select.
    Refresh_UI();
  }

  void Refresh_UI() {
    if (skin == null) return;

    bool isOwned = player.ins.skin.dic[skin.type].Contains(skin);
    int rank_now = player.ins.skin.Get_Rank(skin);

    img_icon.sprite = skin.icon;
    text_name.text = stringFormat.get_language(skin.name);
    text_from.text = skin.from;
    text_stat.text = player.ins.skin.stats_toString(skin);

    for (int i = 0, iMax = icon_rank.Length; i < iMax; i++) {
      // As in the skin list: ranks up to rank_max show, lit up to the current rank when owned.
      icon_rank[i].gameObject.SetActive(i <= skin.rank_max);
      Color color = Color.white;
      color.a = (isOwned && i <= rank_now) ? 1f : 0.25f;
      icon_rank[i].color = color;
    }

    button_buy.SetActive(state == State.buy && !isOwned);
    text_price.text = state == State.buy ? skin.price.toStringFormat(true) : string.Empty;
    button_select.SetActive(isOwned && player.ins.skin.selected[skin.type] != skin);
  }

  public void Click_Buy() {
    player.ins.skin.Buy(skin, button_buy.transform.position, false, false);
  }

  public void Click_Select() {
    player.ins.skin.Set_Skin(skin);
    ui.ins.popup.Next();
  }

  /// <summary>
  /// The preview opens above this popup, which shows again once the preview closes.
  /// </summary>
  public void Click_Preview() {
    ui.ins.popup.Add_Previes(skin);
  }
}
