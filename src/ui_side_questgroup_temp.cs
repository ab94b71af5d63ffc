/*
 * Writes the status and completed/total child counts of each quest group in progress to the debug
 * log. It listens for UI refreshes only while enabled and logs once on enable if player data is
 * already loaded. Each refresh therefore produces one line per active group.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class ui_side_questgroup_temp : MonoBehaviour
{
    void DebugQuestGroupStatus( List< data_quest_group_element > quest_group_list )
    {
        foreach( var quest_group in quest_group_list )
        {
            MyDebug.Log( "Quest Group Status : " + quest_group.currentStatus + ", " + quest_group.completed_child_quest_count + " / " + quest_group.total_child_quest_count );
        }
    }
    
    void OnEnable()
    {
        Refresher.UI.AddListener( Refresh_UI );
        if( player.isLoaded)
        {
            Refresh_UI();
        }
    }

    void OnDisable(){ Refresher.UI.RemoveListener( Refresh_UI ); }

    
    void Refresh_UI()
    {

        List<data_quest_group_element> quest_group_list = player.ins.quest_group.doing;
        DebugQuestGroupStatus( quest_group_list );
    }
}
