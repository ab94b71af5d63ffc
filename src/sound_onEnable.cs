/*
 * Each time the object is enabled, plays its clip as a one-shot effect, looked up by the clip's
 * name in the sound lookup.
 */
using UnityEngine;

public class sound_onEnable : MonoBehaviour
{
    public AudioClip clip;

    void OnEnable()
    {
        sound.ins.Play_Sfx(clip.name);
    }
}
