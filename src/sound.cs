/*
 * Central audio singleton: loads every clip under Resources Res/sound into a name lookup, plays
 * one-shot effects through one sfx source, and makes named channel sources on demand for routed
 * playback. Awake sets ins, builds the lookups and subscribes to Refresher.Initiate, which fades
 * the ambient in and stops all channels. Each frame fades the ship-moving ambient in or out.
 * Set_Group_Volume maps a 0–1 rate to mixer decibels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class sound : MonoBehaviour
{
    /// <summary>
    /// Mixer levels in dB: a computed level at or below VOLUME_MIN is pushed down to VOLUME_ZERO to
    /// silence the group.
    /// </summary>
    public const float VOLUME_MIN = -20f;
    public const float VOLUME_ZERO = -80f;

    public static sound ins;

    List<AudioClip> list;
    Dictionary<string, AudioClip> dic;

    public AudioSource ambient;
    public AudioSource ambient_move;

    public AudioSource sfx;

    public AudioMixer mixer;

    public AudioMixerGroup group_ambient;
    public AudioMixerGroup group_bgm;
    public AudioMixerGroup group_sfx;

    Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();
    public Dictionary<group_type, AudioMixerGroup> dic_group = new Dictionary<group_type, AudioMixerGroup>();

    void Awake()
    {
        this.Awake_ins();
        // A duplicate only destroys its own component, and Destroy takes effect later, so this
        // return keeps it from building lookups or subscribing.
        if (ins != this) return;
        this.Awake_dic();
        this.Awake_Group();

        Refresher.Initiate.AddListener(Refresh_Init);
    }

    void Update()
    {
        this.Update_Ambient_move();
    }

    void Awake_ins()
    {
        if (ins == null)
        {
            ins = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// 이름으로 AudioClip을 얻어옴
    /// </summary>
    public AudioClip Get_Clip(string name)
    {
        // An unknown name logs and returns null.
        if (dic.ContainsKey(name) == false)
        {
            MyDebug.Log("No clip named : " + name);
            return null;
        }

        return dic[name];
    }

    /// <summary>
    /// Res 폴터에 저장된 모든 사운드를 이름별로 찾아 딕셔너리에 추가함.
    /// </summary>
    void Awake_dic()
    {
        Object[] objs = Resources.LoadAll("Res/sound", typeof(AudioClip));
        this.list = new List<AudioClip>();
        this.dic = new Dictionary<string, AudioClip>();

        AudioClip clip;
        foreach (var item in objs)
        {
            clip = (AudioClip)item;

            this.list.Add(clip);

            // For clips with the same name, the first loaded stays in dic, while list keeps all of
            // them.
            if (dic.ContainsKey(clip.name) == false)
            {
                this.dic.Add(clip.name, clip);
            }
        }
    }
    
    /// <summary>
    /// 초기 설정 시, 초기 Ambient 재생
    /// </summary>
    void Refresh_Init()
    {
        this.StartCoroutine(this.IE_Play_Ambient());

        // 모든 채널을 끔.
        this.Stop_Channel_All();
    }

    IEnumerator IE_Play_Ambient()
    {
        this.ambient.volume = 0f;
        this.ambient.Play();
        // Volume rises by frame time, so the fade from 0 to 1 takes about one second.
        while (this.ambient.volume < 1f)
        {
            this.ambient.volume += Time.deltaTime;
            if (ambient.volume > 1f)
            {
                this.ambient.volume = 1f;
            }
            yield return null;
        }
    }

    void Update_Ambient_move()
    {
        // While moving, the source plays and rises to 1 at 1 per second. When stopped, it keeps
        // playing while it fades down, and it is only stopped at 0, so the sound never cuts off
        // abruptly.
        if (player.ins.ship.moving)
        {
            if (this.ambient_move.volume < 1f)
            {
                if (this.ambient_move.isPlaying == false)
                {
                    this.ambient_move.Play();
                }
                this.ambient_move.volume += Time.deltaTime;
                if (this.ambient_move.volume > 1f)
                {
                    this.ambient_move.volume = 1f;
                }
            }
            else
            {
                if (this.ambient_move.isPlaying == false)
                {
                    this.ambient_move.Play();
                }
            }
        }
        else
        {
            if (this.ambient_move.volume > 0f)
            {
                if (ambient_move.isPlaying == false)
                {
                    this.ambient_move.Play();
                }
                this.ambient_move.volume -= Time.deltaTime;
                if (ambient_move.volume < 0f)
                {
                    ambient_move.volume = 0f;
                }
            }
            else
            {
                if (ambient_move.isPlaying)
                {
                    ambient_move.Stop();
                }
            }
        }
    }
    #region Play_Channel
    /// <summary>
    /// A child GameObject with an AudioSource is created the first time a name is used; later calls
    /// with the same name return that same source.
    /// </summary>
    public AudioSource Get_Channel(string chan)
    {
        if (channels.ContainsKey(chan) == false)
        {
            GameObject temp = new GameObject("channel_" + chan);
            temp.AddComponent(typeof(AudioSource));
            temp.transform.SetParent(this.transform);
            this.channels.Add(chan, temp.GetComponent<AudioSource>());
        }
        return channels[chan];
    }

    public void Play_Channel(string chan, string clip_name, bool loop, group_type group)
    {
        var source = Get_Channel(chan);
        var clip = Get_Clip(clip_name);
        
        source.outputAudioMixerGroup = this.dic_group[group];
        source.loop = loop;
        // Stopping before the clip is swapped makes the channel restart from the beginning, even
        // when the same clip is played again.
        source.Stop();
        source.clip = clip;
        source.Play();
    }

    public void Play_Channel(string chan, AudioClip clip, bool loop, group_type group)
    {
        var source = Get_Channel(chan);

        source.outputAudioMixerGroup = this.dic_group[group];
        source.loop = loop;
        source.Stop();
        source.clip = clip;
        source.Play();
    }

    public void Stop_Channel(string chan)
    {
        // An unknown channel returns without being created, unlike a direct Get_Channel call.
        if (channels.ContainsKey(chan) == false)
        {
            return;
        }

        var source = Get_Channel(chan);

        if (source.isPlaying)
        {
            source.Stop();
        }
    }

    public void Stop_Channel_All()
    {
        foreach (var item in this.channels)
        {
            item.Value.Stop();
        }
    }

    public enum group_type
    {
        ambient,
        bgm,
        sfx,
    }
    #endregion
    /// <summary>
    /// 해당 사운드를 전역 루틴으로 재생.
    /// </summary>
    public void Play_Sfx(string code)
    {
        // An unknown code is skipped silently, with no log, unlike Get_Clip.
        if (dic.ContainsKey(code) == false)
        {
            return;
        }

        // PlayOneShot lets overlapping effects share the single sfx source.
        sfx.PlayOneShot(dic[code]);
    }

    public void Play_Sfx(AudioClip clip)
    {
        sfx.PlayOneShot(clip);
    }

    void Awake_Group()
    {
        this.dic_group.Add(group_type.ambient, group_ambient);
        this.dic_group.Add(group_type.bgm, group_bgm);
        this.dic_group.Add(group_type.sfx, group_sfx);
    }

    /// <summary>
    /// Example: a rate of 1 gives 0 dB, 0.5 gives −10 dB, 0 gives −20 and so −80, and any rate
    /// above 1 is capped at 0 dB. The mixer must expose volume_ambient, volume_bgm and volume_sfx.
    /// </summary>
    public void Set_Group_Volume(group_type group, float rate)
    {
        float r = rate;
        r = (r - 1f) * 20f;

        if (r > 0f)
        {
            r = 0f;
        }
        else if (r <= VOLUME_MIN)
        {
            r = VOLUME_ZERO;
        }

        mixer.SetFloat(string.Format("volume_{0}", group.ToString()), r);
    }
}
