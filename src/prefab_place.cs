/*
 * Drives the in-world behaviour of several place prefabs, each a Unity component that reads shared
 * player state through player.ins and redraws when the Refresher events fire. Components subscribe
 * in OnEnable and unsubscribe in OnDisable, so they redraw only while active. The farm swaps skin
 * prefabs and shows a gold gauge, the legend and monument components price and run level upgrades,
 * the NPC cycles a speech bubble, and two mini-games spin a wheel or run a timed tap round. Both
 * mini-games spend one charge of their place element when a round ends and pay mastery scaled by
 * craft level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Candlelight.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Shows one instantiated skin prefab per data_farm.Type under a matching anchor child, plus a gold
/// reward gauge with a collect button.
/// </summary>
public class prefab_place_farm_000 : MonoBehaviour
{
    /// <summary>
    /// Built lazily on first use. Each enum value needs a child whose name equals its ToString(),
    /// because Refresh_Skin parents that type's skin under it.
    /// </summary>
    private Dictionary<data_farm.Type,Transform> _farm_parent = null;
    private Dictionary<data_farm.Type,Transform> farm_parent{
        get{
            if(_farm_parent == null){
                _farm_parent = new Dictionary<data_farm.Type, Transform>();
                foreach (data_farm.Type type_tmp in Enum.GetValues (typeof(data_farm.Type))) {
                    _farm_parent.Add (type_tmp, transform.FindChild (type_tmp.ToString ()));
                }
            }
            return _farm_parent;
        }
    }
    /// <summary>
    /// Holds the current skin instance per type. The instance's GameObject name records the
    /// selected skin name, so Refresh_Skin can tell when the selection has changed.
    /// </summary>
    private Dictionary<data_farm.Type, GameObject> farm_prefab = new Dictionary<data_farm.Type, GameObject>();

    public ui_button button_gold;
    public Image img_gold_fill;
    public Text text_gold_fill_left;
    public Transform pos_gold_effect;

    void OnEnable()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
        Refresher.Sec.AddListener(Refresh_Sec);

        // Draws at once only when player data is loaded; otherwise the first draw comes from the
        // next Skin or Sec event.
        if (player.isLoaded) {
            Refresh_Skin ();
            Refresh_Sec ();
        }
    }
    void OnDisable()
    {
        Refresher.Skin.RemoveListener(Refresh_Skin);
        Refresher.Sec.RemoveListener(Refresh_Sec);
    }


    void Refresh_Skin ()
    {
        foreach (data_farm.Type type_tmp in Enum.GetValues (typeof(data_farm.Type))) {
            string name_src = player.ins.farm.Get_selected_name (type_tmp);
            // Seeds a null slot the first time a type is seen, so the indexer below never throws.
            if (!farm_prefab.ContainsKey (type_tmp))
                farm_prefab.Add (type_tmp, null);
            // Rebuilds only when there is no instance or its name differs. For example, if the
            // selection changes from A to B, the A instance is destroyed and a fresh copy of B's
            // prefab takes its place.
            if (farm_prefab [type_tmp] == null || farm_prefab [type_tmp].name != name_src) {    
                if (farm_prefab [type_tmp] != null) {
                    Destroy (farm_prefab [type_tmp]);
                }
                farm_prefab [type_tmp] = Instantiate (player.ins.farm.Get_selected_prefab (type_tmp));
                // Renaming drops the "(Clone)" suffix that Instantiate adds, so the next name
                // comparison matches and the skin is not rebuilt every refresh.
                farm_prefab [type_tmp].name = name_src;
                farm_prefab [type_tmp].transform.SetParent (farm_parent [type_tmp]);
                // Zeroed after SetParent so the skin sits on its anchor child's origin.
                farm_prefab [type_tmp].transform.localPosition = Vector3.zero;
            }
        }
    }

    void Refresh_Sec ()
    {
        bool can_get = player.ins.farm.reward_canGet;
        button_gold.interactable = can_get;

        // reward_time_need counts the seconds still left until storage is full. With now = 1800
        // and max = 3600 the gauge is half full and the text comes from sec_toTime(1800); now at
        // or below 0 shows Max.
        double now = player.ins.farm.reward_time_need;
        double max = player.ins.farm.reward_time_max;
        // The fill grows as gold is stored; reward_time_max must be nonzero, or the fill becomes
        // NaN or infinity.
        img_gold_fill.fillAmount = (float)(1 - now / max);
        if (now <= 0)
            text_gold_fill_left.text = "Max";
        else
            text_gold_fill_left.text = stringFormat.sec_toTime ((int)now);
    }

    public void Click_gold ()
    {
        if (!player.ins.farm.reward_canGet)
            return;
        // Passes the gold effect anchor to Get_reward, then fires Refresher.UI so other listeners
        // redraw the changed currency.
        player.ins.farm.Get_reward (pos_gold_effect.position);
        Refresher.UI.Invoke ();
    }
}

/// <summary>
/// Tapping this place opens the window with the key win_skinrank.
/// </summary>
public class prefab_place_harbor_003 : MonoBehaviour
{
    public void OnClick ()
    {
        ui.ins.window.Open ("win_skinrank");
    }
}
/// <summary>
/// Runs the legend place. It plays ambient rain and sound while this is the player's current legend
/// place, shows level pips, and drives an upgrade button. Below the level cap the button spends
/// normal currency after a four-second animation; past the essence level it triggers the legend
/// upgrade.
/// </summary>
public class prefab_place_legend : MonoBehaviour
{
    /// <summary>
    /// Horizontal distance from x = 0 at which the ambient volume reaches zero.
    /// </summary>
    public float distance_max;
    public AudioSource audiosource;
    public ParticleSystem particle_rain;

    public data_place_element place;

    public GameObject obj_legend_upgrade;
    public Text text_info;
    public Text text_price;
    public Button button_upgrade;
    public Animator myAnim;
    public GameObject[] obj_lv;

    void OnEnable ()
    {
        Refresher.UI.AddListener(Refresh_UI);
        Refresh_UI ();
    }
    void OnDisable ()
    {
        Refresher.UI.RemoveListener(Refresh_UI);
        // Disabling stops the upgrade coroutine, so taps must not stay blocked by it.
        cor = null;
    }
    void Update ()
    {
        bool isIn = (player.ins.place.place_legend == place);
        if (isIn) {
            // Volume falls linearly with distance from x = 0 and peaks at 0.6. With distance_max
            // 10 and x = 5, volume is (10 - 5) / 10 * 0.6 = 0.3.
            audiosource.volume = (distance_max - Mathf.Abs ( transform.position.x ) ) / distance_max * 0.6f;
            // Checks the particle state first, so Play and Stop are not called again every frame.
            if (particle_rain.isStopped)
                particle_rain.Play ();
        } else {
            audiosource.volume = 0;
            if (particle_rain.isPlaying)
                particle_rain.Stop ();
        }
    }
    void Refresh_UI ()
    {
        player_place_element data = player.ins.place.dic[place.name];
        // Lights the first lv_now pips: lv_now 3 activates indices 0 to 2 and hides the rest.
        for (int i = 0, length = obj_lv.Length; i < length; i++) {
            obj_lv [i].SetActive (i < data.lv_now);
        }

        // Hides the button while the character's base rank is below the essence element's rank.
        // The early return leaves the info text, price and marker untouched.
        if(player.ins.character.base_rank < player.ins.currency.essence.element.rank){
            button_upgrade.gameObject.SetActive(false);
            return;
        }



        // Upgrading is hidden during these game states, and the return again skips the text and
        // price updates below.
        if (game.ins.state_now == game.state.found
            || game.ins.state_now == game.state.fight
            || game.ins.state_now == game.state.initiate
            || game.ins.state_now == game.state.fightDone
        ) {
            button_upgrade.gameObject.SetActive(false);
            return;
        } else {
            button_upgrade.gameObject.SetActive(true);
        }

        // The marker shows only when a legend upgrade is flagged and this is the current legend
        // place.
        obj_legend_upgrade.SetActive (player.ins.place.place_legend_upgrade && (player.ins.place.place_legend == place));

        text_info.text = data.Get_Stat_Info ();
        // There are three cases. Below the current cap, the next level is priced in its own
        // currency. At or above LEGEND_ESSENCE_LV on the current legend place with no legend
        // upgrade pending, LEGEND_ESSENCE_NUM essence is shown. Otherwise the button is locked.
        // OnClick follows the same order of checks.
        if (data.lv < place.upgrade_manager.lv_max_now) {
            button_upgrade.interactable = true;
            var price = data.Upgrade_need;
            text_price.text = string.Format ("{0} ×{1}", price.currency.quad, price.num);
        } else if (data.lv >= player_place.LEGEND_ESSENCE_LV && (player.ins.place.place_legend == place) && !player.ins.place.place_legend_upgrade) {
			button_upgrade.interactable = true;
			text_price.text = string.Format ("{0} ×{1}", player.ins.currency.essence.element.quad, player_place.LEGEND_ESSENCE_NUM);
		} else {
            button_upgrade.interactable = false;
            text_price.text = string.Format ("<quad class=\"locked\">");
        }
    }

    public void OnClick ()
    {
		// A running upgrade animation blocks new taps until IE_Upgrade or OnDisable clears cor.
		if(cor != null)
			return;

        player_place_element data = player.ins.place.dic[place.name];
        var price = data.Upgrade_need;
        if (data.lv < place.upgrade_manager.lv_max_now) {
            // The confirm dialog shows the price and the amount owned. Upgrade runs only on
            // continue, and it checks funds again then.
            ui.ins.warning.Add ("warning_place_upgrade", "continue", "cancel",
            () => {
                Upgrade ();
            }, price.toStringFormat(), price.currency.toStringFormat(player.ins.currency.Get_dic(price.currency.name).num)
            );
        } else if (data.lv < player_place.LEGEND_ESSENCE_LV){
            ui.ins.alert.alert ("alert_place_upgrade_fail", true);
        } else if (player.ins.place.place_legend == place && !player.ins.place.place_legend_upgrade){
            // The essence upgrade runs at once, with no confirmation or animation.
            player.ins.place.Upgrade_Legend ();
        }
    }


	/// <summary>
	/// Non-null only while IE_Upgrade is running; OnClick uses it as a lock.
	/// </summary>
	private Coroutine cor;
    void Upgrade ()
    {
        player_place_element data = player.ins.place.dic [place.name];
        var price = data.Upgrade_need;
        // Only checks affordability; the level change itself waits until the animation ends.
        if (!player.ins.currency.Can_Use (price)) {
            ui.ins.alert.alert ("alert_no_currency", true);
            return;
        }

		// Stopping the previous coroutine keeps two timers from both reaching data.Upgrade.
		if(cor != null)
			StopCoroutine(cor);
		cor = StartCoroutine (IE_Upgrade ());
    }

	IEnumerator IE_Upgrade ()
	{
		var data = player.ins.place.dic [place.name];
        button_upgrade.interactable = false;
		myAnim.SetTrigger ("upgrade");

		// The level rises only after the four-second animation. Disabling the object during the
		// wait stops the coroutine, so no upgrade happens.
		yield return new WaitForSeconds (4);
		data.Upgrade ();
        button_upgrade.interactable = true;
		// Broadcasts so this component and other UI listeners redraw the new level.
		Refresher.UI.Invoke ();

		cor = null;

	}



}

/// <summary>
/// Shows a place's level, stats and upgrade price, and upgrades it after a confirm dialog, with a
/// sound and particles.
/// </summary>
public class prefab_place_monument : MonoBehaviour
{
    public Text text_lv;
    public Text text_info;
    public Text text_price;
    public Button button_upgrade;
    public data_place_element place;

    public ParticleSystem particle_upgrade;

    void OnEnable()
    {
        Refresher.UI.AddListener(Refresh);
        Refresh ();
    }
    void OnDisable()
    {
        Refresher.UI.RemoveListener(Refresh);
    }


    void Refresh ()
    {
        player_place_element data = player.ins.place.dic[place.name];
        text_lv.text = data.lv.ToString ();
        text_info.text = data.Get_Stat_Info ();
        // Below the cap the price goes through bigNum_toString for large amounts; at the cap the
        // locked icon replaces it.
        if (data.lv < place.upgrade_manager.lv_max_now) {
            var price = data.Upgrade_need;
            text_price.text = string.Format ("{0} ×{1}", price.currency.quad, stringFormat.bigNum_toString(price.num));
        } else {
            text_price.text = stringFormat.get_quad("locked");
        }
    }
    public void OnClick ()
    {
        player_place_element data = player.ins.place.dic[place.name];
        var price = data.Upgrade_need;
        if (data.lv < place.upgrade_manager.lv_max_now) {
            ui.ins.warning.Add ("warning_place_upgrade", "continue", "cancel",
            () => {
                Upgrade ();
            }, price.toStringFormat(), price.currency.toStringFormat(player.ins.currency.Get_dic(price.currency.name).num)
            );
        } else {
            ui.ins.alert.alert ("alert_place_upgrade_fail", true);
            return;
        }
    }

    /// <summary>
    /// Checks the cap and funds again, because this runs later from the dialog callback.
    /// </summary>
    public void Upgrade ()
    {
        player_place_element data = player.ins.place.dic [place.name];
        var price = data.Upgrade_need;
        if (data.lv >= place.upgrade_manager.lv_max_now) {
            ui.ins.alert.alert ("alert_place_upgrade_fail", true);
            return;
        }

        if (!player.ins.currency.Can_Use (price)) {
            ui.ins.alert.alert ("alert_no_currency", true);
            return;
        }

        sound.ins.Play_Sfx ("sfx_fx_skill");
        particle_upgrade.Play();

        // Effects play before the level change, then Refresher.UI redraws this component and other
        // listeners.
        data.Upgrade ();
        Refresher.UI.Invoke ();
    }
}

//최근, 다른 NPC 마냥 랜덤 대사 처리했습니다
public class prefab_place_npc : MonoBehaviour
{
    /// <summary>
    /// Source of the rank-based dialogue keys.
    /// </summary>
    public data_npc_element npc;
    /// <summary>
    /// Rank that the cached list was built for.
    /// </summary>
    private int rank_now;
    private List<string> _dialogues;
    private List<string> dialogues {
        get{
            // Rebuilds on first use and whenever the character rank changes, so the bubble follows
            // rank-ups without a re-enable.
            if (_dialogues == null || rank_now != (int)player.ins.character.rank ) {
                _dialogues = npc.get_dialogues_by_rank ((int)player.ins.character.rank);
                rank_now = (int)player.ins.character.rank;
            }
            return _dialogues;
        }
    }

    public Transform parent_dialogue;
    public Text text_dialogue;

    private Coroutine cor;
    void OnEnable ()
    {
        // This starts on each enable and is never stopped; disabling the object ends it, and
        // re-enabling starts it again.
        cor = StartCoroutine (IE_dialogue());
    }
    IEnumerator IE_dialogue ()
    {
        parent_dialogue.localScale = Vector3.zero;
        while (true) {
            // Picks a random key each cycle. The int overload of Random.Range excludes its upper
            // bound, so indices run from 0 to Count - 1.
            text_dialogue.text = stringFormat.get_language (dialogues [UnityEngine.Random.Range (0, dialogues.Count)]);
            float check_cur = 0;

            //true
            while (check_cur < 1) {
                yield return null;
                // Eases toward 1 with t = 10 · deltaTime. At 60 fps each frame closes about a
                // sixth of the remaining gap, and the snap above 0.999 ends an approach that would
                // otherwise never reach 1.
                check_cur = Mathf.Clamp01 (Mathf.Lerp (check_cur, 1, Time.deltaTime * 10));
                if (check_cur > 0.999f)
                    check_cur = 1;
                parent_dialogue.localScale = Vector3.one * check_cur;
            }
            // One cycle grows the bubble in, holds it for 6 s, shrinks it out, pauses 3 s, then
            // shows a new line.
            yield return new WaitForSeconds (6);
            //false
            while (0 < check_cur) {
                yield return null;
                check_cur = Mathf.Clamp01 (Mathf.Lerp (check_cur, 0, Time.deltaTime * 10));
                if (check_cur < 0.001f)
                    check_cur = 0;
                parent_dialogue.localScale = Vector3.one * check_cur;
            }
            yield return new WaitForSeconds (3);
        }
    }
}
/// <summary>
/// Wheel mini-game: a tap spins circle to a stored angle plus extra full turns, then pays mastery
/// from the score sector where it lands.
/// </summary>
public class prefab_place_special_000 : MonoBehaviour
{
    public Transform circle;
    /// <summary>
    /// Score per equal wheel sector, indexed from angle 0 upward.
    /// </summary>
    public int[] scores;
    /// <summary>
    /// Number of extra full turns added to the target angle.
    /// </summary>
    public float move_round_mult;
    /// <summary>
    /// Larger values slow the eased spin.
    /// </summary>
    public float move_speed_div;
    /// <summary>
    /// Smallest per-frame step in degrees, and also the snap distance to the target.
    /// </summary>
    public float move_speed_min;

    private player_place_element _myplace;
    private player_place_element myPlace {
        get{ if (_myplace == null) {
                _myplace = player.ins.place.dic ["place_special_000"];
            }
            return _myplace;
        }
    }

    /// <summary>
    /// Blocks new spins while IE_Run is active and blanks the timer text.
    /// </summary>
    private bool isRunning;
    public HyperText text_time;
    private int time_left;
    public enum State{
        idle,
        running
    }

    public void Run ()
    {
        if (isRunning)
            return;
        if (!player.isLoaded)
            return;


        // A spin needs a ready charge; the charge is only used at the end of IE_Run.
        if (!myPlace.charge_isReady) {
            ui.ins.alert.alert ("alert_no_charge", true);
            return;
        }

        // The landing angle is known before the spin starts: it is the place's stored rand,
        // truncated to int.
        StartCoroutine (IE_Run ((int)myPlace.rand));
    }

    IEnumerator IE_Run (float target)
    {
        isRunning = true;
        Refresh_Sec ();

        Vector3 targetPos = circle.localEulerAngles;
        // The start is reduced into one turn, so the distance travelled is set by the target and
        // the extra rounds.
        float cur_tmp = targetPos.z % 360;
        target += 360 * move_round_mult;
        sound.ins.Play_Sfx("sfx_swing_down");
        float audioCount = 0;
        // Each frame eases toward the target, enforces a step of at least move_speed_min without
        // overshooting, ticks a sound every 30 degrees and snaps once within move_speed_min. Those
        // snaps are what let the exact inequality end the loop.
        while (cur_tmp != target) {
            float past = cur_tmp; 
            // With move_speed_div 2 at 60 fps, t is about 0.0083, so from 0 toward 1800 the first
            // step is about 15 degrees.
            cur_tmp = Mathf.Lerp (past , target, Time.deltaTime / move_speed_div);
            if (cur_tmp - past < move_speed_min)
                cur_tmp = past + Mathf.Min (target - past, move_speed_min);
            audioCount += cur_tmp - past;
            if (audioCount > 30) {
                sound.ins.Play_Sfx ("sfx_tic_pos");
                audioCount = 0;
            }
            if (Mathf.Abs (cur_tmp - target) < move_speed_min)
                cur_tmp = target;
            targetPos.z = cur_tmp;
            circle.localEulerAngles = targetPos;
            yield return null;
        }
        sound.ins.Play_Sfx ("sfx_fx_event");
        // Finds the sector from the final angle. With 8 scores each sector spans 360 / 8 = 45
        // degrees, so a target of 1000 gives 1000 % 360 = 280 and index 280 / 45 = 6.
        int index = (int) ( Mathf.Abs (target) % 360 / ( 360 / scores.Length));
        // Payout grows linearly with craft level: score 100, craft_lv 3 and mult 0.1 give 100 *
        // 1.3 = 130.
        double value = scores [index] * (1 + myPlace.craft_lv * (myPlace.craft as data_craft_element_special).mult);
        ui.ins.alert.alert ("alert_currency_get", false, data.ins.currecny.mastery.toStringFormat(value));
        player.ins.currency.mastery.Add(value, circle.position);

        player.ins.record.Add_num ("record_place_special_000", 1);
        // Spends the charge, stores the next landing angle with bounds 0 and 360, and saves, so
        // the next spin's result is already fixed.
        myPlace.Use_charge ();
        myPlace.Set_Rand_int (0, 360);
        player.ins.Save ();
        Refresher.UI.Invoke ();
        isRunning = false;
    }


    void OnEnable()
    {
        Refresher.Sec.AddListener (Refresh_Sec);
        Refresh_Sec ();
    }
    void OnDisable()
    {
        Refresher.Sec.RemoveListener (Refresh_Sec);
        // Disabling stops a spin before its end, where isRunning is cleared.
        isRunning = false;
    }

    void Refresh_Sec ()
    {
        // Shows the countdown while recharging. Once ready, it shows blank during a spin and Ready
        // otherwise.
        time_left = myPlace.charge_time_left;
        if (time_left > 0) {
            text_time.text =  stringFormat.sec_toTime (time_left);
        } else {
            if (isRunning) {
                text_time.text = string.Empty;
            } else {
                text_time.text = string.Empty;
                text_time.text =  "Ready";
            }
        }
    }




    public void Help ()
    {
        ui.ins.popup.Add_tutorial("tutorial_special_000");
    }
}

/// <summary>
/// Timed tap mini-game. A random schedule of mole appearances is released across the round onto
/// free cells, each tap adds that mole type's score, and the final score pays mastery.
/// </summary>
public class prefab_place_special_001 : MonoBehaviour
{
    private player_place_element _myplace;
    public player_place_element myPlace {
        get{ if (_myplace == null) {
                _myplace = player.ins.place.dic ["place_special_001"];
            }
            return _myplace;
        }
    }

    public prefab_place_special_001_cell[] cells;
    public prefab_place_special_001_time timer_text;
    public HyperText text_score;

    /// <summary>
    /// ObscuredTypes from the anti-cheat library keep the round state masked in memory.
    /// </summary>
    private ObscuredBool playing;
    private ObscuredFloat play_time_count;
    private ObscuredFloat play_turn_max;
    private ObscuredInt play_score;
    [Serializable]
    public struct mole_type{
        public ObscuredInt num;
        public ObscuredInt score;
    }
    public mole_type[] mole_types;
    /// <summary>
    /// Turn numbers are drawn from 0 to total_turns - 1.
    /// </summary>
    public ObscuredInt total_turns;
    public ObscuredFloat total_play_time;



    IEnumerator IE_Play ()
    {
        // The sequence is a 2 s ready/start intro, the timed round, 1 s of grace, stopping the
        // cells, spending the charge, a 3 s finish, then the score, reward and save.
        playing = true;
        // Alerts and balloons stay paused for the whole round. The balloon pause is lifted at the
        // end of the coroutine, or by OnDisable with the alert pause.
        ui.ins.alert.pause = true;
        game.ins.balloon.pause = true;
        var order = Get_Keymap ();

        play_time_count = 0;
        // The last scheduled turn maps to the end of the round. With total_play_time 30 and a last
        // turn of 60, each turn lasts 0.5 s.
        play_turn_max = order.Last ().turn;
        play_score = 0;
        timer_text.Set_timer_text (true, (int)total_play_time);
        text_score.text = stringFormat.get_language ("ready");
        yield return new WaitForSeconds (1);
        text_score.text = stringFormat.get_language ("start");
        sound.ins.Play_Sfx ("sfx_fx_bell");
        yield return new WaitForSeconds (1);

        sound.ins.Play_Channel ("special_001", "bgm_special", true, sound.group_type.bgm);

        text_score.text = "0";
        float turn_time = total_play_time / play_turn_max;
        while (total_play_time > play_time_count) {
            yield return null;
            play_time_count += Time.deltaTime; 
            timer_text.Set_timer_text (true, (int)(total_play_time - play_time_count));
            // At most one scheduled appearance is released per frame, so appearances sharing a
            // turn come out on consecutive frames. If no cell is free, the appearance is dropped.
            if (order.Count > 0 && order [0].turn * turn_time <= play_time_count) {
                var cell_tmp = cells.Where (s => !s.isPlaying).ToList ();
                if (cell_tmp.Count > 0) {
                    int index_tmp = UnityEngine.Random.Range (0, cell_tmp.Count);
                    cell_tmp [index_tmp].Play (order [0].type);
                }
                order.RemoveAt (0);
            }
        }
        yield return new WaitForSeconds (1);
        foreach (var cell_tmp in cells) {
            cell_tmp.Stop ();
        }
        sound.ins.Stop_Channel ("special_001");

        // The charge is spent only after the round completes; disabling the object earlier stops
        // the coroutine and leaves the charge unspent.
        myPlace.Use_charge ();
        text_score.text = stringFormat.get_language ("finish");
        sound.ins.Play_Sfx ("sfx_fx_event");
        yield return new WaitForSeconds (3);
        text_score.text = stringFormat.get_language ("score") + " : " + play_score.ToString ();

        player.ins.record.Add_num ("record_place_special_001", 1);

        // Uses the same craft scaling as the wheel game: 40 points at craft_lv 2 with mult 0.5 pay
        // 80.
        double score_final = play_score * (1 + myPlace.craft_lv * (myPlace.craft as data_craft_element_special).mult);
        ui.ins.alert.pause = false;
        ui.ins.alert.alert ("alert_currency_get", false, data.ins.currecny.mastery.toStringFormat(score_final));
        player.ins.currency.mastery.Add(score_final,  text_score.transform.position);
        Refresher.UI.Invoke ();
        yield return new WaitForSeconds(2);

        playing = false;
        game.ins.balloon.pause = false;
        player.ins.Save ();
        Refresh_Sec ();
        addon.ins.admob_interstitial.ShowInterstitial();
    }

    /// <summary>
    /// Builds one entry per mole of each type with a random turn, sorts by turn, and shifts so the
    /// earliest is turn 0: turns 4, 7 and 9 become 0, 3 and 5.
    /// </summary>
    List<Keymap> Get_Keymap ()
    {
        List<Keymap> keymaps_output = new List<Keymap> ();
        for (int i = 0, length = mole_types.Length; i < length; i++) {
            for (int j = 0; j < mole_types [i].num; j++) {
                keymaps_output.Add (new Keymap (UnityEngine.Random.Range (0, total_turns), i));
            }
        }
        keymaps_output = keymaps_output.OrderBy (s => s.turn).ToList ();
        int count_tmp = keymaps_output.Count;
        int turn_start_tmp = keymaps_output [0].turn;
        for (int i = 0; i < count_tmp; i++) {
            keymaps_output [i].turn -= turn_start_tmp;
        }
        return keymaps_output;
    }
    /// <summary>
    /// Kept mutable so turns can be shifted in place.
    /// </summary>
    private class Keymap{
        public int turn;
        public int type;
        public Keymap (int turn, int type)
        {
            this.turn = turn;
            this.type = type;
        }
    }


    void OnEnable()
    {
        Refresher.Sec.AddListener (Refresh_Sec);
        Refresh_Sec ();
    }
    void OnDisable()
    {
        sound.ins.Stop_Channel ("special_001");
        Refresher.Sec.RemoveListener (Refresh_Sec);
        ui.ins.alert.pause = false;
        // Nor does it reach its own end of the round, so the balloons and the start button are freed
        // here.
        game.ins.balloon.pause = false;
        playing = false;
    }

    /// <summary>
    /// Skipped during a round, so the live score and timer are not overwritten.
    /// </summary>
    void Refresh_Sec ()
    {
        if (playing)
            return;
        int time_left = myPlace.charge_time_left;
        if (time_left > 0) {
            text_score.text = stringFormat.get_language ("waiting");
        } else {
            text_score.text = string.Empty;
        }
        timer_text.Set_timer_text (playing, time_left);
    }

    public void button_start ()
    {
        if (playing)
            return;
        if (!myPlace.charge_isReady)
            return;
        StartCoroutine (IE_Play ());
    }

    public void button_help ()
    {
        if (playing)
            return;
        ui.ins.popup.Add_tutorial("tutorial_special_001");

    }

    /// <summary>
    /// Ignores taps outside a round or on idle cells. The score comes from the cell's current type
    /// before Click is called.
    /// </summary>
    public void button_cell (int no)
    {
        if (!playing)
            return;
        if (!cells [no].isPlaying)
            return;
        play_score += mole_types [cells [no].type].score;
        if (play_score <= 0)
            play_score = 0;
        text_score.text = play_score.ToString ();
        cells [no].Click ();
    }

}
