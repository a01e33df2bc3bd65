// Stand-in for the audio toolkit's AudioController. A sound device is not rebuilt: each Play makes
// an AudioObject (its own GameObject, under the given parent or at the top level where it survives
// scene loads) that "plays" a blank clip of one second, counted in Time.deltaTime steps. Music
// loops until stopped, and a new PlayMusic stops the music before it. What is playing is known by
// name; every sound belongs to a category ("Music" for PlayMusic, "SFX" otherwise). Category
// volumes are kept; pausing goes by category.
using System.Collections.Generic;
using UnityEngine;

public static class AudioController
{
    private const string MusicCategory = "Music";
    private const string SfxCategory = "SFX";

    private static readonly Dictionary<string, float> s_categoryVolumes =
        new Dictionary<string, float>();
    private static readonly List<AudioObject> s_playing = new List<AudioObject>();
    private static AudioObject s_music;

    public static AudioObject Play(string audioID)
    {
        return Play(audioID, null);
    }

    public static AudioObject Play(string audioID, Transform parentObj)
    {
        return Create(audioID, SfxCategory, false, parentObj);
    }

    public static AudioObject PlayMusic(string audioID)
    {
        if (s_music != null)
        {
            s_music.Stop();
        }
        s_music = Create(audioID, MusicCategory, true, null);
        return s_music;
    }

    public static bool IsPlaying(string audioID)
    {
        foreach (AudioObject audio in Playing())
        {
            if (audio.audioID == audioID)
            {
                return true;
            }
        }
        return false;
    }

    public static void Stop(string audioID, float fadeOut)
    {
        foreach (AudioObject audio in Playing())
        {
            if (audio.audioID == audioID)
            {
                audio.stopAfterFadeOut = true;
                audio.FadeOut(fadeOut);
            }
        }
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        s_categoryVolumes[name] = volume;
    }

    public static float GetCategoryVolume(string name) { return s_categoryVolumes.TryGetValue(name, out float volume) ? volume : 1f; }

    public static void PauseCategory(string categoryName)
    {
        foreach (AudioObject audio in Playing())
        {
            if (audio.category == categoryName)
            {
                audio.paused = true;
            }
        }
    }

    public static void UnpauseAll()
    {
        foreach (AudioObject audio in Playing())
        {
            audio.paused = false;
        }
    }

    internal static void Remove(AudioObject audio)
    {
        s_playing.Remove(audio);
    }

    // The sounds still playing; those destroyed with their parent are dropped.
    private static List<AudioObject> Playing()
    {
        s_playing.RemoveAll(audio => audio == null || !audio.isPlaying);
        return new List<AudioObject>(s_playing);
    }

    private static AudioObject Create(string audioID, string category, bool loop, Transform parent)
    {
        GameObject go = new GameObject("AudioObject " + audioID);
        if (parent != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
        }
        else
        {
            Object.DontDestroyOnLoad(go);
        }
        AudioObject audio = go.AddComponent<AudioObject>();
        audio.Begin(audioID, category, loop);
        s_playing.Add(audio);
        return audio;
    }
}
