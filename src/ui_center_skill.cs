/*
 * Each frame, mirrors one skill's player state: the icon while it is on, the bar fill from its
 * rate, and the boost image while boost is enabled.
 */
using UnityEngine;

public class ui_center_skill : MonoBehaviour
{
	public GameObject icon_skill;
	public UnityEngine.UI.Image bar_skill;
	public UnityEngine.UI.Image img_boost;

	public data_skill_element skill;

    void Update()
    {
		if(!player.isLoaded)
			return;
			
        // The inspector-set skill must be a key in the player's skill dictionary.
        player_skill_element _skill = player.ins.skill.dic[skill];

		icon_skill.SetActive(_skill.isOn);
		bar_skill.fillAmount = _skill.rate;
		img_boost.gameObject.SetActive(_skill.boost_enabled);
    }
}
