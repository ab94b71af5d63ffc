/*
 * Keeps one scene-wide UI hub: the first instance to wake becomes the static ins. Its fields link
 * the panel components that other scripts reach through ui.ins. The static helpers forward effect
 * and damage-number requests to those panels, so they work only after Awake has set ins. The
 * animator's loaded flag is cleared on wake and set again by Initialized.
 */
using UnityEngine;

public class ui : MonoBehaviour {
  // singleton.
  public static ui ins;
  
  public Animator myAnim;

  public ui_global_tab tab_bottom;
  public ui_center     center;
  public ui_win        window;
  public ui_popup      popup;
  public ui_alert      alert;
  public ui_effect     effect;
  public ui_fishDmg    fishDmg;
  public ui_loading    loading;
  public ui_warning    warning;
  public ui_gdpr       gdpr;
  
  /// <summary>
  /// A second instance destroys only its own component, not its GameObject, and the first one stays
  /// as ins.
  /// </summary>
  void Awake(){
    if( ins == null ){ ins = this;       
    } else { Destroy( this ); }

    // This runs on a duplicate as well, and loaded stays false until Initialized is called.
    myAnim.SetBool( "loaded", false );
  }

  /// <summary>
  /// Reverses the flag set in Awake and also clears started on the same animator.
  /// </summary>
  public void Initialized( ){
    myAnim.SetBool( "loaded", true );
    myAnim.SetBool( "started", false );
  }

  /// <summary>
  /// Each Effect overload reaches the matching Play overload on the effect panel by argument types,
  /// so callers need no reference to the panel itself.
  /// </summary>
  public static void Effect( data_item_element item,
                            Vector3 pos_start,
                            bool isWorldPos ){
    ins.effect.Play( item, pos_start, isWorldPos );
  }
  
  public static void Effect( data_skin_element skin,
                             Vector3 pos_start,
                             bool isWorldPos ){
    ins.effect.Play( skin, pos_start, isWorldPos );
  }

  public static void Effect( data_relic_element relic,
                             int num,
                             Vector3 pos_start,
                             bool isWorldPos ){
    ins.effect.Play( relic, num, pos_start, isWorldPos );
  }
  
  public static void Effect( data_currency_element currency,
                             double num,
                             Vector3 pos_start,
                             bool isWorldPos ){
    ins.effect.Play( currency, num, pos_start, isWorldPos );
  }

  public static void FishDmg( double dmg, bool isCrit ){
    ins.fishDmg.Play( dmg, isCrit );
  }
};
