/*
 * Opens the save window, picking the tester load variant when the build's TesterMod option is set.
 */
using UnityEngine;

public class ui_button_savedata : MonoBehaviour
{
  
  
  public void OnClick()
  {
        if( Main.ins.BuildOptions.TesterMod )
        {
            ui.ins.window.Open( "win_ralvarenSave_testerLoad" );
        }
        else
        {
            ui.ins.window.Open( "win_ralvarenSave" );
        }
    }
}
