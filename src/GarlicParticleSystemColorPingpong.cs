/*
 * Each frame, recolors every live particle of the attached ParticleSystem by reading them into a
 * buffer, setting their start color and writing them back.
 */
using UnityEngine;

public class GarlicParticleSystemColorPingpong : MonoBehaviour {

    private ParticleSystem ps;
    private ParticleSystem.Particle[] particles;

    public Color from;
    public Color to;
    public float pingTime = 1.0f;

    void Start() {
        ps = GetComponent<ParticleSystem>();
        // The buffer is sized once, from maxParticles at Start.
        particles = new ParticleSystem.Particle[ps.maxParticles];
    }

    void Update() {
        int count = ps.GetParticles(particles);

        for(int i = 0; i < count; i++) {
            ParticleSystem.Particle particle = particles[i];

            // Color cycles on each particle's remaining lifetime, bouncing between from and to
            // every pingTime seconds.
            float lerpTime = Mathf.PingPong(particle.lifetime / pingTime, 1);
            // Example: pingTime 1 and lifetime 1.5 give PingPong(1.5, 1) = 0.5, a color halfway
            // between from and to.
            particle.startColor = (from + (to - from) * lerpTime);

            // Particle is a struct, so the changed copy must be stored back before SetParticles.
            particles[i] = particle;
        }

        ps.SetParticles(particles, count);
    }
}
