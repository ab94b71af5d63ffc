/*
 * Holds a ship's anchor transforms and switches between two particle sets, so that idle particles
 * play only in the idle state and move particles only in the move state.
 */
using UnityEngine;

public class prefab_ship : MonoBehaviour
{
    public Transform pos_character;
    public Transform pos_inven;
    public Transform pos_skill;
    public Transform[] pos_turret;
    public ParticleSystem[] particles_idle;
    public ParticleSystem[] particles_move;

    /// <summary>
    /// Any state value other than idle or move stops both sets. Play is only called on systems not
    /// already playing, so calling this every frame does not restart them.
    /// </summary>
    public void Set_particles(int state)
    {
        foreach (var item in particles_idle)
        {
            if (state == (int)State.idle)
            {
                if (item.isPlaying == false)
                {
                    item.Play();
                }
            }
            else
            {
                item.Stop();
            }
        }

        foreach (var item in particles_move)
        {
            if (state == (int)State.move)
            {
                if (item.isPlaying == false)
                {
                    item.Play();
                }
            }
            else
            {
                item.Stop();
            }
        }
    }

    public enum State
    {
        idle,
        move,
    }
}
