/*
 * Special place whose gathering time grows with the player's level in a linked craft.
 */
using UnityEngine;

public class data_place_element_special : data_place_element
{
    public data_craft_element crafts_for_upgrade;

    public override double charge_time_now()
    {
        if(crafts_for_upgrade != null)
        {
            // Example: charge_time 100, mult 0.1 and craft level 3 give 100 × 1.3 = 130. The craft
            // must be a data_craft_element_special for the cast to yield a value.
            return charge_time * (1f + ((crafts_for_upgrade as data_craft_element_special).mult * craft_lv));
        }
        else
        {
            return charge_time;
        }
    }

    public int craft_lv
    {
        get
        {
            if(crafts_for_upgrade != null)
            {
                return player.ins.craft.Get_element(crafts_for_upgrade).lv;
            }
            else
            {
                // Having no linked craft counts as level 0.
                return 0;
            }
        }
    }
}
