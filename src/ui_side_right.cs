/*
 * Collapsible right-side panel. OnOff flips On and broadcasts a UI refresh. Refresh_UI swaps the
 * open and closed icons and hides the event panel when closed or at base rank 0. When closed, it
 * shows a badge if any reward, mail, legend, ad, new dimension, quest or record is waiting.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_right : MonoBehaviour {
  public GameObject panel_event;
  public GameObject button_mgn;
  
  public GameObject icon_isOn;
  public GameObject icon_isOff;
  public GameObject icon_isOff_new;
  
  // slider On/Off.
  public bool On { get; private set; }
  
  void Start(){
    Refresher.UI.AddListener( Refresh_UI );
    
    On = true;
  }

  void Refresh_UI(){
    if( player.isLoaded ){
      panel_event.SetActive( On && player.ins.character.base_rank > 0 );
      button_mgn.SetActive( player.ins.character.base_rank > 0 );
    }

    icon_isOn.SetActive( On );
    icon_isOff.SetActive( !On );

    if( !On ){
      // For the closed badge, a non-base dimension counts only at rank 40 or more.
      bool is_newDimensionPort
      = player.ins.dimension.is_base_dimension( false ) == false &&
      player.ins.character.rank >= 40;
      
      icon_isOff_new.SetActive( player.ins.www.can_daily_reward ||
                                player.ins.www.can_daily_vip_reward ||
                                player.ins.mail.list.Count > 0 ||
                                player.ins.place.place_legend != null ||
                                player.ins.www.Can_Get_Ads() ||
                                is_newDimensionPort ||
                                player.ins.quest_group.Has_completedGroup() ||
                                player.ins.record.Has_Can_reward );
    }
  }
    
  public void OnOff(){
    On = !On;
    // The broadcast redraws this panel and every other UI listener with the new state.
    Refresher.UI.Invoke();
  }
}
