/*
 * Plays the game's music and sound effects from clips under Resources/Sound. Music has two
 * channels (1 the main track, 2 an ambient track beside it); effects play on a shared source, or
 * on their own looping source for long effects. The music and effect switches and Mute follow the
 * settings.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundMgr : MonoBehaviour
{
    static SoundMgr m_single;

    public AudioSource m_bgm_source;
    public AudioSource m_bgm_source2;
    public AudioSource m_se_source;
    public AudioSource m_long_se_source;
    public bool m_bgm_on = true;
    public bool m_se_on = true;
    bool m_mute;
    float m_bgm_scale = 1f;

    Dictionary<string, AudioClip> m_clip_dic = new Dictionary<string, AudioClip>();

    public static SoundMgr GetSingle()
    {
        if (m_single == null)
        {
            m_single = FindObjectOfType(typeof(SoundMgr)) as SoundMgr;
            if (m_single == null)
            {
                GameObject go = new GameObject("SoundMgr");
                DontDestroyOnLoad(go);
                m_single = go.AddComponent<SoundMgr>();
            }
        }
        return m_single;
    }

    public static SoundMgr G
    {
        get { return GetSingle(); }
    }

    void Awake()
    {
        m_bgm_source = gameObject.AddComponent<AudioSource>();
        m_bgm_source.loop = true;
        m_bgm_source2 = gameObject.AddComponent<AudioSource>();
        m_bgm_source2.loop = true;
        m_se_source = gameObject.AddComponent<AudioSource>();
        m_long_se_source = gameObject.AddComponent<AudioSource>();
        m_long_se_source.loop = true;
        m_bgm_on = GameCore.Config.MusicOpen;
        m_se_on = GameCore.Config.SoundOpen;
    }

    AudioClip GetClip(string name)
    {
        AudioClip clip;
        if (!m_clip_dic.TryGetValue(name, out clip))
        {
            clip = Resources.Load<AudioClip>("Sound/" + name);
            m_clip_dic[name] = clip;
        }
        return clip;
    }

    /// <summary>
    /// Volume scale of a clip: the clips carry none of their own, so each plays at full volume.
    /// </summary>
    public float GetScale(string name)
    {
        return 1f;
    }

    public void play_bgm(string name, int channel = 1)
    {
        AudioSource source = channel == 2 ? m_bgm_source2 : m_bgm_source;
        AudioClip clip = GetClip(name);
        if (source.clip == clip && source.isPlaying)
        {
            return;
        }
        source.clip = clip;
        source.volume = GetScale(name) * m_bgm_scale;
        if (m_bgm_on && !m_mute)
        {
            source.Play();
        }
    }

    public void stop_bgm(int channel = 1)
    {
        (channel == 2 ? m_bgm_source2 : m_bgm_source).Stop();
    }

    /// <summary>
    /// Plays the effect and returns its length in seconds (0 when effects are off).
    /// </summary>
    public float play_se(string name, bool loop = false, float delay = 0f, bool scale = true)
    {
        if (!m_se_on || m_mute)
        {
            return 0f;
        }
        AudioClip clip = GetClip(name);
        if (loop)
        {
            m_long_se_source.clip = clip;
            m_long_se_source.PlayDelayed(delay);
        }
        else
        {
            m_se_source.PlayOneShot(clip, scale ? GetScale(name) : 1f);
        }
        return clip != null ? clip.length : 0f;
    }

    public void play_long_se(string name)
    {
        play_se(name, true);
    }

    public void stop_se()
    {
        m_long_se_source.Stop();
        m_se_source.Stop();
    }

    public void StopSeQuick()
    {
        stop_se();
    }

    public void ScaleDownBgm()
    {
        m_bgm_scale = 0.3f;
        m_bgm_source.volume = GetScale(m_bgm_source.clip != null ? m_bgm_source.clip.name : string.Empty) * m_bgm_scale;
    }

    public void ScaleUpBgm()
    {
        m_bgm_scale = 1f;
        m_bgm_source.volume = GetScale(m_bgm_source.clip != null ? m_bgm_source.clip.name : string.Empty) * m_bgm_scale;
    }

    public void switch_bgm(bool on)
    {
        m_bgm_on = on;
        if (on && !m_mute) m_bgm_source.Play();
        else { m_bgm_source.Stop(); m_bgm_source2.Stop(); }
    }

    public void switch_se(bool on)
    {
        m_se_on = on;
        if (!on) stop_se();
    }

    public void Mute(bool mute)
    {
        m_mute = mute;
        m_bgm_source.mute = mute;
        m_bgm_source2.mute = mute;
        m_se_source.mute = mute;
        m_long_se_source.mute = mute;
    }
}
