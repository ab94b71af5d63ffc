/*
 * Turns a press on a UI element into either one click or a stream of repeated hold events. Pointer
 * down starts a timer that Update advances. Each time the timer passes the current interval,
 * onPointerHold fires and the interval shrinks. Pointer up fires onPointerClick only if no hold
 * event fired and no drag took place.
 */
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine;

public class ui_button_hold_manager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  public UnityEvent onPointerClick;
  public UnityEvent onPointerHold;
    
  private bool down;
  private int invoke_count;
  private float tick_time_count;

  /// <summary>
  /// Interval math with these values: the wait is 0.7 s before the first hold event, 0.35 s for
  /// events 2-4, 0.175 s for events 5-7, 0.0875 s for events 8-10, and 0.04375 s from then on.
  /// </summary>
  private float Tick_Time = 0.7f;
  private float Tick_Inertia_Factor = 0.5f;
  private int Tick_Inertia_MaxStep = 4;
  private int Tick_Inertia_Count_Tick = 3;

  void Awake(){
    init();
  }

  void OnEnable(){
    init();
  }

  void init(){
    down = false;
    invoke_count = 0;
    tick_time_count = 0;
  }

  public void OnPointerDown( PointerEventData eventData ){
    invoke_count = 0;
    tick_time_count = 0f;
    down = true;
  }

  public void OnPointerUp( PointerEventData eventData ){
    down = false;
    if( invoke_count == 0 && !eventData.dragging ){
      onPointerClick.Invoke();
    }
  }

  /// <summary>
  /// This is not part of the pointer interfaces; it stops further hold events by clearing the press
  /// state and counters.
  /// </summary>
  public void OnPointerCancel(){
    down = false;
    invoke_count = 0;
    tick_time_count = 0f;
  }

  void Update(){
    if( down ){
        float invoke_time_target = Tick_Time * Mathf.Pow( Tick_Inertia_Factor, Mathf.Clamp( Mathf.Ceil( (float)invoke_count / (float)Tick_Inertia_Count_Tick ), 0, Tick_Inertia_MaxStep ) );
      tick_time_count += Time.deltaTime;
      if( tick_time_count > invoke_time_target ){
        // need quick level up setting option
        if( !addon.ins.setting.fast_upgrade ){
          // With fast_upgrade off, no hold event fires and this alert repeats every 0.7 s while
          // held; invoke_count stays 0, so the release still counts as a click.
          ui.ins.alert.alert( "alert_turn_fastupgrade_on", true );
          tick_time_count = 0f;  
          return;
        }
        
        onPointerHold.Invoke();
        tick_time_count = 0f;
        invoke_count++;
      }
    }
  }
}
