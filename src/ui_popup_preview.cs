using UnityEngine;
using Candlelight.UI;

/// <summary>
/// Dresses the world in one skin without changing what is owned or saved. Whatever closes the
/// popup disables it, and that restores the worn skins.
/// </summary>
public class ui_popup_preview : MonoBehaviour {
  public HyperText text_name;

  public void Open(data_skin_element skin) {
    gameObject.SetActive(true);
    text_name.text = stringFormat.get_language(skin.name);

    player.ins.skin.preview = skin;
    cam.ins.Set_Mod(cam.mode.preview);
    Refresher.Skin.Invoke();
  }

  void OnDisable() {
    if (player.ins == null || player.ins.skin.preview == null) return;

    player.ins.skin.preview = null;
    // A touch may already have returned the camera to main.
    if (cam.ins.mode_now == cam.mode.preview) cam.ins.Set_Mod(cam.mode.main);
    Refresher.Skin.Invoke();
  }
}
