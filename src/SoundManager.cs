/*
 * Plays the game's sounds. GetInstance creates the manager on its own object, kept across scene
 * loads. Each Play gets a SoundShot: an AudioSource on the manager's object, reused once its
 * one-shot sound has ended, so a looping sound keeps its own source and can be found again by the
 * id set on it. PlayLimit skips a clip that is still playing, so many hits in one moment give one
 * sound. mute = true silences and stops everything; mute = false starts the looping sounds again.
 * While muted, Play keeps a looping sound (it starts when sound is back) and drops one-shots.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;

    private readonly List<SoundShot> _sounds = new List<SoundShot>();

    private bool _mute;

    public static SoundManager GetInstance()
    {
        if (instance == null)
        {
            GameObject soundObj = new GameObject();
            soundObj.name = "SoundManager";
            instance = soundObj.AddComponent<SoundManager>();
            DontDestroyOnLoad(soundObj);
        }
        return instance;
    }

    public bool mute
    {
        get
        {
            return _mute;
        }
        set
        {
            _mute = value;
            for (int i = 0; i < _sounds.Count; i++)
            {
                AudioSource source = _sounds[i].source;
                if (_mute)
                {
                    source.Stop();
                }
                else if (source.loop && source.clip != null && !source.isPlaying)
                {
                    source.Play();
                }
            }
        }
    }

    public SoundShot Play(AudioClip clip, bool loop = false)
    {
        SoundShot sound = GetFreeSound();
        sound.id = null;
        sound.source.clip = clip;
        sound.source.loop = loop;
        if (clip != null && !_mute)
        {
            sound.source.Play();
        }
        return sound;
    }

    public void PlayLimit(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        for (int i = 0; i < _sounds.Count; i++)
        {
            if (IsSameClip(_sounds[i].source.clip, clip) && _sounds[i].source.isPlaying)
            {
                return;
            }
        }
        Play(clip);
    }

    public bool FindSound(string id)
    {
        return GetSound(id) != null;
    }

    private SoundShot GetSound(string id)
    {
        for (int i = 0; i < _sounds.Count; i++)
        {
            if (_sounds[i].id == id)
            {
                return _sounds[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Clips loaded twice from the same path count as one sound.
    /// </summary>
    private static bool IsSameClip(AudioClip a, AudioClip b)
    {
        if (a == null || b == null)
        {
            return false;
        }
        return a.name == b.name;
    }

    /// <summary>
    /// A source that is free to play: a one-shot one that has finished, or a new one.
    /// </summary>
    private SoundShot GetFreeSound()
    {
        for (int i = 0; i < _sounds.Count; i++)
        {
            AudioSource source = _sounds[i].source;
            if (!source.loop && !source.isPlaying)
            {
                return _sounds[i];
            }
        }
        SoundShot sound = new SoundShot(gameObject.AddComponent<AudioSource>());
        _sounds.Add(sound);
        return sound;
    }
}
