/*
 * Shows the new badge whenever a record reward can be claimed, rechecked on each UI refresh from
 * Awake on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ui_side_record : MonoBehaviour
{
    public GameObject icon_new;

    void Awake()
    {
        Refresher.UI.AddListener( Refresh_UI );
    }

    void Refresh_UI()
    {
        icon_new.SetActive( player.ins.record.Has_Can_reward );
    }
}
