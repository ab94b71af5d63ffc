/*
 * Place display in the top bar. Refresh_UI runs on UI refreshes and sets the localized place name,
 * a state icon chosen from the place's rank, charge and boss data, a notice icon and a quest
 * marker. Refresh_Sec updates the travel countdown. It also shows the charge icon once charging
 * finishes between full refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class ui_top_place : MonoBehaviour
{
  public GameObject icon_notice;
  
  public HyperText text_place;  
  public HyperText text_timeLeft;

  public Image img_placeState;

  public Image img_quest;

  void Awake(){
    Refresher.UI.AddListener( Refresh_UI );
    Refresher.Sec.AddListener( Refresh_Sec );
  }

  void Refresh_UI(){
    // Disabled only while the ship is at the start position and no fish has been caught yet.
    GetComponent<Button>().interactable = !( player.ins.ship.isStartPos &&
                                             player.ins.record.Get_Dic( "record_fish_success" ).isZero );
    
    if( player.ins.ship.place != null ){
      text_place.text = stringFormat.get_language( player.ins.ship.place.name );
    } else {
      text_place.text = stringFormat.get_language( "place_pleaseSet" );
    }

    // While moving, this text is left to Refresh_Sec, which writes the countdown.
    if( player.ins.ship.moving == false ){
      text_timeLeft.text = "...";
    }
    
    bool msg_on = false;
    Sprite sprite = null;

    // Icon cascade, with player rank 5 as the example. A rank-3 field place with charge ready
    // shows map_charge_fish, and a rank-5 field place shows map_boss. Otherwise, another available
    // boss sets the icon by its fish type, and with none the notice is used. Non-field places use
    // their own icon.
    if( player.ins.ship.place != null ){
      if( player.ins.ship.place.type == data_place.Type.field ){
        data_place_element_field field =
          player.ins.ship.place as data_place_element_field;

        if( player.ins.place.Get_dic( player.ins.ship.place ).charge_isReady &&
            player.ins.ship.place.rank < player.ins.character.rank ){
          sprite = data.ins.sprite.dic["map_charge_fish"];
        } else if( player.ins.ship.place.rank == player.ins.character.rank ){
          sprite = data.ins.sprite.dic["map_boss"];
        } else if( field.multiple_boss &&
                   field.another_avaliable_boss != null ){
          
          // A fish of any other type leaves sprite null, so neither a state icon nor the notice
          // appears.
          if( field.another_avaliable_boss.type == data_fish.Type.boss ){
            sprite = data.ins.sprite.dic["map_boss"];
          } else if( field.another_avaliable_boss.type == data_fish.Type.rare ){
            sprite = data.ins.sprite.dic["map_charge_fish"];
          }
        } else {
          msg_on = true;
        }
      } else {
        sprite = player.ins.ship.place.icon;
      }
    } else {
      msg_on = true;
    }

    // The notice is suppressed while the ship travels.
    icon_notice.SetActive( msg_on &&
                           player.ins.ship.moving == false );
    
    // The state image is hidden whenever no sprite was picked.
    img_placeState.gameObject.SetActive( sprite != null );
    img_placeState.sprite = sprite;

    // quest_focus check
    if( player.ins.ship.place != null )
    {
        // The marker shows when the current place is among the places of quests in progress.
        img_quest.gameObject.SetActive(player.ins.quest.doing_place.Contains(player.ins.ship.place));
    }
    else
    {
        img_quest.gameObject.SetActive(false);
    }
  }

  // This method is refresh per second
  public void Refresh_Sec(){
    // Catches a charge that becomes ready between UI refreshes. It repeats the first branch of the
    // Refresh_UI cascade and acts only while no state icon is shown.
    if( img_placeState.gameObject.activeSelf == false &&
        player.ins.ship.place != null &&
        player.ins.ship.place.type == data_place.Type.field &&
        player.ins.ship.place.rank < player.ins.character.rank &&
        player.ins.place.Get_dic( player.ins.ship.place ).charge_isReady ){
      img_placeState.gameObject.SetActive( true );
      img_placeState.sprite = data.ins.sprite.dic["map_charge_fish"];
    }

    if( player.ins.ship.moving ){
      // Remaining time is distance over speed, truncated to whole seconds; for example, distance
      // 300 at speed 12 gives 25 s.
      text_timeLeft.text = string.Format
        ( "{0}..({1})",
          stringFormat.get_language( "moving" ),
          stringFormat.sec_toTime( (int)( player.ins.ship.distance /
                                          player.ins.ship.speed ), false ) );
    }
  }
}
