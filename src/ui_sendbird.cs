/*
 * Mirrors the latest chat message into a single text field. Update polls the chat addon's ver
 * counter and rewrites the text only when the counter has grown. UI refreshes replace the text
 * with a connect prompt whenever the addon is disconnected.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_sendbird : MonoBehaviour {
  public Text text_message;

  /// <summary>
  /// Starting at -1 lets the first poll run as soon as the addon's counter is 0 or more.
  /// </summary>
  int ver = -1;

  void Awake(){
    Refresher.UI.AddListener( Refresh_UI );
  }
  
  // Update is called once per frame 
  void Update(){
    if( addon.ins.sendbird.ver > ver ){
      if( addon.ins.sendbird.isConnected == true &&
          addon.ins.sendbird.list_message.Count > 0 ){
        text_message.text = addon.ins.sendbird.list_message[
          addon.ins.sendbird.list_message.Count-1].text;
      }
      
      // The counter is stored even when nothing was shown, so a change seen while disconnected or
      // with an empty list is not drawn until ver grows again.
      ver = addon.ins.sendbird.ver;
    }
  }

  void Refresh_UI(){
    if( addon.ins.sendbird.isConnected == false ){
      text_message.text = stringFormat.get_language( "sendbird_needConnect" );
    }
  }

  public void Open_Window(){
    // Players below base rank 5 only get an alert; otherwise the global chat window is activated.
    if( player.ins.character.base_rank < 5 ){
      ui.ins.alert.alert( "alert_addon_sendbird_needRank",
                          true ); return;
    }

    if( addon.ins.social.isConnected == false ){
      ui.ins.window.sendbird_global.gameObject.SetActive( true ); return;
    }
    
    ui.ins.window.sendbird_global.gameObject.SetActive( true );
  }
}
