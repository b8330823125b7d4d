/*
 * One sound that SoundManager plays: the AudioSource it plays on, and an id the caller may set so
 * the sound can be found again (Panel_Open names the looping background music "Music").
 */
using UnityEngine;

public class SoundShot
{
    public string id;

    public AudioSource source;

    public SoundShot(AudioSource source)
    {
        this.source = source;
    }
}
