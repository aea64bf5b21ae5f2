/*
 * The manager is a singleton that Instance creates on first use and keeps across scene loads.
 * Every effect or music track gets its own child object with an AudioSource, so several sounds
 * overlap without sharing settings. Effects destroy themselves after their delay plus the clip
 * length. Music is stored in m_music under a fresh GUID, which the caller keeps to stop it later,
 * or it is stopped by the child's name. Background music instead reuses the single source that
 * Awake adds to the manager itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays all sound: one-shot effects, looping music stopped by path or by id, and background music.
/// Each playing sound is a child object with its own AudioSource; the manager survives scene loads.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager m_instance;
    public static AudioManager Instance
    {
        get
        {
            // Unity's overloaded equality treats a destroyed manager as null, so a new one is
            // built if the old object was destroyed.
            if (m_instance == null)
            {
                // AddComponent runs Awake at once on an active object, so m_instance and
                // m_bgSource are already set when this assignment stores the same component.
                m_instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    public float bgMusicVolume = 1f;
    AudioSource m_bgSource;
    readonly Dictionary<string, AudioSource> m_music = new Dictionary<string, AudioSource>();

    void Awake()
    {
        m_instance = this;
        m_bgSource = gameObject.AddComponent<AudioSource>();
    }

    AudioSource CreateSource(string soundName, AudioClip clip, float volume)
    {
        GameObject go = new GameObject(soundName);
        // Parenting to the manager lets a sound outlive a scene load when the manager was made by
        // Instance and so marked DontDestroyOnLoad.
        go.transform.SetParent(transform);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        return source;
    }

    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f)
    {
        PlaySoundEffect(Resources.Load<AudioClip>(path), volume, delay, path);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1f, float delay = 0f)
    {
        // A null clip gets an empty name here and the private overload then returns without
        // creating anything.
        PlaySoundEffect(clip, volume, delay, clip != null ? clip.name : "");
    }

    void PlaySoundEffect(AudioClip clip, float volume, float delay, string soundName)
    {
        if (clip == null) return;
        AudioSource source = CreateSource(soundName, clip, volume);
        source.PlayDelayed(delay);
        // The object lasts until the sound has finished, e.g. a 0.5 s delay and a 2 s clip destroy
        // it after 2.5 s.
        Destroy(source.gameObject, delay + clip.length);
    }

    public string PlayMusic(string path, float volume = 1f, bool loop = true, bool playImmediately = false, bool fadeInMusic = false)
    {
        return PlayMusic(Resources.Load<AudioClip>(path), volume, loop, playImmediately, fadeInMusic, path);
    }

    public string PlayMusic(AudioClip clip, float volume = 1f, bool loop = true, bool playImmediately = false, bool fadeInMusic = false)
    {
        return PlayMusic(clip, volume, loop, playImmediately, fadeInMusic, clip != null ? clip.name : "");
    }

    string PlayMusic(AudioClip clip, float volume, bool loop, bool playImmediately, bool fadeInMusic, string path)
    {
        if (clip == null) return string.Empty;
        // Each call gets its own id, so playing one path twice makes two entries, and each one can
        // be stopped by its own id.
        string id = Guid.NewGuid().ToString();
        AudioSource source = CreateSource(path, clip, volume);
        source.loop = loop;
        source.Play();
        m_music[id] = source;
        // A non-looping track destroys itself but keeps its dictionary entry; StopMusicByPath
        // prunes such dead entries and StopMusicByGUID skips their null source.
        if (!loop) Destroy(source.gameObject, clip.length);
        return id;
    }

    public void StopMusicByPath(string path)
    {
        // It loops over a copy because both pruning and StopMusicByGUID remove keys, and changing
        // a Dictionary while enumerating it throws.
        foreach (var pair in new List<KeyValuePair<string, AudioSource>>(m_music))
        {
            if (pair.Value == null) { m_music.Remove(pair.Key); continue; }
            // The child's name is the path or clip name given at play time, compared without
            // regard to case.
            if (string.Equals(pair.Value.name, path, StringComparison.OrdinalIgnoreCase)) StopMusicByGUID(pair.Key);
        }
    }

    public void StopMusicByGUID(string id)
    {
        if (id != null && m_music.TryGetValue(id, out AudioSource source))
        {
            m_music.Remove(id);
            if (source != null)
            {
                source.Stop();
                Destroy(source.gameObject);
            }
        }
    }

    public void PlayBgMusic(AudioClip clip, bool loop)
    {
        m_bgSource.clip = clip;
        m_bgSource.loop = loop;
        m_bgSource.volume = bgMusicVolume;
        m_bgSource.Play();
    }

    public void StopBgMusic()
    {
        m_bgSource.Stop();
    }
}
