/*
 * Plays cutscene audio in two ways. One-shot clips go through the shared audioSource. Looping
 * clips each get their own child AudioSource channel, created on first use and cached by name.
 * String-based calls look clips up in a name dictionary that is built from audioClips at Start, or
 * after initAudioNames loads a Resources folder, so only names present at the last rebuild
 * resolve. Fades are coroutines on this component that run for three seconds of frame time.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class GarlicCutsceneAudioPlayer : MonoBehaviour
{
    public string audioSourcePath;
    public AudioClip[] audioClips;
    public AudioSource audioSource;

    /// <summary>
    /// Maps a channel name to its AudioSource. Entries are added but never removed, so one child
    /// object exists per distinct channel name used.
    /// </summary>
    private Dictionary<string, AudioSource> audioLoopChannels; // loop sfx
    private Dictionary<string, AudioClip> audioClipDict;

    /// <summary>
    /// Clips must be assigned before Start, because the name dictionary is built there (and again
    /// only by initAudioNames).
    /// </summary>
    private void Start()
    {
        audioLoopChannels = new Dictionary<string, AudioSource>();
        setupAudioDict();
    }

    public void Play(AudioClip clip, bool loop, bool fadeIn)
    {
        if(!loop)
        {
            audioSource.PlayOneShot(clip); 
            if(fadeIn)
            {
                // The fade works on the whole shared source, so other one-shots already playing on
                // it also drop to silence and ramp back up.
                StartCoroutine(audioSourceFadeIn(audioSource));
            }
        }
        else
        {
            // The clip's own name is the channel key, so looping the same clip again stops and
            // restarts that one channel instead of stacking a second copy.
            AudioSource source = Play_Channel (clip.name, clip.name, true);

            if(fadeIn)
            {
                StartCoroutine(audioSourceFadeIn(source));
            }
        }
    }

    public AudioSource Play_Channel(string chan, string clip_name, bool loop)
    {
        AudioSource source = Get_Channel(chan);
        // Throws if clip_name was not in audioClips at Start or at the last initAudioNames.
        AudioClip clip = audioClipDict[clip_name];
        source.loop = loop;

        // Stopping first means a channel reused for another clip cuts off whatever it was playing.
        source.Stop();
        source.clip = clip;
        source.Play();

        return source;
    }

    AudioSource Get_Channel(string chan)
    {
        if (!audioLoopChannels.ContainsKey(chan))
        {
            GameObject newChan = new GameObject("channel_" + chan);
            newChan.AddComponent(typeof (AudioSource));

            newChan.transform.SetParent(this.transform);

            audioLoopChannels.Add(chan, newChan.GetComponent<AudioSource>());
        }

        return audioLoopChannels[chan];
    }

    // fade in audio source
    private IEnumerator audioSourceFadeIn(AudioSource audioSource)
    {
        audioSource.volume = 0.0f;
        float delayDuration = 3f;
        float delay = 0f;

        while (delay < delayDuration)
        {
            // Volume follows elapsed time linearly: 1.5 s into the 3 s ramp gives 0.5. The loop
            // can end just short of full, which is why the volume is set to exactly 1 afterwards.
            float lerpValue = delay / delayDuration;
            audioSource.volume = lerpValue;
            delay += Time.deltaTime;
            yield return null;
        }

        audioSource.volume = 1.0f;
    }

    // fade out audio source
    private IEnumerator audioSourceFadeOut(AudioSource audioSource)
    {
        audioSource.volume = 0.0f;
        float delayDuration = 3f;
        float delay = 0f;

        while (delay < delayDuration)
        {
            float lerpValue = delay / delayDuration;
            // This mirrors the fade-in, so 0.75 s in gives 1 - 0.25 = 0.75, and after the loop the
            // volume is forced to 0.
            audioSource.volume = 1f - lerpValue;
            delay += Time.deltaTime;
            yield return null;
        }

        audioSource.volume = 0.0f;
    }

    public void Play_sfx(AudioClip clip)
    {
        Play(clip, false, false);
    }

    public void Play(string clipName, bool loop=false, bool fadeIn=false)
    {
        // Throws KeyNotFoundException for a name missing from the dictionary.
        Play(audioClipDict[clipName], loop, fadeIn);
    }

    public void initAudioNames(string path)
    {
        audioClips = Resources.LoadAll<AudioClip>(path);
        setupAudioDict();
    }

    public void fadeOutAll()
    {
        // Only the looping channels fade. The shared one-shot source is untouched, and faded
        // channels keep playing at volume 0 because they are not stopped.
        foreach(AudioSource audioSource in audioLoopChannels.Values)
        {
            StartCoroutine(audioSourceFadeOut(audioSource));
        }
    }

    private void setupAudioDict()
    {
        audioClipDict = new Dictionary<string, AudioClip>();

        foreach(AudioClip clip in audioClips)
        {
            // Add throws on a repeated key, so two clips with the same name in audioClips or the
            // loaded folder make the rebuild fail.
            audioClipDict.Add(clip.name, clip);
        }
    }
}
