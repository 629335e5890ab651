/*
 * Gives each sound its own object through `create`. `play` attaches an `AudioSource`, loads the
 * clip named via `SoundsUtils.checkIfRandomSound` from `sons/`, starts it, and records it in the
 * static `playing` list. `Update` stops and destroys the object once nothing is playing. `kill`
 * stops, or fades then stops, every sound of a given type.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sound on its own object: a voice ("voix"), an effect ("sfx") or a looping background
/// ("ambiance"). The object goes away when the sound ends, unless it loops.
/// </summary>
public class ClipSon : MonoBehaviour
{
    /// <summary>
    /// The list can hold destroyed entries, which `kill` drops first.
    /// </summary>
    static List<ClipSon> playing = new List<ClipSon>();

    public string type;
    AudioSource source;

    public static ClipSon create(string soundName, string type, float volume = 1f, bool loop = false)
    {
        GameObject go = new GameObject("son_" + type);
        ClipSon cSon = go.AddComponent<ClipSon>();
        cSon.play(soundName, type, volume, loop);
        return cSon;
    }

    public void playVoice(string soundName)
    {
        play(soundName, "voix", 1f, false);
    }

    void play(string soundName, string soundType, float volume, bool loop)
    {
        type = soundType;
        source = gameObject.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("sons/" + SoundsUtils.checkIfRandomSound(soundName));
        source.volume = volume;
        source.loop = loop;
        source.Play();
        playing.Add(this);
    }

    void Update()
    {
        if (!source.isPlaying)
            stop();
    }

    void stop()
    {
        source.Stop();
        playing.Remove(this);
        Destroy(gameObject);
    }

    static void kill(string soundType, bool fade)
    {
        playing.RemoveAll(c => !c);
        foreach (ClipSon cSon in playing.FindAll(c => c.type == soundType))
        {
            if (fade)
            {
                // Quick fade out, then the sound is stopped.
                cSon.type = "fading";
                float volume = cSon.source.volume;
                LeanTween.value(cSon.gameObject, (float v) => { cSon.source.volume = v; }, volume, 0, 0.3f).setOnComplete(cSon.stop);
            }
            else
            {
                cSon.stop();
            }
        }
    }

    public static void killVoix(bool fade = false)
    {
        kill("voix", fade);
    }

    public static void killSFX(bool fade = false)
    {
        kill("sfx", fade);
    }

    public static void KillAmbiance()
    {
        kill("ambiance", false);
    }
}
