/*
 * Passes a given audio clip to the assigned cutscene audio player's Play_sfx method.
 */
using UnityEngine;

public class CutsceneAnimSfx : MonoBehaviour {

    public GarlicCutsceneAudioPlayer audioPlayer;

    public void Play_Sfx_Clip(AudioClip clip){
        audioPlayer.Play_sfx(clip);
    }

}
