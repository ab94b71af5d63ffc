/*
 * Runs a tappable balloon that appears periodically and pays gold and exp, or mana. IE_Play loops
 * forever: it waits for the player to load, the game to start and base_rank to reach 1, then waits
 * COOLTIME seconds. It then picks a reward kind, roams between random x positions for about
 * TIME_ROAM seconds and flies to pos_end before disabling itself. Reward, triggered by a tap or by
 * the cooltime_auto meter in Update, pays out and sets the state to disabled, which ends the
 * movement loops early. Each Initiate event restarts the coroutine.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class game_balloon : MonoBehaviour, IPointerDownHandler
{
    public Animator myAnim;
    public GameObject[] icons;
    public Transform pos_effect;
    public BoxCollider myCollider;
    Vector3 pos_target;

    public float pos_start;
    public float pos_end;
    float speed = 0.5f;
    public float pos_roam_min;
    public float pos_roam_max;

    public bool pause;
    public const float COOLTIME = 40f;
    public const float TIME_ROAM = 60f;
    public enum State
    {
        gold = 0,
        mana = 1,
        disabled = 2,
    }
    /// <summary>
    /// Starting disabled means no reward can be collected before the first appearance.
    /// </summary>
    State _state_now = State.disabled;

    void Awake()
    {
        pos_target = transform.position;
        Refresher.Initiate.AddListener(Refresh_init);
    }


    void Refresh_init()
    {
        Reset();
        if (cor != null)
            StopCoroutine(cor);
        cor = IE_Play();
        StartCoroutine(cor);
        cooltime_auto = 0f;
    }

    void Set_Icon(State state)
    {
        int len = icons.Length;
        for (int i = 0; i < len; i++)
        {
            // Icons are indexed by the State value, so icons[0] shows gold and icons[1] mana.
            // Disabled has value 2, which leaves both of those hidden.
            icons[i].SetActive((int)state == i);
        }
    }

    State state_now
    {
        set
        {
            // Every state change must go through this setter so the animator flag, the icons and
            // the field stay in step.
            myAnim.SetBool("activated", value != State.disabled);
            Set_Icon(value);
            _state_now = value;
        }
        get
        {
            return _state_now;
        }
    }

    void Reset()
    {
        pos_target.x = pos_start;
        transform.position = pos_target;
        myCollider.enabled = true;
    }

    bool MoveTo()
    {
        float dt = speed * Time.deltaTime;
        // The snap test compares only x, while the step follows the full direction vector. At
        // speed 0.5 and 60 fps, each step is about 0.0083 units.
        if (Mathf.Abs(pos_target.x - transform.position.x) <= dt)
        {
            transform.position = pos_target;
            return true;
        }
        else
        {
            transform.position += Vector3.Normalize(pos_target - transform.position) * dt;
            return false;
        }
    }

    IEnumerator cor;
    IEnumerator IE_Play()
    {
        while (true)
        {
            while (!player.isLoaded)
                yield return null;


            while (!game.ins.started)
                yield return null;

            while (player.ins.character.base_rank < 1)
                yield return null;

            yield return new WaitForSeconds(COOLTIME);

            // 등장

            Reset();

            List<State> arr = new List<State>
            {
                State.gold
            };

            // Mana becomes an option only once the character's rank reaches the mana currency's
            // rank; it then has an equal chance with gold.
            if (player.ins.character.rank >= player.ins.currency.mana.element.rank)
            {
                arr.Add(State.mana);
            }

            state_now = arr[UnityEngine.Random.Range(0, arr.Count)];

            float time_roam = 0f;

            // time_roam grows only while the balloon is moving, and a new random x is drawn
            // whenever a target is reached. The limit is checked only between legs, so the last
            // leg can run past TIME_ROAM.
            while (time_roam < TIME_ROAM && state_now != State.disabled)
            {
                pos_target.x = UnityEngine.Random.Range(pos_roam_min, pos_roam_max);

                while (!MoveTo() && state_now != State.disabled)
                {
                    yield return null;
                    time_roam += Time.deltaTime;
                }
            }

            // After a tap mid-roam this is skipped, and the balloon stays in place with its
            // collider off until Reset runs at the next appearance.
            if (state_now != State.disabled)
            {
                pos_target.x = pos_end;
                while (!MoveTo() && state_now != State.disabled)
                    yield return null;

                state_now = State.disabled;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Reward();
    }

    public void Reward()
    {
        if (state_now == State.disabled)
            return;

        double reward = 0;
        float mult = player.ins.status.balloon_mult;

        switch (state_now)
        {
            case State.mana:
                // Integer Random.Range excludes its upper bound, so the roll is 1 to 10 before the
                // multiplier.
                int rand = UnityEngine.Random.Range(1, 11);
                reward = rand * mult;
                player.ins.currency.mana.Add(reward, pos_effect.position);
                break;
            case State.gold:
                // Gold and, below, exp are each half of the normal payout for the best fish
                // record, scaled by the balloon multiplier.
                reward = data.ins.setting.Get_gold(player.ins.fish.bestRecord) * player.ins.status.gold_mult * mult / 2;
                player.ins.currency.gold.Add(reward, pos_effect.position);

                float exp = data.ins.setting.Get_exp(player.ins.fish.bestRecord, player.ins.character.lv) * player.ins.status.exp_mult * mult / 2;
                player.ins.character.Add_Exp(exp);
                break;
        }

        player.ins.record.Add_num("record_balloon", 1);

        state_now = State.disabled;

        myCollider.enabled = false;
        Refresher.UI.Invoke();
    }

    public float cooltime_auto
    {
        get; private set;
    }
    private void Update()
    {
        if (!player.isLoaded)
            return;

        // The meter fills at the relic_003 stat divided by TIME_ROAM per second, so a stat of 2
        // fills it in 30 seconds and a stat of 0 never does. It keeps filling while no balloon is
        // out, so a balloon is collected on its first frame once the meter is full.
        this.cooltime_auto += Time.deltaTime * player.ins.relic.Get_stat_now("relic_003") / TIME_ROAM;

        if (this.cooltime_auto >= 1 && this.state_now != State.disabled)
        {
            this.Reward();
            this.cooltime_auto = 0;
            // This event fires only for automatic collection, not for taps.
            OnAutoActivated.Invoke();
        }
    }

    public UnityEngine.Events.UnityEvent OnAutoActivated;
}
