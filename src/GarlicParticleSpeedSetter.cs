/*
 * Applies an inspector-set playback speed to the ParticleSystem on the same object at Start, and
 * lets other code change it later.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class GarlicParticleSpeedSetter : MonoBehaviour {
    public float targetSpeed;
    
    private ParticleSystem ps;

    void Start() {
        ps = GetComponent<ParticleSystem>();

        if (ps != null) {
            setParticlePlaybackSpeed(targetSpeed);
        }
    }

    /// <summary>
    /// Writes through the ParticleSystem cached in Start.
    /// </summary>
    public void setParticlePlaybackSpeed(float targetSpeed) {
        ps.playbackSpeed = targetSpeed;
    }
}
