/*
 * Component on a fish prefab whose public methods pass particle and sound requests to shared
 * instances. Water effects go through anim.ins.fish, a death effect plays at the pos_hit point,
 * and clips go through sound.ins.
 */
using UnityEngine;

public class prefab_fish : MonoBehaviour
{
    public Transform pos_rod;
    public Transform pos_hit;

    public void Particle_Water_Cam()
    {
        anim.ins.fish.particle_water_cam.Play();
    }

    public void Particle_Water_On()
    {
        anim.ins.fish.Play_Particle_Water(true);
    }

    public void Particle_Water_Off()
    {
        anim.ins.fish.Play_Particle_Water(false);
    }

    public void Particle_Death()
    {
        anim.ins.particle.Play(pos_hit.position);
    }

    public void Play_Sfx_Clip(AudioClip sfx)
    {
        sound.ins.Play_Sfx(sfx);
    }
}
