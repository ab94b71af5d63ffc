/*
 * Side column of notice buttons whose visibility follows player and network state. Refresh_UI sets
 * each button from its own condition while the component is enabled. LateUpdate throttles the
 * reconnect button with a ten-second cooldown that Click_Connect starts. Update shows a scroll
 * hint when the buttons overflow the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_notice : MonoBehaviour {
  public Button button_connect;

  public GameObject button_version;  
  public GameObject button_event;
  public GameObject button_shop;
  public GameObject button_mail;
  public GameObject button_quest;
  public GameObject button_record;
  public GameObject button_legend;
  public GameObject button_parallel;
  public GameObject button_ads;
  public GameObject button_share;

  public Image img_parallel_isDone;

  /// <summary>
  /// Seconds left before reconnect may be pressed again; LateUpdate counts it down.
  /// </summary>
  float cooltime;

  public ScrollRect scrollrect;
  public GameObject icon_updown;
  
  void Awake(){
  }

  void OnEnable(){
    Refresher.UI.AddListener( Refresh_UI );
    if( player.isLoaded ){ Refresh_UI(); }
  }
  
  void OnDisable(){
    Refresher.UI.RemoveListener( Refresh_UI );
  }
  
  void Refresh_UI(){    
    // Shown whenever updateState is anything other than none.
    button_version.SetActive( addon.ins.www.updateState != addon_www.UpdateState.none );

    button_connect.gameObject.SetActive( addon.ins.www.isConnected ? false : true );

    // Needs some trace currency and a base rank of at least amber_need_rank.
    button_legend.SetActive( player.ins.currency.trace.num > 0 &&
                             !(player.ins.character.base_rank < data.ins.setting.amber_need_rank) );
    
    // Requires a connection and an update state other than hard.
    button_shop.SetActive( addon.ins.www.updateState != addon_www.UpdateState.hard &&
                           addon.ins.www.isConnected );
    
    button_event.SetActive( addon.ins.www.events_skin != null );

    button_mail.SetActive( player.ins.mail.list.Count > 0 );
    button_quest.SetActive( player.ins.quest_group.Has_completedGroup() );
    button_record.SetActive( player.ins.record.Has_Can_reward );

    // True when the player is not in the base dimension; the done image below depends only on rank
    // 40 or more.
    var

    is_newDimensionPort
    = player.ins.dimension.is_base_dimension( false ) == false;
    
    
    button_parallel.SetActive( is_newDimensionPort );
    img_parallel_isDone.gameObject.SetActive( player.ins.character.rank >= 40 );      

    button_ads.SetActive( player.ins.www.Can_Get_Ads() );

    button_share.SetActive( player.ins.sharestate != player.share_state.shared );
  }

  void LateUpdate(){
    if( addon.ins.www.isConnected == false ){
      // Only updated while disconnected. Right after a click, cooltime is 10, so the button stays
      // disabled for about ten seconds.
      button_connect.interactable = cooltime <= 0;
    }
    
    // The decrement comes after the check, so the button unlocks on the frame after cooltime
    // reaches zero or below.
    if( cooltime > 0 ){
      cooltime -= Time.deltaTime;
    }
  }

  public void Need_Version(){
    ui.ins.warning.Add( "warning_addon_www_version",
                        "continue",
                        "cancel",
                        () => { addon.ins.url.Open_Market(); } );
  }
  
  public void Click_Connect(){
    // Forces a connection attempt; the cooldown set next stops the button from retriggering it for
    // ten seconds.
    addon.ins.www.Connect( forceConnect : true, force : true );
    cooltime = 10;
    
  }
  
  public void Click_parallel(){
    player.ins.ship.Portal( player.ins.dimension.solid_other_dimension );
  }

  void Update()
  {
    // Shows the up/down hint only when the content is taller than the viewport, that is, when the
    // list can scroll.
    icon_updown.SetActive( scrollrect.content.rect.height > scrollrect.viewport.rect.height );
  }
}
