/*
 * Debug overlay that exists only in godmod sessions: Start destroys it otherwise, and a toggle
 * button shows or hides its panel. Every frame it prints the frame rate, the interstitial cooldown
 * and the store interface state. On each UI refresh it shows the rank, the charge state of the
 * ship's place and the device ID. Sliders, a rank field and a button push values back into
 * godmod.ins.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_godmod : MonoBehaviour {
  public GameObject obj_parent;
  public GameObject obj_watermark;
  public GameObject obj_tester_watermark;
  public GameObject obj_china_watermark;

  /// <summary>
  /// secound counts frames over one-second windows; frame shows the rate of the last frame alone.
  /// </summary>
  public enum State { secound, frame }
  public State print_state;
  /// <summary>
  /// Time and frame count accumulated in the current one-second window.
  /// </summary>
  float delta;
  int frames;

  public Text text_Fps;
  public Text text_verifyinfo;
  public Text text_Admob_Cool;
  public Text text_rank;
  public Text text_placeCharge;
  public Text text_deviceID;
  
  public Slider slider_time;
  public Slider slider_speed;
  public Slider slider_haste;

  public InputField input_rank;

  public Text unityads_block_text;

  void Start(){
    // Returning right after Destroy skips the listener registration, so Refresher.UI never calls
    // into an overlay that is being removed.
    if( godmod.ins.isGodmod == false ){
      Destroy( gameObject ); return;
    }
    
    Refresher.UI.AddListener( Refresh );

    obj_parent.SetActive( false );
    obj_watermark.SetActive( godmod.ins.isGodmod );
    obj_tester_watermark.SetActive( Main.ins.BuildOptions.TesterMod );
  }

  public void Button_OnOff(){
    if( godmod.ins.isGodmod ){
      obj_parent.SetActive( !obj_parent.activeSelf );
    }
  }

  void Update(){
    if( print_state == State.secound ){
      delta += Time.deltaTime;
      frames++;
      
      // Subtracting one second instead of resetting keeps the overshoot. For example, delta 1.02
      // with 58 frames prints fps:58 and starts the next window at 0.02.
      if( delta > 1 ){
        delta -= 1F;
        print_fps( frames );
        frames = 0;
      }
    } else {
      // For example, a 0.025 s frame prints fps:40, which shows yellow because green needs more
      // than 40.
      print_fps( 1F / Time.deltaTime );
    }

    print_admob_cooltime();

    text_verifyinfo.text =
    ( addon.ins.iap.iap_interface as addon_iap_unity ).state.ToString();
  }

  void print_fps( float num ){
    text_Fps.text = "fps:" + num.ToString( "F0" );
    // Thresholds are exclusive lower bounds: above 50 is white, above 40 green, above 30 yellow,
    // and anything else red.
    if( num > 50 ){
      text_Fps.color = Color.white;
    } else if( num > 40 ){
      text_Fps.color = Color.green;
    } else if( num > 30 ){
      text_Fps.color = Color.yellow;
    } else {
      text_Fps.color = Color.red;
    }
  }

  void print_admob_cooltime(){
    // Skipped while the label is hidden, so the interstitial addon is not queried for a field
    // nobody sees.
    if( text_Admob_Cool.gameObject.activeInHierarchy ){
      // Admob
      text_Admob_Cool.text
      = ((int)addon.ins.admob_interstitial.cooltime_now)
      .ToString()
      + " / "
      + addon.ins.admob_interstitial.IsAdReady;
    }
  }

  void Refresh(){
    text_rank.text = player.ins.character.rank.ToString();

    if( player.ins.ship.place != null ){
      // Shows the charge readiness and next charge time of the ship's current place, looked up in
      // the player's place dictionary by place name; with no place the label is blanked.
      text_placeCharge.text = string.Format( "{0}/{1}",
                                             player.ins.place.dic[ player.ins.ship.place.name ].charge_isReady,
                                             player.ins.place.dic[ player.ins.ship.place.name ]
                                             .time_charge_next );
    } else {
      text_placeCharge.text = string.Empty;
    }

    text_deviceID.text = addon.ins.setting.GUID_ID;      
  }

  public void Slider_Time(){
    godmod.ins.time_mult = slider_time.value;
  }

  public void Slider_Speed(){
    godmod.ins.speed_mult = slider_speed.value;
  }

  public void Slider_Haste(){
    godmod.ins.haste_mult = slider_haste.value;
  }

  public void Input_rank(){
    // Empty or non-numeric input is ignored; the field is always cleared afterward.
    int rank;
    if( int.TryParse( input_rank.text, out rank ) ){
      godmod.ins.Set_Rank( rank );
    }
    
    input_rank.text = string.Empty;
  }

  public void UnityAds_Block_OnClick(){
    godmod.ins.Block_Unity_Ads_Clicked();
    // The label reads block_unity_ads after the toggle call, so it reports the new state.
    unityads_block_text.text = !godmod.ins.block_unity_ads ? "UnityAds Unblocked" : "UnityAds Blocked";
  }
}
