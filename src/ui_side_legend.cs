/*
 * Side button for the legend place. Each UI refresh fills a gauge with the trace currency against
 * its maximum. It then shows either the percentage or, once a legend place exists, badges for new
 * and upgradable. A click alerts when there is no legend place yet, offers to sail there when the
 * ship is elsewhere, and upgrades it when the ship is already there.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_legend : MonoBehaviour {
  public GameObject icon_new;
  public GameObject icon_upgrade;
  public GameObject CanUpgrade;

  public Image img_fill;
  public Text text_rate;

  /// <summary>
  /// Listens only while enabled and redraws at once if player data is loaded, because refreshes
  /// sent while disabled were missed.
  /// </summary>
  void OnEnable(){
    Refresher.UI.AddListener( Refresh_UI );
    if( player.isLoaded ){ Refresh_UI(); }
  }

  void OnDisable(){
    Refresher.UI.RemoveListener( Refresh_UI );
  }

  void Refresh_UI() {
    // Clamped to 0..1 for the fill; for example, 30 of 120 gives 0.25.
    img_fill.fillAmount = Mathf.Clamp01( (float)player.ins.currency.trace.num / (float)player.ins.currency.trace.element.max );

    if( player.ins.place.place_legend != null ){
      icon_new.SetActive( true );
      text_rate.gameObject.SetActive( false );
      icon_upgrade.SetActive( player.ins.place.place_legend_upgrade ? true : false );
      CanUpgrade.SetActive( player.ins.place.legend_canUpgrade );
    } else {
      icon_new.SetActive( false );
      icon_upgrade.SetActive( false );
      CanUpgrade.SetActive( false );
      text_rate.gameObject.SetActive( true );
      // The percentage is truncated but not clamped: 30 of 120 shows 25%, and a count above max
      // shows more than 100%.
      text_rate.text = string.Format( "{0}%",
                                     (int)( player.ins.currency.trace.num * 100 / player.ins.currency.trace.element.max ) );
    }
  }

  public void Click(){
    if( player.ins.place.place_legend == null ){
      ui.ins.alert.alert( "alert_legend_notyet",
                          true ); return;        
    }
    
    if( player.ins.ship.place != player.ins.place.place_legend ){
      // The move happens only if the warning's confirm choice runs the lambda.
      ui.ins.warning.Add( "warning_legend",
                          "move",
                          "cancel",
                          () => { player.ins.ship.Set_Place( player.ins.place.place_legend, false ); } );
    } else {
      player.ins.place.Upgrade_Legend();
    }
  }
}
