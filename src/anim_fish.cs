/*
 * Holds the fish on the line. Set_Fish instantiates the fish's prefab and takes the Animator and
 * prefab_fish from its children; UnSet_Fish destroys it and clears both. Trigger calls do nothing
 * while no fish is set, and the Initiate refresh clears the fish.
 */
using UnityEngine;

public class anim_fish : MonoBehaviour
{
    private GameObject obj;
    private Animator animator;
    private data_fish_element fish;
    public ParticleSystem particle_water_cam, particle_water_small, particle_water_big;

    public prefab_fish prefab { get; private set; }

    void Awake()
    {
        Refresher.Initiate.AddListener(Refresh_Init);
    }

    private void Refresh_Init()
    {
        UnSet_Fish();
        // The Animator is null right after UnSet_Fish, so this trigger is skipped.
        Anim_Play(state.idle);
    }

    public enum state
    {
          idle
        , initiate_fight
        , fight
        , fight_success
        , fight_fail
        , auto_fail
        , auto_success
    }

    public void Anim_Play(state trigger)
    {
        if (animator == null) return;
        animator.SetTrigger(trigger.ToString());
    }    
    
    public void Anim_Touch()
    {
        if (animator == null) return;
        animator.SetTrigger("touch");
    }

    public float Anim_Length { get { AnimatorClipInfo[] clip = animator.GetCurrentAnimatorClipInfo(0); return clip[0].clip.length; } }
    
    public void Set_Fish(data_fish_element fish)
    {
        // Clears any previous fish first, so only one instance exists.
        UnSet_Fish();
        this.fish = fish;
        obj = Instantiate(fish.prefab);
        animator = obj.GetComponentInChildren<Animator>();
        prefab = obj.GetComponentInChildren<prefab_fish>();
    }

    public void UnSet_Fish()
    {
        if (obj != null) Destroy(obj);
        obj = null;
        animator = null;
        prefab = null;
    }

    public void Play_Particle_Water(bool active)
    {
        if (active)
        {
            // Normal fish make a small splash and every other type a big one; fish must have been
            // set, since its type is read here.
            switch (fish.type)
            {
                case data_fish.Type.nor: particle_water_small.Play(); break;
                default: particle_water_big.Play(); break;
            }
        }
        else
        {
            particle_water_small.Stop();
            particle_water_big.Stop();
        }
    }
}
