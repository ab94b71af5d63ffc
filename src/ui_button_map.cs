/*
 * Variant of the button that collapses to zero scale each time it is enabled, so the base
 * LateUpdate then grows it back toward a scale of 1 as a pop-in effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_button_map : ui_button
{
    #region "常數"
    #endregion
    #region "屬性"
    #endregion
    #region "檢視端連結"
    #endregion
    #region "事件"
    #endregion
    #region "初始化"
    protected override void OnEnable()
    {
        base.OnEnable();
        transform.localScale = Vector3.zero;
    }
    #endregion
    #region "事件方程式"
    #region "檢視端連結方程式"
    #endregion
    #endregion
    #region "輔助方程式"
    #endregion
}
