/*
 * On each UI refresh, shows the buff panel only when the player is loaded and Check_Buff returns
 * true.
 */
using UnityEngine;

public class ui_center_skill_buff : MonoBehaviour
{
	public GameObject panel;

    void Awake()
    {
        Refresher.UI.AddListener(Refresh_UI);
    }

    void Refresh_UI()
    {
		panel.gameObject.SetActive(player.isLoaded && player.ins.www.Check_Buff());
    }
}
