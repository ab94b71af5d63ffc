/*
 * Drives the ship automatically between places. Play stores which kinds of destination to seek and
 * a selection mode, and Refresh_UI, run on every UI refresh event, picks the next destination.
 * With a full inventory the ship is first sent to the nearest interactable harbor. Otherwise it
 * stays while the current place's charge is ready, then tries amber, mastery, boss and gem targets
 * in that order, stopping at the first whose helper calls Set_Place. Each Set_ helper reports
 * through its out flag whether it chose a place. Nothing happens while the mode is off or
 * mastery_move is zero or below.
 */
using UnityEngine;
using System.Linq;
using System;

public class game_automove : MonoBehaviour
{
    public bool
        target_gem,
        target_mastery,
        target_amber,
        target_boss,
        autoSell;
    /// <summary>
    /// Besides switching Refresh_UI on, the mode decides how Set_Mastery and Set_Gem rank
    /// candidates: near picks the closest place, rare the highest rank.
    /// </summary>
    public State state_now;
    public enum State
    {
        off,
        near,
        rare,
    }

    private void Awake()
    {
        Refresher.UI.AddListener(Refresh_UI);
    }

    public bool canUse_autoSell
    {
        // Auto-sell is unlocked only at mastery_chargepin level 2 or more.
        get { return player.ins.mastery.dic["mastery_chargepin"] >= 2; }
    }

    public void Play(bool gem, bool mastery, bool amber, bool boss, bool autoSell, State state)
    {
        if (state == State.off)
        {
            Stop();
            return;
        }


        // Targets are replaced only when the mode changes. Calling Play again with the same mode
        // but different flags keeps the old targets and plays no sound or alert, though it still
        // fires the refresh.
        if (state_now != state)
        {
            state_now = state;

            target_gem = gem;
            target_mastery = mastery;
            target_amber = amber;
            target_boss = boss;

            // The request is dropped to false unless auto-sell is unlocked at the moment of this
            // call, and it is not re-checked later.
            this.autoSell = (canUse_autoSell) ? autoSell : false;

            sound.ins.Play_Sfx("sfx_fx_skill");
            ui.ins.alert.alert("alert_automove_on", true);
        }

        // This event also runs Refresh_UI through the listener added in Awake, so a first
        // destination is chosen at once.
        Refresher.UI.Invoke();
    }

    public void Stop()
    {
        // The guard means repeated Stop calls raise the off alert and refresh only once.
        if (state_now != State.off)
        {
            state_now = State.off;
            ui.ins.alert.alert("alert_automove_off", true);
            Refresher.UI.Invoke();
        }
    }

    public void Refresh_UI()
    {
        if (player.ins.mastery.dic["mastery_move"] <= 0)
            return;

        if (state_now == State.off)
            return;


        data_place_element place_now = player.ins.ship.place_now;
        bool success = false;

        // While sailing, only a full inventory can redirect the ship, and only when its current
        // place is not already a harbor; otherwise the trip continues.
        if (player.ins.ship.moving)
        {
            if (player.ins.inven.isFull && player.ins.ship.place.type != data_place.Type.harbor)
            {
                Set_Harbor(out success);
            }
        }
        else
        {
            if (player.ins.inven.isFull)
            {
                // When stopped with a full inventory, the ship heads to a harbor if it is outside
                // one and waits if it is in one. If no harbor is interactable, control falls
                // through to the normal targets.
                if (player.ins.ship.isHarbor == false)
                {
                    Set_Harbor(out success);
                    if (success)
                        return;
                }
                else
                {
                    return;
                }
            }

            // If the current place still has a ready charge, the ship stays so that charge can be
            // used before moving on.
            if (place_now != null && player.ins.place.dic[place_now.name].charge_isReady)
            {
                return;
            }

            if (target_amber)
            {
                Set_Amber(out success);
                if (success)
                {
                    return;
                }
            }

            if (target_mastery)
            {
                Set_Mastery(out success);
                if (success)
                {
                    return;
                }
            }

            if (target_boss)
            {
                Set_Boss(out success);
                if (success)
                {
                    return;
                }
            }

            if (target_gem)
            {
                Set_Gem(out success);
                if (success)
                {
                    return;
                }
            }
        }
    }

    private void Set_Harbor(out bool success)
    {
        // Ordering by straight-line distance from the ship makes FirstOrDefault the nearest
        // interactable harbor, or null when there is none.
        var arr_place =
            from place in data.ins.place.list
            where place.type == data_place.Type.harbor
               && place.isInteractable
            orderby Vector2.Distance(player.ins.ship.position, place.position)
            select place;

        data_place_element target = arr_place.FirstOrDefault();

        if (target != null)
        {
            player.ins.ship.Set_Place(target, true);
            success = true;
        }
        else
        {
            success = false;
        }
    }

    private void Set_Amber(out bool success)
    {
        // This succeeds whenever a legend place exists; interactability is not checked.
        if (player.ins.place.place_legend != null)
        {
            player.ins.ship.Set_Place(player.ins.place.place_legend, true);
            success = true;
        }
        else
        {
            success = false;
        }
    }

    private void Set_Boss(out bool success)
    {
        // The first current-boss place in list order is taken, with no distance ordering.
        var arr_place = data.ins.place.list.Where((item) => { return item.isCurrentBoss && item.isInteractable; });


        data_place_element target = arr_place.FirstOrDefault();

        if (target != null)
        {
            player.ins.ship.Set_Place(target, true);
            success = true;
        }
        else
        {
            success = false;
        }
    }

    private void Set_Mastery(out bool success)
    {
        var arr_search =
            from item in data.ins.place.list
            where item.isInteractable
               && item.type == data_place.Type.special
               && player.ins.place.Get_dic(item).charge_isReady
            select item;

        if (arr_search.Count() > 0)
        {
            data_place_element place = null;

            // Refresh_UI returns early when the mode is off, so one of the two branches always
            // sets place here.
            if (state_now == State.near)
            {
                place = arr_search.OrderBy(item => Vector2.Distance(player.ins.ship.position, item.position)).FirstOrDefault();
            }
            else if (state_now == State.rare)
            {
                // OrderByDescending is stable, so among places of equal top rank the earliest in
                // the list wins.
                place = arr_search.OrderByDescending(item => item.rank).FirstOrDefault();
            }

            player.ins.ship.Set_Place(place, true);
            success = true;
        }
        else
        {
            success = false;
        }
    }
    private void Set_Gem(out bool success)
    {
        var arr_search =
             from item in data.ins.place.list
             where item.isInteractable
                && item.rank < player.ins.character.rank
                && item.type == data_place.Type.field
                && player.ins.place.Get_dic(item).charge_isReady
             select item;

        if (arr_search.Count() > 0)
        {
            data_place_element place = null;

            if (state_now == State.near)
            {
                place = arr_search.OrderBy(item => Vector2.Distance(player.ins.ship.position, item.position)).FirstOrDefault();
            }
            else if (state_now == State.rare)
            {
                place = arr_search.OrderByDescending(item => item.rank).FirstOrDefault();
            }

            player.ins.ship.Set_Place(place, true);
            success = true;
        }
        else
        {
            success = false;
        }
    }
}
