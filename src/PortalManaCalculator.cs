/*
 * Works out the whole-number mana cost of a portal jump: distance to the target times the
 * configured rate, cut by 2% per portal mastery level, clamped between zero and the mana maximum,
 * then rounded up. A place target costs nothing when it is the start place or when both ends are
 * free-portal places, and a dimension switch costs zero.
 */
using UnityEngine;
using System;
public class PortalManaCalculator
{
    public static int Get_Portal_needMana(data_place_element to)
    {
        return Get_Portal_needMana(player.ins.ship.place_now, to);
    }

    public static int Get_Portal_needMana(data_place_element from, data_place_element to)
    {
        double ret = 0;
        if (from == to) { ret = 0d; }
        else if (from != null && from.freePortal && to.freePortal) { ret = 0d; }
        else
            ret = Vector2.Distance(player.ins.ship.position, to.position) * (float)data.ins.setting.portal_need_mana_rate;

        // Example: distance 10 at rate 3 gives 30, and mastery level 5 scales that by 0.9 to 27.
        // Levels above 50 make the factor negative, and the clamp below turns that into zero.
        ret *= 1f - 0.02f * (int)player.ins.mastery.dic["mastery_portal"];

        if (ret < 0)
            ret = 0;
        else if (ret > player.ins.currency.mana.element.max)
            ret = player.ins.currency.mana.element.max;

        return (int) Math.Ceiling(ret);
    }
    public static int Get_Portal_needMana(Vector2 to)
    {
        return Get_Portal_needMana(player.ins.ship.position, to);
    }
    public static int Get_Portal_needMana(Vector2 from, Vector2 to)
    {
        double ret = 0;
        ret = Vector2.Distance(from, to) * (float)data.ins.setting.portal_need_mana_rate;

        ret *= 1f - 0.02f * (int)player.ins.mastery.dic["mastery_portal"];

        if (ret < 0)
            ret = 0;
        else if (ret > player.ins.currency.mana.element.max)
            ret = player.ins.currency.mana.element.max;

        return (int)Math.Ceiling(ret);
    }

    public static int Get_Portal_needMana_For_Dimension_Switch()
    {
        return 0;
    }
}
