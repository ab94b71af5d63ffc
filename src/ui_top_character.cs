/*
 * Character badge in the top bar, redrawn on UI refreshes while enabled. It shows the rank, and a
 * parallel marker with the current difficulty when the dimension state is Parallel. A new badge
 * appears when a quest group or record reward is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_top_character : MonoBehaviour {
  public Text text_rank;

  public Image img_parallel;
  public Text  text_parallel;

  public Image img_new;  
  
  void OnEnable(){
    Refresher.UI.AddListener( Refresh_UI );
    if( player.isLoaded ){ Refresh_UI(); }
  }

  void OnDisable(){
    Refresher.UI.RemoveListener( Refresh_UI );
  }

  void Refresh_UI(){
    text_rank.text = player.ins.character.rank.ToString();

    bool parallel = player.ins.dimension.dimension_state ==
                    player_dimension.Dimension_State.Parallel;

    img_parallel.gameObject.SetActive( parallel );
    text_parallel.gameObject.SetActive( parallel );

    // The difficulty text is written only in parallel state; otherwise it is hidden and keeps its
    // old value.
    if( parallel ) {
      text_parallel.text = player.ins.dimension.current_dimension_difficulty.ToString();
    }

    img_new.gameObject.SetActive( player.ins.quest_group.Has_completedGroup() ||
                                  player.ins.record.Has_Can_reward );
  }
}
