/*
 * Click handler that passes the assigned tutorial asset's name to ui.ins.popup.Add_tutorial, so
 * tutorial must be set in the inspector before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_tutorial : MonoBehaviour
{
    #region "常數"
    #endregion
    #region "屬性"
    public data_tutorial_element tutorial;
    #endregion
    #region "檢視端連結"

    #endregion
    #region "事件"
    #endregion
    #region "事件方程式"
    public void OnClick()
    {
        // Opens the tutorial popup by its name.
        ui.ins.popup.Add_tutorial(tutorial.name);
    }
    #region "檢視端連結方程式"
    #endregion
    #endregion
    #region "輔助方程式"
    #endregion
}
