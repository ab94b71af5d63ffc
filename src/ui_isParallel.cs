/*
 * Shows its Image only while the player's dimension state is Parallel, checking again on every
 * Refresher.UI event while the object is enabled. The Image is fetched lazily from the same
 * GameObject, and the update is skipped if there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_isParallel : MonoBehaviour
{
    #region "常數"

    #endregion
    #region "屬性"
    private Image _img_parallel;
    #endregion
    #region "檢視端連結"
    private Image img_parallel{
        get
        {
            if(_img_parallel==null)
            {
                _img_parallel = GetComponent<Image>();
            }
            return _img_parallel;
        }
    }
    #endregion
    #region "事件"

    #endregion
    #region "初始化"
    #endregion

    #region "事件方程式"
    private void OnEnable()
    {
        Refresher.UI.AddListener(Refresh_UI);
        if (player.isLoaded)
        {
            // Enabling raises the whole Refresher.UI event rather than calling Refresh_UI alone,
            // so every registered listener redraws too.
            Refresher.UI.Invoke();
        }
    }
    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }
    private void Refresh_UI()
    {
        if (img_parallel != null)
        {
            img_parallel.enabled = player.ins.dimension.dimension_state == player_dimension.Dimension_State.Parallel;
        }
    }

    #endregion
    #region "輔助方程式"
    #endregion

}
