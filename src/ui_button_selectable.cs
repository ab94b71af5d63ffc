/*
 * Button variant that also shows an optional child named Selected whenever the public selected
 * flag is set, checking it each frame after the base visuals. A non-interactable button always
 * hides the Selected child, whatever selected holds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_button_selectable : ui_button
{
    #region "常數"
    private const string NAME_SELECTED = "Selected";
    #endregion
    #region "屬性"
    public bool selected = false;
    private Transform obj_Selected;
    #endregion
    #region "檢視端連結"
    #endregion
    #region "事件"
    #endregion
    #region "初始化"
    protected override void Awake()
    {
        base.Awake();
        // The child is looked up once; if it is absent, LateUpdate skips the highlight entirely.
        obj_Selected = transform.FindChild(NAME_SELECTED);
    }
    #endregion
    #region "事件方程式"
    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (obj_Selected != null)
        {
            if (interactable)
            {
                obj_Selected.gameObject.SetActive(selected);
            }
            else
            {
                obj_Selected.gameObject.SetActive(false);
            }
        }
    }
    #region "檢視端連結方程式"

    #endregion
    #endregion
    #region "輔助方程式"
    #endregion
}
