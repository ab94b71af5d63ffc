// Stands in for Unity's ParticleSystem: keeps whether it plays and the particles set on it; nothing is simulated.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public float lifetime;
            public Color startColor;
        }

        Particle[] particles = new Particle[0];
        public int maxParticles = 1000;
        public float playbackSpeed = 1f;
        [field: NonSerialized] public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }

        // Like Unity, Play/Stop/Clear also act on the particle systems below this one.
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = true; }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.isPlaying = false; }
        public void Clear() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.particles = new Particle[0]; }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new Particle[Math.Min(size, maxParticles)];
            Array.Copy(buffer, particles, particles.Length);
        }
    }
}
