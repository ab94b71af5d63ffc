using UnityEngine;

[System.Serializable]
public class data_fish_element : ScriptableObject
{
    public data_fish.Type type;
    public int rank_min;
    public Dimension_Type appear_dimension;
    /// <summary>
    /// The fight is lost when the ship leaves this place; null means anywhere.
    /// </summary>
    public data_place_element need_place;
    /// <summary>
    /// Fight seconds, and the multiplier of the fish life.
    /// </summary>
    public float time;
    /// <summary>
    /// Fight music; null plays bgm_fish_fight_{type}.
    /// </summary>
    public AudioClip bgm;
    public data_item_element reward_item;
    public data_cutscene_element cutscene;
    public string gpgs_acheivement;
    public string gc_acheivement;
    public Sprite icon_big;
    /// <summary>
    /// Holds the Animator and the prefab_fish of the fight.
    /// </summary>
    public GameObject prefab;

    public bool resides_in_right_dimension
    {
        get
        {
            return player.ins.dimension.is_in_target_dimension(appear_dimension);
        }
    }

    /// <summary>
    /// Removes the type-specific prefix, so "fish_boss_000" gives "000".
    /// </summary>
    public string name_noPrefix
    {
        get { return name.Replace(string.Format("fish_{0}_", type.ToString()), string.Empty); }
    }
}
