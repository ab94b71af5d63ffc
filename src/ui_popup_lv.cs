/*
 * Level-up popup; it shows the new level and the base damage change from the previous level.
 */
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;

public class ui_popup_lv : MonoBehaviour {

  public HyperText text_lv, text_dmg;

  public void Open(int lv) {
    Debug.Log("ui_popup_lv-open-" + lv);
    // An interstitial ad is requested from level 5 upward, before the popup is shown.
    if (lv >= 5)
    {
      Debug.Log("ui_popup_lv-open-vl>4--" + lv);
      UnityEngine.UI.MyAdsManager.Instance.ShowAds(UnityEngine.UI.eMyAdsTypes.eInterstitial, "intervallevelup");
    }
    gameObject.SetActive(true);
    text_lv.text = lv.ToString();
    // For lv 5 this prints Get_dps_base(4) → Get_dps_base(5), each formatted with bigNum_toString.
    text_dmg.text = string.Format("{0} → {1}", stringFormat.bigNum_toString(data.ins.setting.Get_dps_base(lv - 1)), stringFormat.bigNum_toString(data.ins.setting.Get_dps_base(lv)));
  }
}
