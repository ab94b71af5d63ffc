/*
 * Writes the build version from Main.ins.BuildOptions.Version into a Text once at Start, with a
 * "v" in front.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_version : MonoBehaviour
{
    #region "常數"
    #endregion
    #region "屬性"
    #endregion
    #region "檢視端連結"
    public Text text_version;
    #endregion
    #region "事件"
    #endregion
    #region "事件方程式"
    private void Start()
    {
        text_version.text = "v" + Main.ins.BuildOptions.Version;
    }
    #endregion
    #region "輔助方程式"
    #endregion
}
