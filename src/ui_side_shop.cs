/*
 * Side shop button: a UI refresh sets the daily badge from the daily and daily VIP reward flags,
 * and a click opens the shop window once the store addon is initialized.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_shop : MonoBehaviour {
  public GameObject icon_daily_new;

  /// <summary>
  /// Subscribes only while enabled and redraws at once if player data is loaded.
  /// </summary>
  void OnEnable(){
    Refresher.UI.AddListener( Refresh_UI );
    if( player.isLoaded ){ Refresh_UI(); }
  }

  void OnDisable(){
    Refresher.UI.RemoveListener( Refresh_UI );
  }

  void Refresh_UI(){
    // In tester builds the badge keeps whatever state it already has.
    if( Main.ins.BuildOptions.TesterMod == false ){
      icon_daily_new.SetActive( player.ins.www.can_daily_reward ||
                                player.ins.www.can_daily_vip_reward );
    }
  }

  public void OnClick(){
    OnClick_NonChina();
  }
  
  void OnClick_China()
  {
    if( addon.ins.iap.isInitialized )
    {
      if( string.IsNullOrEmpty( player.ins.loadEmail() ) )
      {
        ui.ins.window.paymentwall_email.GetComponent<ui_win_shopEmail>().onSubmitAction = () =>
        {
          ui.ins.window.shop.gameObject.SetActive(true);
        };    
        
        ui.ins.window.paymentwall_email.gameObject.SetActive( true );    
        return;
      }
      
      ui.ins.window.shop.gameObject.SetActive(true);
    }
  }


  void OnClick_NonChina()
  {
    // Until the store reports initialized, a click does nothing.
    if( addon.ins.iap.isInitialized )
    {
      ui.ins.window.shop.gameObject.SetActive(true);
    }
  }
}
