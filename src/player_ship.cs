/*
 * Drives the player's ship, which keeps a separate position and target place for the base and the
 * parallel dimension. Every read or write of position and place goes to whichever pair the current
 * dimension selects. Setting a place starts sailing: Update steps the ship toward it each frame,
 * and OnArrive runs the arrival effects, quests and a save. A portal request computes a mana cost,
 * may show a warning, then runs a coroutine that spends mana, fades the screen, lands the ship and
 * fades back. cor_portal stays set for that whole run and blocks a second portal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class player_ship : MonoBehaviour
{
    const float SPEED_BASE = 1f;
    /// <summary>
    /// Per-dimension state. Only save/load, reset_parallel_ship and Portal(int) touch these fields
    /// directly; everything else goes through position and place.
    /// </summary>
    private ObscuredVector2 base_position;
    private data_place_element base_place;

    private ObscuredVector2 parallel_position;
    private data_place_element parallel_place;

    void Awake()
    {
        Refresher.Save.AddListener(Save);
        Refresher.Load.AddListener(Load);
    }

	void Update ()
    {
        Update_Move();
	}
    /// <summary>
    /// Routes to the base or parallel field by the current dimension, so switching dimension
    /// changes where the ship is without copying anything.
    /// </summary>
    public ObscuredVector2 position
    {
        get
        {
            if (player.ins.dimension.is_base_dimension())
                return base_position;
            else
                return parallel_position;
        }
        set
        {
            if (player.ins.dimension.is_base_dimension())
                base_position = value;
            else
                parallel_position = value;
        }
    }
    /// <summary>
    /// The destination or the reached place in the active dimension; null means the ship sits at
    /// sea at position.
    /// </summary>
    public data_place_element place
    {
        get
        {
            if (player.ins.dimension.is_base_dimension())
                return base_place;
            else
                return parallel_place;
        }
        set
        {
            if (player.ins.dimension.is_base_dimension())
                base_place = value;
            else
                parallel_place = value;
        }
    }
    /// <summary>
    /// Units per second. Example: a skin multSum of 0.2 gives 1.2, an active speed skill with
    /// multiplier 1.5 raises it to 1.8, then the godmod multiplier applies.
    /// </summary>
    public float speed { get
        {
            return SPEED_BASE * speed_mult * godmod.ins.speed_mult;
        } }
    public float speed_mult
    {
        get
        {
            var ret = 1f + player.ins.skin.Get_Stat(data_skin.Type.ship).multSum;
            if (player.ins.skill.dic[data.ins.skill.speed].isOn)
                ret *= player.ins.skill.Get_mult_now(data.ins.skill.speed);
            return ret;
        }
    }
    /// <summary>
    /// A place is set but not reached yet; arrival snaps position onto place.position, so this
    /// comparison becomes exactly equal.
    /// </summary>
    public bool moving { get { return (place != null && (Vector2) place.position != (Vector2) position); } }
    public bool isHarbor { get { return place_now != null && place_now.type == data_place.Type.harbor; } }
    /// <summary>
    /// Exact float comparison, true only when the ship sits precisely on the default position, as
    /// it does after a load with no saved position or after reset_parallel_ship.
    /// </summary>
    public bool isStartPos { get { return position.x == data.ins.setting.default_position.x && position.y == data.ins.setting.default_position.y; } }
    public bool isOcean { get { return moving || place == null; } }
    public bool isUnFishable {get {
            // A non-null place_now guarantees that place is set, so the type reads cannot hit
            // null.
            return place_now != null && (place.type == data_place.Type.field ||
                                         place.type == data_place.Type.special ||
                                         place.type == data_place.Type.farm ||
                                         place.type == data_place.Type.monument ) ;} }
    /// <summary>
    /// True while sailing, or while stopped at a place that is unfishable or whose charge is not
    /// ready; false when idle at sea or at a ready fishable place.
    /// </summary>
    public bool isUseful
    {
        get
        {
            if (moving)
                return true;
            if (place != null)
            {
                if (isUnFishable) return true;
                if (!player.ins.place.Get_dic(place).charge_isReady) return true;
            }
            return false;
        }
    }
    public bool isPlace(data_place_element place)
    {
        return !moving && place == this.place;
    }
    public bool isType(data_place.Type type) { return !moving && place != null && place.type == type; }
    /// <summary>
    /// The place only once it has been reached; null while sailing or when no place is set.
    /// </summary>
    public data_place_element place_now { get { if (!moving && place != null) return place; else return null; } }
    public bool Entered_Fake_Base_Dimension { get { return player.ins.dimension.solid_current_dimension != 0 && game.ins.Is_Fighting_Legend; } }

    void Save()
    {
        Save_By_Dimension("base", base_position, base_place);
        Save_By_Dimension("parallel", parallel_position, parallel_place);
    }
    /// <summary>
    /// position is a parameter copy, so replacing a zero position changes only the saved value, not
    /// the field. No place is saved as an empty string, which Load turns back into null.
    /// </summary>
    void Save_By_Dimension(string key, ObscuredVector2 position, data_place_element place)
    {
        if (position == Vector2.zero)
            position = data.ins.setting.default_position;
        player.ins.json["ship"][key]["position"]["x"].AsFloat = position.x;
        player.ins.json["ship"][key]["position"]["y"].AsFloat = position.y;
        if (place != null)
            player.ins.json["ship"][key]["place"] = place.name;
        else
            player.ins.json["ship"][key]["place"] = string.Empty;
    }
    void Load()
    {
        Load_By_Dimension("base", ref base_position, ref base_place);
        Load_By_Dimension("parallel", ref parallel_position, ref parallel_place);
    }
    /// <summary>
    /// Missing position data falls back to the default position. A place name that is empty or not
    /// in the place dictionary leaves the place null, so the ship loads idle at sea.
    /// </summary>
    void Load_By_Dimension(string key, ref ObscuredVector2 pos_ref, ref data_place_element place_ref)
    {
        var pos = (Vector2)data.ins.setting.default_position;
        if(player.ins.json["ship"][key]["position"] != null)
        {
            pos.x = player.ins.json["ship"][key]["position"]["x"].AsFloat;
            pos.y = player.ins.json["ship"][key]["position"]["y"].AsFloat;
        }
        else
        {
            MyDebug.Log("Load Player ship pos / null, "+key);
        }
        pos_ref = pos;

        place_ref = null;
        string key_place = player.ins.json["ship"][key]["place"].Value;
        if (!string.IsNullOrEmpty(key_place) && data.ins.place.dic.ContainsKey(key_place) == true)
        {
            place_ref = data.ins.place.dic[key_place];
        }
    }
    /// <summary>
    /// Back to the default position with no place. A later portal landing there while dimension 1
    /// has no clears triggers the tutorial in On_Parallel_FirstArrive.
    /// </summary>
    public void reset_parallel_ship()
    {
        parallel_position = data.ins.setting.default_position;
        parallel_place = null;
    }
    /// <summary>
    /// Needs place to be set; Update_Move only reads it while moving.
    /// </summary>
    public float distance { get { return Vector2.Distance(place.position, position); } }

    void Update_Move()
    {
        if (moving)
        {
            // When the remaining distance is shorter than this frame's step, the ship snaps onto
            // the place through OnArrive instead of overshooting it. Example: speed 2 at a
            // deltaTime of 0.02 gives a step of 0.04.
            if (distance < speed * Time.deltaTime)
                OnArrive(place);
            else
            position = position + ((place.position - position).normalized * speed * Time.deltaTime);
        }
    }
    /// <summary>
    /// Shared by sailing arrival and place portals. It snaps the position, forces idle at the
    /// non-fishing place types and runs autosell at fields when automove has it on. Then it
    /// registers quest tasks, saves and refreshes the UI and place views.
    /// </summary>
    void OnArrive(data_place_element place)
    {
        position = place.position;

        if (place.type == data_place.Type.field ||
           place.type == data_place.Type.special ||
           place.type == data_place.Type.farm ||
           place.type == data_place.Type.monument)
        {
            addon.ins.setting.Vibrate_Play();
            game.ins.Force_Idle();
        }
        if (game.ins.automove.state_now != game_automove.State.off && 
            game.ins.automove.autoSell && 
            place.type == data_place.Type.field)
        {
            // An autosell charge is spent only when there is actually something to sell.
            if (player.ins.currency.autosell.Can_Use(1))
            {
                if (player.ins.inven.Can_SellAnyItems())
                {
                    player.ins.inven.Sell_All_Autosell(Vector3.zero, true);
                    player.ins.currency.autosell.Use(1);
                }
            }
        }

        player.ins.quest.Add_Task(place.name);
        player.ins.quest.Add_Quest_List(data.ins.quest.Get_Place_Quest_List(place));

        sound.ins.Play_Sfx("sfx_place_arrive");
        player.ins.Save();
        Refresher.UI.Invoke();
        Refresher.Place.Invoke();
    }
    /// <summary>
    /// Portal landing on a bare point: no place logic or quests, only the first-arrival tutorial
    /// check, sound, save and refresh.
    /// </summary>
    void OnArrivePoint(Vector2 target_point)
    {
        position = target_point;

        On_Parallel_FirstArrive(position);

        sound.ins.Play_Sfx("sfx_place_arrive");
        player.ins.Save();
        Refresher.UI.Invoke();
        Refresher.Place.Invoke();
    }

    private void On_Parallel_FirstArrive(Vector2 position)
    {
        // The tutorial shows only when the landing point is exactly the default position and
        // dimension 1 has never been cleared.
        if (position != (Vector2) data.ins.setting.default_position) return;
        if (player.ins.dimension.get_dimension_cleared_count(1) > 0) return;

        ui.ins.popup.Add_tutorial("tutorial_parallel");
    }

    /// <summary>
    /// Passing the current place takes the same-place branch of Set_Place. That clears the
    /// destination while the ship is still sailing and does nothing once it has arrived.
    /// </summary>
    public void UnSet_Place()
    {
        Set_Place(player.ins.ship.place);
    }

    public void Set_Place(data_place_element place_target)
    {
        Set_Place(place_target, false);
    }

    /// <summary>
    /// Manual calls stop automove, and automated callers pass isAuto true to keep it running. A
    /// null target is ignored. A new target becomes the destination, with a shot forced first when
    /// leaving an unfishable place. The same target while still away from it cancels the trip, and
    /// the ship stops at sea.
    /// </summary>
    public void Set_Place(data_place_element place_target, bool isAuto)
    {
        if(isAuto == false)
            game.ins.automove.Stop();
        if(place_target != null)
        {
            if (place != place_target)
            {
                if (isUnFishable) game.ins.Force_Shot();
                place = place_target;

                sound.ins.Play_Sfx("sfx_tic_pos");
                Refresher.UI.Invoke();
                Refresher.Place.Invoke();
            }
            else  // unset
            {
                if (position != place_target.position)
                {
                    place = null;
                    sound.ins.Play_Sfx("sfx_tic_pos");
                    Refresher.UI.Invoke();
                    Refresher.Place.Invoke();
                }
            }
        }
    }

    /// <summary>
    /// Picks how to reach a place. A zero-cost portal lands at once with no warning. A farm target
    /// with a ready charge uses the farm portal. Anything else sails there.
    /// </summary>
    public void SmartMove(data_place_element place_target)
    {
        if (place_target == null) return;
        if (place_target == place_now)
        {
            ui.ins.alert.alert("alert_place_ishere", true);
            return;
        }

        if (PortalManaCalculator.Get_Portal_needMana(place_now, place_target) <= 0)
        {
            Portal(place_target);
        }
        else if (place_target.type == data_place.Type.farm &&  player.ins.farm.portal_isReady)
        {
            Portal_farm();
        }
        else
        {
            Set_Place(place_target);
        }
    }
    /// <summary>
    /// Jumps to the place stored for the target dimension, or to its stored position when no place
    /// is stored there. Dimension 1 uses the parallel pair and any other value uses the base pair.
    /// Switching dimension is refused during a fight.
    /// </summary>
    public void Portal(int target_dimension)
    {
        if (game.ins.isFighting && target_dimension != player.ins.dimension.solid_current_dimension)
        {
            ui.ins.alert.alert("alert_cannot_portal_during_fight", true);
            return;
        }

        if (target_dimension == 1)
        {
            if (parallel_place == null)
                Portal(parallel_position, target_dimension);
            else
                Portal(parallel_place, target_dimension);
        }
        else
        {
            if (base_place == null)
                Portal(base_position, target_dimension);
            else
                Portal(base_place, target_dimension);
        }
    }
    public void Portal(data_place_element place_target, int target_dimension)
    {
        // A different dimension takes the dimension-switch path; the same dimension takes the
        // ordinary mana-cost portal.
        if (target_dimension != player.ins.dimension.solid_current_dimension)
            Portal_Dimension(place_target);
        else
            Portal(place_target);
    }
    public void Portal(Vector2 point_target, int target_dimension)
    {
        if (target_dimension != player.ins.dimension.solid_current_dimension)
            Portal_Dimension(point_target);
        else
            Portal(point_target);
    }
    public void Portal(data_place_element place_target)
    {
        // The cost is measured from place_now, which is null while sailing. The calculator then
        // skips the free-portal check and charges by distance from the ship's current position.
        var mana_need = PortalManaCalculator.Get_Portal_needMana(place_now, place_target);
        var on_arrive_action = new System.Action(() => { onArriveAction(place_target); });
        Portal(mana_need, on_arrive_action);
    }
    public void Portal(Vector2 point_target)
    {
        var mana_need = PortalManaCalculator.Get_Portal_needMana(position, point_target);
        var on_arrive_action = new System.Action(() => { onArriveAction(point_target); });
        Portal(mana_need, on_arrive_action);
    }
    /// <summary>
    /// The arrival action switches dimension first, so onArriveAction writes place and position
    /// into the new dimension's pair.
    /// </summary>
    public void Portal_Dimension(data_place_element place_target)
    {
        var mana_need = PortalManaCalculator.Get_Portal_needMana_For_Dimension_Switch();
        var on_arrive_action = new System.Action(() => {
            player.ins.dimension.switch_dimension();
            onArriveAction(place_target);
        });
        Portal_Dimension(mana_need, on_arrive_action);
    }
    public void Portal_Dimension(Vector2 point_target)
    {
        var mana_need = PortalManaCalculator.Get_Portal_needMana_For_Dimension_Switch();
        var on_arrive_action = new System.Action(() => {
            player.ins.dimension.switch_dimension();
            onArriveAction(point_target);
            Refresher.UI.Invoke();
        });

        Portal_Dimension(mana_need, on_arrive_action);
    }

    void Portal(int mana_need, System.Action on_arrive_action)
    {
        var onClickContinue = new System.Action(() => {
            onPortalWarningClickContinue(mana_need, false, on_arrive_action);
        });
        // A zero cost skips the dialog and continues immediately.
        var show_warning = mana_need > 0;
        Show_Portal_Warning(onClickContinue, "warning_portal", show_warning, mana_need);
    }
    /// <summary>
    /// A dimension switch always shows a warning, worded by the direction of travel. On success, an
    /// unfinished trip in the dimension being left is cancelled, because the switch itself happens
    /// later inside the coroutine. Idle is forced as well.
    /// </summary>
    void Portal_Dimension(int mana_need, System.Action on_arrive_action)
    {
        var onClickContinue = new System.Action(() => {
            var success = onPortalWarningClickContinue(mana_need, true, on_arrive_action);
            if (success) {
                if (moving) place = null;
                game.ins.Force_Idle();
            }
        });
        if (player.ins.dimension.is_base_dimension())
            Show_Portal_Warning(onClickContinue, "warning_dimension_enter", true, mana_need);
        else
            Show_Portal_Warning(onClickContinue, "warning_dimension_return", true, mana_need);
    }

    /// <summary>
    /// Uses the farm's own portal charge instead of mana. The warning always shows, and the charge
    /// is spent on continue.
    /// </summary>
    public void Portal_farm()
    {
        if (!player.ins.farm.portal_isReady)
        {
            ui.ins.alert.alert("alert_no_charge", true);
            return;
        }

        var on_arrive_action = new System.Action(() => {
            onArriveAction(player.ins.place.farm.place);
        });

        var onClickContinue = new System.Action(() => {
            onPortalWarningClickContinue_Farm(on_arrive_action);
        });
        Show_Portal_Warning(onClickContinue, "warning_portal_farm", true, 0);
    }

    /// <summary>
    /// With show_warning false, the continue action runs at once and no dialog appears.
    /// </summary>
    void Show_Portal_Warning(System.Action onClickContinue, string warning_text_id, bool show_warning=false, int opt_mana_need = 0)
    {
        if(show_warning)
        {
            ui.ins.warning.Add(warning_text_id, "continue", "cancel", onClickContinue, opt_mana_need);
        }
        else
        {
            onClickContinue();
        }
    }

    /// <summary>
    /// Returns false with nothing changed while a portal is running, for a dimension switch during
    /// a fight, or when mana plus potions cannot cover the cost. Missing mana is bought with
    /// potions. Example: cost 50, mana 20 and 25 mana per potion leave a deficit of 30, so
    /// ceil(1.2)=2 potions are used and mana rises to 70. The cost itself is taken later, in
    /// preparePortal.
    /// </summary>
    bool onPortalWarningClickContinue(int mana_need, bool changing_dimension, System.Action on_arrive_action)
    {
        if (cor_portal != null) return false;

        if (game.ins.isFighting) {
            if (changing_dimension) {
                ui.ins.alert.alert("alert_cannot_portal_during_fight", true);
                return false;
            }
        }
        if (!player.ins.currency.mana.Can_Use(mana_need))
        {
            var mana_deficiency = (double)mana_need - player.ins.currency.mana.num;
            var potion_need = System.Math.Ceiling(mana_deficiency / data.ins.setting.skill_potion_mana);
            if (!player.ins.currency.potion.Can_Use(potion_need)) { ui.ins.alert.alert("alert_no_potion", true); return false; }

            player.ins.currency.potion.Use(potion_need);
            player.ins.currency.mana.Add(data.ins.setting.skill_potion_mana * potion_need);
            sound.ins.Play_Sfx("sfx_drink");
        }

        cam.ins.Set_Mod(cam.mode.main);
        // Storing the coroutine before starting it makes later requests hit the cor_portal guard
        // until wrapupPortal clears it.
        cor_portal = IE_Portal(on_arrive_action, mana_need);
        StartCoroutine(cor_portal);
        return true;
    }
    bool onPortalWarningClickContinue_Farm(System.Action on_arrive_action)
    {
        if (cor_portal != null) return false;

        cam.ins.Set_Mod(cam.mode.main);

        player.ins.farm.portal_use();
        cor_portal = IE_Portal(on_arrive_action);
        StartCoroutine(cor_portal);
        return true;
    }

    /// <summary>
    /// Spends mana and stops automove, fades to black over about a second, waits 2 s, lands through
    /// the arrival action, waits 4 s, fades back and releases cor_portal. No other portal can start
    /// during these roughly 8 seconds.
    /// </summary>
    IEnumerator IE_Portal(System.Action onArriveAction, int mana_need = 0)
    {
        preparePortal(mana_need);
        yield return StartCoroutine(fadeOut());

        yield return new WaitForSeconds(2f);
        onArriveAction();

        yield return new WaitForSeconds(4f);
        yield return StartCoroutine(fadeIn());
        wrapupPortal();
    }

    /// <summary>
    /// Farm portals pass zero here, so they spend no mana.
    /// </summary>
    private void preparePortal(int mana_need)
    {
        player.ins.currency.mana.Use(mana_need);
        game.ins.automove.Stop();
        sound.ins.Play_Sfx("sfx_fx_skill");
    }

    private void onArriveAction(data_place_element target)
    {
        // Makes the target the current place before arrival, so OnArrive and place_now see it.
        // Set_Place with isAuto false also stops automove.
        if (target != place)
        {
            Set_Place(target, false);
        }
        OnArrive(target);
    }
    private void onArriveAction(Vector2 target)
    {
        OnArrivePoint(target);
    }

    private void wrapupPortal()
    {
        cor_portal = null;
    }

    System.Collections.IEnumerator cor_portal;

    /// <summary>
    /// Alpha rises from 0 to 1 as action_delta counts down one second of frame time. The last frame
    /// can overshoot, so alpha is pinned to exactly 1 after the loop.
    /// </summary>
    IEnumerator fadeOut()
    {
        var img = ui.ins.loading.Panel_Fader.GetComponent<Image>();
        img.gameObject.SetActive(true);
        var color = new Color(0, 0, 0, 0);
        var action_delta = 1f;
        while (action_delta > 0)
        {
            action_delta -= Time.deltaTime;
            color.a = 1f - action_delta;
            img.color = color;
            yield return null;
        }
        img.color = new Color(0, 0, 0, 1);
    }
    /// <summary>
    /// Mirror of fadeOut: alpha falls from 1 to 0, then the fader panel is hidden so it stops
    /// covering the screen.
    /// </summary>
    IEnumerator fadeIn()
    {
        var img = ui.ins.loading.Panel_Fader.GetComponent<Image>();
        var action_delta = 1f;
        var color = new Color(0, 0, 0, 0);
        while (action_delta > 0)
        {
            action_delta -= Time.deltaTime;
            color.a = action_delta;
            img.color = color;
            yield return null;
        }
        img.color = new Color(0, 0, 0, 0);
        img.gameObject.SetActive(false);
    }
}
