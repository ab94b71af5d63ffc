/*
 * Cycles the screensaver camera mode: any mode other than screensaver_uiOnly switches to it, and
 * from screensaver_uiOnly the click switches to screensaver_hideAll.
 */
using UnityEngine;

public class ui_top_screensaver : MonoBehaviour {
  public void OnClick(){
    if( cam.ins.mode_now != cam.mode.screensaver_uiOnly ){
      cam.ins.Set_Mod( cam.mode.screensaver_uiOnly );
    } else {
      cam.ins.Set_Mod( cam.mode.screensaver_hideAll );
    }
  }
}
