/*
 * Moves and animates the optional pet beside the character anchor. Refresh_Skin shows the pet only
 * when the player's pet is activated, and repaints all its renderers when the pet skin changes.
 * Update runs a small per-frame state machine: asleep, it holds still; fighting, it stops and
 * faces the anchor; otherwise it walks toward its target or, once there, counts down and picks a
 * new one. LateUpdate places it at the anchor plus the roam offset plus the fixed offset_pet.
 * Animator flags are read and written only while the pet is active, so an inactive pet reports
 * false.
 */
using UnityEngine;

public class anim_pet : MonoBehaviour
{
    public GameObject obj;
    public Animator animator;

    public ParticleSystem particle_lvUp;

    private Renderer[] _skinedRenderers;
    private bool isActive;

    public Vector3 offset_pet;
    private Vector3 offset = new Vector3(), euler_right = Vector3.zero, euler_left = new Vector3(0, 180, 0);
    private float roam_speed = 0.3f, offset_target_x, time_roam = 10;
    private data_skin_element skin;

    /// <summary>
    /// Collected once and including inactive children, so renderers that start hidden are repainted
    /// too.
    /// </summary>
    private Renderer[] skinedRenderers { get { if (_skinedRenderers == null) { _skinedRenderers = GetComponentsInChildren<Renderer>(true); } return _skinedRenderers; } }

    public bool sleeping { get { if (!isActive) return false; return animator.GetBool("sleeping"); } set { if (isActive) animator.SetBool("sleeping", value); } }
    public bool walking { get { if (!isActive) return false; return animator.GetBool("walking"); } set { if (isActive) animator.SetBool("walking", value); } }
    public bool fighting { get { if (!isActive) return false; return animator.GetBool("fighting"); } set { if (isActive) animator.SetBool("fighting", value); } }
    /// <summary>
    /// Outcome triggers fire only while the fighting flag is set.
    /// </summary>
    public void fighting_success() { if(fighting) animator.SetTrigger("success"); }
    public void fighting_fail() { if (fighting) animator.SetTrigger("fail"); }

    public void Upgrade() { particle_lvUp.Play(); }

    void Awake()
    {
        Refresher.Skin.AddListener(Refresh_Skin);
    }

    void Refresh_Skin()
    {
        isActive = player.ins.pet.isActivated;
        obj.SetActive(isActive);

        if (skin != player.ins.skin.selected[data_skin.Type.pet])
        {
            skin = player.ins.skin.selected[data_skin.Type.pet];
            int size = skinedRenderers.Length;
            for (int i = 0; i < size; i++) { skinedRenderers[i].material = skin.material; }
        }
    }

    void Update()
    {
        if (!player.isLoaded) return;
        if (!isActive) return;

        if (!sleeping)
        {
            if (fighting)
            {
                offset_target_x = offset.x;
                LookAt(0);
            }
            else if (offset_target_x != offset.x)
            {
                walking = true;
                LookAt(offset_target_x);
                // Same stepping as the character's roam, one step per frame; for example, 0.3
                // units/s at 60 fps moves 0.005 per frame and snaps onto the target once it is
                // that close.
                int offset_dir = (offset_target_x < offset.x ? -1 : 1);
                float diff = Time.deltaTime * roam_speed;
                if (Mathf.Abs(offset_target_x - offset.x) > diff) { offset.x += offset_dir * diff; }
                else { offset.x = offset_target_x; }
            }
            else
            {
                walking = false;
                // The first roam comes after 10 s, and again after ResetAndSleep; later ones come
                // after 2 to 5 s.
                time_roam -= Time.deltaTime;
                if (time_roam <= 0)
                {
                    offset_target_x = Random.Range(-1.6f, 1.6f);
                    time_roam = Random.Range(2f, 5f);
                }
            }
        }
        else
        {
            // Sleeping cancels any walk in progress.
            offset_target_x = offset.x;
        }
    }

    private void LookAt(float target)
    {
        transform.eulerAngles = (target >= offset.x ? euler_right : euler_left);
    }

    void LateUpdate()
    {
        if (!player.isLoaded) return;
        if (!isActive) return;
        if (anim.ins == null) return;
        transform.position = anim.ins.ship.myObj_prefab.pos_character.transform.position + offset + offset_pet;
    }

    public void ResetAndSleep()
    {
        time_roam = 10;

        offset.x = 0;
        offset_target_x = offset.x;
        // Snaps into place at once instead of waiting for LateUpdate; the sleep flag is stored
        // only while the pet is active.
        transform.position = anim.ins.ship.myObj_prefab.pos_character.transform.position + offset + offset_pet;
        anim.ins.pet.sleeping = true; anim.ins.pet.walking = false;
    }
}
