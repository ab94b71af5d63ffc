// Stands in for Unity's AudioSource and AudioListener: keeps its settings, whether it plays and every clip it was asked to play; no sound is made.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        float m_Volume = 1f;
        [NonSerialized] bool playing;
        // Stand-in only: the clips played (Play and PlayOneShot), oldest first.
        [NonSerialized] public List<AudioClip> played = new List<AudioClip>();

        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return playing && enabled && gameObject.activeInHierarchy; } }

        public void Play() { playing = clip != null; if (playing) played.Add(clip); }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip oneShot) { if (oneShot != null) played.Add(oneShot); }
    }

    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;
        public static float volume { get { return s_Volume; } set { s_Volume = Mathf.Clamp01(value); } }
    }

    public class AudioClip : Object { }
}
