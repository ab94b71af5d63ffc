using UnityEngine;

[System.Serializable]
public class data_tutorial_element : ScriptableObject
{
    public int need_rank;
    [ConditionalHide("activate_on_rank_reached", true)]
    public int popup_rank;
    public bool activate_on_rank_reached;
    public Dimension_Type target_popup_dimension = Dimension_Type.Base;
    public int order;
    public int group;

    public data_events_element need_event;

    public GameObject prefab
    {
        get
        {
            return Resources.Load(string.Format("Prefab/tutorial/{0}", name), typeof(GameObject)) as GameObject;
        }
    }

    public bool popup_in_right_dimension {

        get {

            // Both always matches. Base and Parallel test is_base_dimension(false) in opposite
            // directions.
            switch (target_popup_dimension)
            {
                case Dimension_Type.Both:
                    return true;
                case Dimension_Type.Base:
                    if(player.ins.dimension.is_base_dimension(false))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case Dimension_Type.Parallel:
                    if(!player.ins.dimension.is_base_dimension(false))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
            }

            // Any other Dimension_Type value counts as not matching.
            return false;

        }

    }

    public bool menu_visible
    {
        get
        {
            return player.ins.character.base_rank >= need_rank && (need_event == null || addon.ins.www.events.Contains(need_event));
        }
    }
}
