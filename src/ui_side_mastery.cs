/*
 * Hides the mastery panel only while mastery currency is zero and base rank is below
 * mastery_need_rank; with a need of 10, rank 5 and no mastery, the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_mastery : MonoBehaviour {
  public GameObject Panel;

  void Awake(){    
    Refresher.UI.AddListener( Refresh_UI );
  }

  void Refresh_UI(){
    var dic = player.ins.currency.Get_dic( "cur_mastery" );

    if( (double)dic.num == 0D              &&
        data.ins.setting.mastery_need_rank > player.ins.character.base_rank ){
      Panel.SetActive( false );
    } else {
      Panel.SetActive( true );
    }
  }
}
