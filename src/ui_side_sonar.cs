/*
 * Sonar toggle button: it is visible when the player's status enables sonar. It is drawn at full
 * opacity with the active image while game.ins.sonar is on, and at half opacity otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_sonar : MonoBehaviour {
  public ui_button button;

  public Image img_active;

  public CanvasGroup canvasGroup;

  void Awake(){
    Refresher.UI.AddListener( Refresh );
  }

  void Refresh(){
    button.gameObject.SetActive( player.ins.status.sonar_enabled );

    if( game.ins.sonar.isActive ){
      canvasGroup.alpha = 1.0F;
      img_active.gameObject.SetActive( true );
    } else {
      canvasGroup.alpha = 0.5F;
      img_active.gameObject.SetActive( false );
    }
  }

  public void OnClick(){
    // Flipping the flag alone would leave the button stale; the broadcast redraws it.
    game.ins.sonar.isActive = !game.ins.sonar.isActive;
    Refresher.UI.Invoke();
  }
}
