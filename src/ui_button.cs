/*
 * Handles pointer input for a UI element and animates its scale. Pointer down marks it pressed,
 * and LateUpdate eases the local scale toward 1.1 while pressed and toward 1 otherwise. Pointer up
 * fires OnClick only while the press is still active and the pointer is not dragging. The public
 * pointer handlers forward to protected virtual A_ methods, so subclasses can change press and
 * release behaviour. LateUpdate also switches the optional Normal and Disabled children every
 * frame to match interactable, and turning interactable off clears the pressed state, so a later
 * pointer up does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 此腳本無法增加IPointerClickHandler才能在按下的狀態中允許彈開關閉popup
public class ui_button : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    #region "常數"
    private const float SIZE_MAX = 1.1f;
    private const float SIZE_SPEED = 20.0f;
    private const string NAME_NORMAL = "Normal";
    private const string NAME_DISABLED = "Disabled";
    #endregion
    #region "屬性"
    public bool isPressing { get; protected set; }
    private Transform obj_Normal;
    private Transform obj_Disabled;
    #endregion
    #region "檢視端連結"
    public UnityEvent OnClick;
    public bool interactable = true;
    #endregion
    #region "事件"
    #endregion
    #region "初始化"
    protected virtual void Awake()
    {
        isPressing = false;
        // FindChild only looks at direct children with these names, and either may be missing,
        // which is why LateUpdate null-checks both before toggling them.
        obj_Normal = transform.FindChild(NAME_NORMAL);
        obj_Disabled = transform.FindChild(NAME_DISABLED);
    }

    protected virtual void OnEnable()
    {
    }
    #endregion
    #region "事件方程式"
    protected virtual void LateUpdate()
    {
        float setSize = 1;
        if (interactable)
        {
            if (isPressing)
            {
                setSize = SIZE_MAX;
            }
            if (obj_Normal != null)
            {
                obj_Normal.gameObject.SetActive(true);
            }
            if (obj_Disabled != null)
            {
                obj_Disabled.gameObject.SetActive(false);
            }
        }
        else
        {
            // Clearing the press here means a button disabled mid-press shrinks back and its
            // eventual pointer up is ignored by the isPressing check in OnPointerUp.
            isPressing = false;
            if (obj_Normal != null)
            {
                obj_Normal.gameObject.SetActive(false);
            }
            if (obj_Disabled != null)
            {
                obj_Disabled.gameObject.SetActive(true);
            }
        }
        // Only the x scale is compared, because every write below sets a uniform scale, so y and z
        // always follow x.
        float nowSize = transform.localScale.x;
        if (nowSize == setSize)
        {
            return;
        }
        // Within 0.001 of the target the scale snaps exactly to it; otherwise the exponential
        // approach below would keep writing ever smaller steps and never reach the early return
        // above.
        if (Mathf.Abs(nowSize - setSize) <= 0.001f)
        {
            transform.localScale = Vector3.one * setSize;
            return;
        }
        // At 60 fps the factor is 20 × 0.0167 ≈ 0.33, so each frame closes about a third of the
        // gap between 1.0 and 1.1; a frame longer than 0.05 s gives a factor above 1, which
        // Vector3.Lerp clamps to the target.
        transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * setSize, SIZE_SPEED * Time.deltaTime);
    }
    protected virtual void A_OnPointerDown()
    {
        if (!interactable)
        {
            return;
        }
        isPressing = true;
    }
    protected virtual void A_OnPointerUp()
    {
        if (!interactable)
        {
            return;
        }
        OnClick.Invoke();
    }
    protected virtual void A_OnPointerExit()
    {
        // Leaving the element cancels the press without clicking, so a drag off the button
        // followed by a release fires nothing.
        isPressing = false;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        A_OnPointerDown();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        // A release without a matching active press is ignored, for example after the pointer left
        // the element or when the press happened while not interactable.
        if (!isPressing)
        {
            return;
        }
        isPressing = false;
        // 注意！ 滑手另有判斷是否點擊，如果還是被當作是拖移的話表示畫面沒有移動，故這樣包起來才不會被scrollrect嚴重整個阻絕而無法觸發pointerclick！
        if (eventData.dragging)
        {
            return;
        }
        A_OnPointerUp();
    }
    #region "檢視端連結方程式"
    public void OnPointerExit(PointerEventData eventData)
    {
        A_OnPointerExit();
    }
    #endregion
    #endregion
    #region "輔助方程式"
    #endregion

}
