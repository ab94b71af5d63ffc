/*
 * Adds hold-to-repeat to the button. While it is pressed and interactable, LateUpdate fires
 * OnPressing at intervals that shrink as more repeats fire. Releasing after any repeat suppresses
 * the normal OnClick. The repeat counters are reset on every press and on enable, so each hold
 * starts at the slowest interval.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ui_button_pressing : ui_button
{
    #region "常數"
    #endregion
    #region "屬性"
    private float Tick_Time = 0.7f;
    private float Tick_Inertia_Factor = 0.5f;
    private int Tick_Inertia_MaxStep = 4;
    private int Tick_Inertia_Count_Tick = 3;
    private int invoke_count;
    private float tick_time_count;
    #endregion
    #region "檢視端連結"
    public UnityEvent OnPressing;
    #endregion
    #region "事件"
    #endregion
    #region "初始化"
    protected override void Awake()
    {
        base.Awake();
        invoke_count = 0;
        tick_time_count = 0;
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        isPressing = false;
        invoke_count = 0;
        tick_time_count = 0;
    }
    #endregion
    #region "事件方程式"
    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (interactable && isPressing)
        {
            // The interval halves every three repeats and is capped at four halvings: invoke_count
            // 0 gives 0.7 s, 1 to 3 give 0.35 s, 4 to 6 give 0.175 s, 7 to 9 give 0.0875 s, and
            // from 10 on it stays at about 0.044 s.
            float tick_time = Tick_Time * Mathf.Pow(Tick_Inertia_Factor, Mathf.Clamp(Mathf.Ceil((float)(invoke_count) / (float)(Tick_Inertia_Count_Tick)), 0, Tick_Inertia_MaxStep));
            tick_time_count += Time.deltaTime;
            if (tick_time_count > tick_time)
            {
                // When the addon instance exists and its fast_upgrade setting is off, holding
                // shows an alert at each interval instead of repeating; invoke_count stays 0, so
                // the release still counts as a click.
                if (addon.ins != null)
                {
                    if (!addon.ins.setting.fast_upgrade)
                    {
                        ui.ins.alert.alert("alert_turn_fastupgrade_on", true);
                        tick_time_count = 0;
                        return;
                    }
                }
                OnPressing.Invoke();
                tick_time_count = 0;
                ++invoke_count;
            }
        }
    }
    protected override void A_OnPointerDown()
    {
        base.A_OnPointerDown();
        // The reset runs even when the base ignored the press, so stale counts never carry into
        // the next hold.
        invoke_count = 0;
        tick_time_count = 0;
    }
    protected override void A_OnPointerUp()
    {
        // Once at least one repeat has fired, the release is not also treated as a click.
        if (invoke_count > 0)
        {
            return;
        }
        base.A_OnPointerUp();
    }
    #region "檢視端連結方程式"
    #endregion
    #endregion
    #region "輔助方程式"
    #endregion
}
