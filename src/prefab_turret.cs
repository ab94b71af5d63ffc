/*
 * Aims a turret each LateUpdate at a target point that eases toward a random spot near the turret,
 * repicked every 2–5 seconds, or toward the fish hit point during a fight. trans_hor only yaws and
 * trans_ver only pitches. The animator helpers do nothing when no animator is set.
 */
using UnityEngine;

public class prefab_turret : MonoBehaviour
{
    public Animator animator;

    public Transform look_targeter;
    Vector3 look_target_pos;

    float wait_time;

    public Transform trans_hor, trans_ver;

    void Awake()
    {
        // Initial target; wait_time starts at 0, so the first LateUpdate after the player loads
        // replaces it with a random pick.
        look_target_pos = look_targeter.localPosition;
    }

    public void Anim_Play(anim_turret.State state)
    {
        if (animator == null)
        {
            return;
        }

        animator.SetTrigger(state.ToString());
    }

    public void Anim_activate(bool active)
    {
        if (animator == null)
        {
            return;
        }

        animator.SetBool("activated", active);
    }

    void LateUpdate()
    {
        if (player.isLoaded == false)
        {
            return;
        }

        // During a fight wait_time is not counted down, so the target follows the hit position
        // every frame and no new random pick happens until the fight ends and the timer runs out.
        if (wait_time <= 0f)
        {
            wait_time = Random.Range(2f, 5f);
            this.look_target_pos = this.transform.position + this.Get_random_pos();
        }
        else
        {
            if (game.ins.state_now == game.state.fight)
            {
                this.look_target_pos = anim.ins.fish.prefab.pos_hit.position;
            }
            else
            {
                wait_time -= Time.deltaTime;
            }
        }

        // Covers 3×deltaTime of the remaining distance per frame, so the aim glides rather than
        // snapping to the new target.
        look_targeter.position = Vector3.Lerp(look_targeter.position, look_target_pos, Time.deltaTime * 3f);
        Set_Lookat(look_targeter.position);
    }

    void Set_Lookat(Vector3 target_pos)
    {
        Vector3 euler = Vector3.zero;

        if (trans_hor != null)
        {
            euler = trans_hor.eulerAngles;
            // LookAt sets all three angles; the old x and z are then restored, so this part only
            // takes the yaw.
            trans_hor.LookAt(target_pos);
            trans_hor.eulerAngles = new Vector3(euler.x, trans_hor.eulerAngles.y, euler.z);
        }

        if (trans_ver != null)
        {
            euler = trans_ver.eulerAngles;
            trans_ver.LookAt(target_pos);
            // Only the pitch from LookAt is kept here; y and z are restored.
            trans_ver.eulerAngles = new Vector3(trans_ver.eulerAngles.x, euler.y, euler.z);
        }
    }

    Vector3 Get_random_pos()
    {
        // A point within one unit of an offset of (0, 1.2, 1.2) from the turret, that is, above it
        // and toward +z.
        return Random.insideUnitSphere + (new Vector3(0f, 1f, 1f) * 1.2f);
    }
}
