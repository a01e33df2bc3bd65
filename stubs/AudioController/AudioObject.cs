// Stand-in for the audio toolkit's AudioObject: one sound being played, by name (audioID). Its
// blank clip lasts one second of Time.deltaTime steps (music loops), not counting time spent
// paused. FadeOut fades it over the given time and then, when stopAfterFadeOut, stops it. A
// stopped sound destroys its GameObject, so a kept reference compares equal to null afterwards,
// as with the toolkit's pooled objects.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
    // Every clip is blank and this long, in seconds.
    private const float BlankClipLength = 1f;

    public bool stopAfterFadeOut = true;

    internal string audioID = "";
    internal string category = "";
    internal bool paused;
    internal bool isPlaying;

    private bool m_loop;
    private float m_played;
    private float m_fadeLeft;

    public float clipLength
    {
        get { return BlankClipLength; }
    }

    internal void Begin(string id, string categoryName, bool loop)
    {
        audioID = id ?? "";
        category = categoryName;
        m_loop = loop;
        isPlaying = true;
    }

    public void FadeOut(float fadeOutLength)
    {
        if (!isPlaying)
        {
            return;
        }
        if (fadeOutLength <= 0f)
        {
            if (stopAfterFadeOut)
            {
                Stop();
            }
            return;
        }
        m_fadeLeft = fadeOutLength;
    }

    internal void Stop()
    {
        if (!isPlaying)
        {
            return;
        }
        isPlaying = false;
        AudioController.Remove(this);
        Destroy(gameObject);
    }

    protected void Update()
    {
        if (!isPlaying || paused)
        {
            return;
        }

        float delta = Time.deltaTime;

        if (m_fadeLeft > 0f)
        {
            m_fadeLeft -= delta;
            if (m_fadeLeft <= 0f && stopAfterFadeOut)
            {
                Stop();
                return;
            }
        }

        m_played += delta;
        if (m_played >= BlankClipLength)
        {
            if (m_loop)
            {
                m_played -= BlankClipLength;
            }
            else
            {
                Stop();
            }
        }
    }

    protected void OnDestroy()
    {
        isPlaying = false;
        AudioController.Remove(this);
    }
}
