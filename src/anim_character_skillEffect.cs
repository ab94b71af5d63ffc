/*
 * Each frame, shows this skill's particle object only while player data is loaded, skill effects
 * are enabled in settings and the skill is on.
 */
using UnityEngine;

public class anim_character_skillEffect : MonoBehaviour
{
    public data_skill_element skill;
    public GameObject particle;

    private void Update()
    {
        if(!player.isLoaded || !addon.ins.setting.skill_effect) { if (particle.activeSelf) particle.SetActive(false); return; }
        particle.SetActive(player.ins.skill.dic[skill].isOn);
    }
}
