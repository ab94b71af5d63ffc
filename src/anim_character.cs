/*
 * Drives the angler character on the ship. Each LateUpdate it follows the ship prefab's character
 * anchor plus a roaming x offset, and stretches the fishing line from the rod tip to the current
 * fish's rod point or to a fixed base point. Anim_Play fires Animator triggers named after the
 * state enum; for idle it also starts a coroutine that walks the offset to random targets, and for
 * any other state it stops that walk and faces forward. Refresher events do the rest: Initiate
 * recentres the offset, Skin swaps rod, hat, hair and body looks only when a selection changed,
 * and UI shows the line only in the listed game states.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class anim_character : MonoBehaviour
{
    public Animator animator;

    /// <summary>
    /// Each part has a front and a back renderer, and skin changes are written to both, so
    /// whichever side is showing has the current skin.
    /// </summary>
    public SkinnedMeshRenderer rod_front, rod_back, body_front, body_back;
    public Transform hat_parent;

    public LineRenderer rod_line; public Transform rod_position;
    /// <summary>
    /// World position used as the line's far end when no fish prefab is set.
    /// </summary>
    public Vector3 rod_pos_base;

    public ParticleSystem particle_lvUp;

    private IEnumerator cor_roam;
    /// <summary>
    /// Last applied selections, compared by reference in Refresh_Skin so parts whose selection is
    /// unchanged are left alone.
    /// </summary>
    private data_skin_element skin_rod, skin_hat, skin_hair, skin_body;
    private GameObject hat_object;
    private prefab_hat hat_prefab;
    private bool isFront;
    /// <summary>
    /// Only offset.x is ever changed, so the roaming moves the character along x only.
    /// </summary>
    private Vector3 euler_right = Vector3.zero, euler_left = new Vector3(0, 180, 0), offset = new Vector3();
    private float offset_target_x;
    public float roam_speed = 0.3f;
    /// <summary>
    /// Built on first use by rod_states.
    /// </summary>
    private ArrayList _rod_states;

    void Awake()
    {
        Refresher.Initiate.AddListener(Refresh_Init);
        Refresher.UI.AddListener(Refresh_UI);
        Refresher.Skin.AddListener(Refresh_Skin);
    }

    void LateUpdate()
    {
        // Waits for player data and the anim singleton, whose ship prefab supplies the anchor.
        if (!player.isLoaded) return;
        if (anim.ins == null) return;
        // LateUpdate runs after every Update, so the anchor has its final position for this frame
        // before the character is placed on it.
        transform.position = anim.ins.ship.myObj_prefab.pos_character.transform.position + offset;

        if (rod_line.enabled)
        {
            rod_line.SetPosition(0, rod_position.position);
            // anim_fish holds a prefab only between Set_Fish and UnSet_Fish, so the line reaches
            // the fish only while one is hooked.
            if (anim.ins.fish.prefab != null) rod_line.SetPosition(1, anim.ins.fish.prefab.pos_rod.position);
            else rod_line.SetPosition(1, rod_pos_base);
        }
    }

    public void Set_Side(bool isFront)
    {
        // Only a real change is passed on, and only to an existing hat; a hat created later gets
        // the current side in Refresh_Skin.
        if (this.isFront != isFront)
        {
            this.isFront = isFront;
            if (hat_prefab != null) hat_prefab.Refresh_Side(isFront);
        }
    }

    private void LookAt(Vector3 target) { LookAt(target.x); }
    private void LookAt(float target)
    {
        // Faces right when the target is at or right of the current offset; for example, offset
        // 0.5 and target 0 turns left, so LookAt(0) turns toward the anchor.
        transform.eulerAngles = (target >= offset.x ? euler_right : euler_left);
    }

    public enum state
    {
          sleep
        , sleep_to_idle
        , idle
        , charge
        , shot
        , found
        , initiate_success
        , initiate_fail
        , fight
        , fight_success
        , fight_fail
        , done_success
        , done_fail
        , wait_to_idle
    }

    /// <summary>
    /// The trigger name is the enum member's name, so the Animator's parameters must be spelled
    /// exactly like the members below.
    /// </summary>
    public void Anim_Play(state animation)
    {
        animator.SetTrigger(animation.ToString());
        // Every call stops the roam below, so a walk cut off mid-way must not leave walk on.
        animator.SetBool("walk", false);

        if (animation == state.idle)
        {
            // Calling idle again restarts the wait, and only one roam runs at a time.
            if (cor_roam != null) StopCoroutine(cor_roam);
            cor_roam = IE_idle_roam();
            StartCoroutine(cor_roam);
        }
        else
        {
            if (cor_roam != null)
            {
                StopCoroutine(cor_roam);
                cor_roam = null;
            }
            // Pins the target to the current spot, so the character stops where it is and is not
            // pulled back to the centre.
            offset_target_x = offset.x;
            LookAt(0);
        }
    }

    /// <summary>
    /// Length of the first clip that layer 0 is playing at the moment of the call.
    /// </summary>
    public float Anim_Length { get { AnimatorClipInfo[] clip = animator.GetCurrentAnimatorClipInfo(0); return clip[0].clip.length; } }

    public void Anim_Set_tps(float num)
    {
        animator.SetFloat("tps", num);
    }

    public void Anim_Set_charge(float num)
    {
        animator.SetFloat("charge_rate", num);
    }

    /// <summary>
    /// Puts the character back on the anchor when a new round starts.
    /// </summary>
    private void Refresh_Init()
    {
        offset_target_x = 0;
        offset = new Vector3();
    }

    /// <summary>
    /// Repeats forever: wait 2 to 5 s, pick a target within 1.6 units of the anchor, face it, and
    /// walk at roam_speed units per second. For example, moving from 0 to 0.9 at 0.3 takes 3 s, and
    /// the last step snaps exactly onto the target so the != test ends the walk.
    /// </summary>
    IEnumerator IE_idle_roam()
    {
        offset_target_x = offset.x;
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            offset_target_x = Random.Range(-1.6f, 1.6f);
            animator.SetBool("walk", true);
            LookAt(offset_target_x);
            // Direction is fixed once per walk; the snap in the else branch stops it from
            // overshooting.
            int offset_dir = (offset_target_x < offset.x ? -1 : 1);
            while (offset_target_x != offset.x)
            {
                float diff = Time.deltaTime * roam_speed;
                if (Mathf.Abs(offset_target_x - offset.x) > diff) { offset.x += offset_dir * diff; }
                else { offset.x = offset_target_x; }
                yield return null;
            }
            animator.SetBool("walk", false);
        }
    }

    private void Refresh_Skin()
    {
        // rod
        if (skin_rod != player.ins.skin.selected[data_skin.Type.rod])
        {
            skin_rod = player.ins.skin.selected[data_skin.Type.rod];
            rod_front.material = skin_rod.material;
            rod_back.material = skin_rod.material;
        }

        // hat
        if (skin_hat != player.ins.skin.selected[data_skin.Type.hat])
        {
            skin_hat = player.ins.skin.selected[data_skin.Type.hat];
            // The old hat is removed even when the new skin has no prefab, in which case no hat is
            // shown.
            if (hat_object != null) Destroy(hat_object);
            if (skin_hat.prefab != null)
            {
                hat_object = Instantiate(skin_hat.prefab);
                hat_object.transform.SetParent(hat_parent);
                hat_object.transform.localPosition = Vector3.zero;
                hat_object.transform.localEulerAngles = Vector3.zero;

                hat_prefab = hat_object.GetComponent<prefab_hat>();
                hat_prefab.Refresh_Side(isFront);
            }
        }

        // The materials getter returns an array that must be assigned back, so slots are edited
        // here and written back at the end. Slot 1 is hair and slot 2 is body; the back renderer
        // takes material_sub for the body.
        Material[] body_front_materials = body_front.materials, body_back_materials = body_back.materials;

        // hair
        if (skin_hair != player.ins.skin.selected[data_skin.Type.hair])
        {
            skin_hair = player.ins.skin.selected[data_skin.Type.hair];
            body_front_materials[1] = skin_hair.material;
            body_back_materials[1] = skin_hair.material;
        }

        // body
        if (skin_body != player.ins.skin.selected[data_skin.Type.body])
        {
            skin_body = player.ins.skin.selected[data_skin.Type.body];
            body_front_materials[2] = skin_body.material;
            body_back_materials[2] = skin_body.material_sub;
        }

        body_front.materials = body_front_materials;
        body_back.materials = body_back_materials;
    }

    /// <summary>
    /// Game states in which the rod is out and the line is drawn.
    /// </summary>
    private ArrayList rod_states
    {
        get
        {
            if (_rod_states == null)
            {
                _rod_states = new ArrayList();
                _rod_states.Add(game.state.wait);
                _rod_states.Add(game.state.found);
                _rod_states.Add(game.state.fight);
                _rod_states.Add(game.state.fightDone);
                _rod_states.Add(game.state.initiate);
            }
            return _rod_states;
        }
    }

    private void Refresh_UI()
    {
        // Runs on each UI refresh, so the line's visibility follows the game states announced
        // there.
        rod_line.enabled = rod_states.Contains(game.ins.state_now);
    }
}
