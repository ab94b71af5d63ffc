/*
 * Plays clips by name through sound.Play_Sfx; Play_Sfx_Clip uses the argument's name, not the
 * field's.
 */
using UnityEngine;


public class sound_player : MonoBehaviour
{
    public AudioClip sfx;

    public void Play_Sfx()
    {
        sound.ins.Play_Sfx(sfx.name);
    }

    public void Play_Sfx_Clip(AudioClip sfx)
    {
        sound.ins.Play_Sfx(sfx.name);
    }
}
