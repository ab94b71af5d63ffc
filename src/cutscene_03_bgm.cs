using UnityEngine;

public class cutscene_03_bgm : MonoBehaviour {

    public AudioSource audiosource;

    /// <summary>
    /// Animation event hook; Play restarts the clip from its start.
    /// </summary>
    public void Play_Audio() {
        audiosource.Play();
    }
}
