/*
 * Shows the button only while the ship is at the configured place_special_003 and no fight is
 * running, rechecked on each UI refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_special_003 : MonoBehaviour {
  public ui_button button;
  
  public data_place_element place_special_003;

  void Awake(){
    Refresher.UI.AddListener( Refresh_UI );
  }

  void Refresh_UI(){
    button.gameObject.SetActive( player.ins.ship.isPlace( place_special_003 ) &&
                                 game.ins.isFighting == false );
  }
}
