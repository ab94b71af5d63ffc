/*
 * Skill asset with mana and rank requirements, duration, multipliers and a linked mastery.
 * name_withoutPrefix removes every "skill_" substring from the asset name.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class data_skill_element : ScriptableObject
{
    public Sprite icon;

    public ObscuredInt need_mana;
    public ObscuredInt need_rank;
    public ObscuredInt time;
    public ObscuredFloat mult;
    public data_mastery_element mastery;

    public ObscuredFloat boost_mult_base;
    public ObscuredFloat boost_mult;

    public string name_withoutPrefix
    {
        get
        {
            return name.Replace("skill_", string.Empty);
        }
    }
}
