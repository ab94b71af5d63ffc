/*
 * Fills the HyperText on the same object with the localized string for code through
 * stringFormat.get_language. It does this whenever Refresher.UI fires while enabled, and
 * immediately on enable once player data is loaded.
 */
using Candlelight.UI;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HyperText))]
public class ui_language_text : MonoBehaviour
{
    #region "常數"

    #endregion
    #region "屬性"
    /// <summary>
    /// The key is read on each refresh, so a changed value shows at the next Refresher.UI event.
    /// </summary>
    public string code;
    HyperText _text;
    #endregion
    #region "檢視端連結"
    HyperText text
    {
        get
        {
            if(_text==null)
            {
                _text = GetComponent<HyperText>();
            }
            return _text;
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
            Refresh_UI();
        }
    }
    private void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
    }
    private void Refresh_UI()
    {
        text.text = stringFormat.get_language(code);
    }
    #endregion

    #region "輔助方程式"
    #endregion

}
