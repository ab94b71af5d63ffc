/*
 * ScriptableObject describing one map place: its kind, position, rank, gathering timer and
 * optional upgrade manager. Visibility is an OR over its condition checkers. Interactability also
 * requires that a legend-type place is the player's current legend place. The prefab is fetched
 * from Resources by type and asset name on every access, with no caching.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class data_place_element : ScriptableObject
{
    [Tooltip("지도에서 이 Place가 보이는가? OR 체크임에 주의")]
    public List<DimensionalConditionChecker> visibility_checker;

    public data_place.Type type;
    public ObscuredBool prevent_load = false;
    public ObscuredVector2 position;
    public ObscuredInt rank;
    public bool constant = true;
    public Sprite icon;
    public ObscuredBool freePortal;
    public data_cutscene_element cutscene;
    public ObscuredInt charge_time;
    public bool upgradable_place;
    [ConditionalHide("upgradable_place", true)]
    public UpgradeManager upgrade_manager;
    

    public GameObject prefab
    {
        get
        {
            // Path uses the enum name and the full asset name: a field place named place_field_01
            // loads Prefab/place/field/place_field_01. The result is null if no GameObject exists
            // there.
            return Resources.Load(string.Format("Prefab/place/{0}/{1}", type.ToString(), name), typeof(GameObject)) as GameObject;
        }
    }

    #region 채집 관련

    public bool chargeable_place
    {
        get 
        {
            // Any positive charge_time makes the place chargeable; zero or negative disables
            // charging.
            return charge_time > 0;
        }
    }

    /// <summary>
    /// The base version returns the stored time unchanged; subclasses override it to scale the
    /// time.
    /// </summary>
    public virtual double charge_time_now()
    {
        return charge_time;
    }

    #endregion

    #region 지도에서 출력

    public bool isInteractable {
        get {
            if(!isVisible) { return false; }
            if (type == data_place.Type.legend && player.ins.place.place_legend != this) { return false; }
            return true;
        }
    }

    public virtual bool isVisible {
        get {
            // The first checker that passes makes the place visible; an empty list leaves it
            // hidden.
            foreach(DimensionalConditionChecker checker in visibility_checker)
            {
                if(checker.check_condition()) { return true; }
            }

            return false;
        }
    }

    #endregion


    public bool isCurrentBoss
    {
        get
        {
            // True only for field places whose rank equals the player's current character rank.
            return type == data_place.Type.field && player.ins.character.rank == rank;
        }
    }

    public string name_noPrefix
    {
        // Removes every occurrence of "place_{type}_", so place_field_lake becomes lake.
        get { return name.Replace(string.Format("place_{0}_", type.ToString()), string.Empty); }
    }
}
