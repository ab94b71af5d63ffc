/*
 * Shows the current place as a model that grows at pos_start, slides to pos_center, stays there
 * while the ship remains at that place, then slides to pos_end, shrinks away and resets.
 * Update_Main moves the logical target pos_target through these phases, choosing the phase by its
 * x, and Update_Pos eases the real position toward it. A model is made only when the ship has a
 * place other than the last one and arrived holds: the ship is stopped and, for field, special,
 * monument and farm places, the game is idle, none or waking.
 */
using UnityEngine;

public class anim_place : MonoBehaviour
{
    public Vector3 pos_start, pos_center, pos_end;
    public float speed_move, speed_scale;

    private GameObject obj_place;
    private data_place_element place_now;
    private Vector3 pos_target;

    void Awake()
    {
        Refresher.Initiate.AddListener(Reset);
    }

    void Start() { Reset(); }

    bool arrived
    {
        get
        {
            if (player.ins.ship.moving) return false;

            if (player.ins.ship.place.type == data_place.Type.field
                || player.ins.ship.place.type == data_place.Type.special
                || player.ins.ship.place.type == data_place.Type.monument
                || player.ins.ship.place.type == data_place.Type.farm)
            {
                if
                    (game.ins.state_now != game.state.idle
                    && game.ins.state_now != game.state.none
                    && game.ins.state_now != game.state.sleepToIdle) return false;
            }

            return true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Update_Main();
        Update_Pos();
    }

    private void Update_Main()
    {
        if(pos_target.x < pos_center.x)
        {
            // With a place loaded, it first grows to scale 1, then moves the target right, clamped
            // to the centre so the exact equality test below can match.
            if (place_now != null)
            {
                if (transform.localScale.x < 1)
                {
                    float temp_scale = transform.localScale.x + speed_scale * Time.deltaTime;
                    if (temp_scale >= 1) temp_scale = 1;
                    transform.localScale = Vector3.one * temp_scale;
                }
                else
                {
                    pos_target += Vector3.right * speed_move * Time.deltaTime;
                    if (pos_target.x >= pos_center.x) pos_target = pos_center;
                }
            }
            else
            {
                // With no model yet, it waits until the ship has reached a new place.
                if (place_now != player.ins.ship.place && player.ins.ship.place != null && arrived)
                {
                    if (obj_place != null) Destroy(obj_place);
                    obj_place = Instantiate(player.ins.ship.place.prefab);
                    obj_place.transform.SetParent(transform);
                    obj_place.transform.localPosition = Vector3.zero;
                    obj_place.transform.localScale = Vector3.one;

                    place_now = player.ins.ship.place;
                }
            }
        }
        else if(pos_target.x == pos_center.x)
        {
            // Leaves the centre only once the ship's place differs from the one shown; a single
            // step past the centre hands over to the next branch.
            if (place_now != player.ins.ship.place)
            {
                pos_target += Vector3.right * speed_move * Time.deltaTime;
            }
        }
        else if(pos_target.x < pos_end.x)
        {
            pos_target += Vector3.right * speed_move * Time.deltaTime;
            if (pos_target.x >= pos_end.x) pos_target = pos_end;
        }
        else if(pos_target.x == pos_end.x)
        {
            // At the end it shrinks to zero, then Reset sends it back to the start with no place,
            // and the cycle begins again.
            if(transform.localScale.x > 0)
            {
                float temp_scale = transform.localScale.x - speed_scale * Time.deltaTime;
                if (temp_scale <= 0) temp_scale = 0;
                transform.localScale = Vector3.one * temp_scale;
            }
            else
            {
                Reset();
            }
        }
    }

    private void Update_Pos()
    {
        if (transform.position != pos_target)
            transform.position = Vector3.Lerp(transform.position, pos_target, Time.deltaTime * 2);
    }

    private void Reset()
    {
        // Reset also runs on the Initiate refresh, which drops a place even mid-animation.
        place_now = null;
        pos_target = pos_start;
        transform.position = pos_start;
        transform.localScale = Vector3.zero;
    }
}
