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

    private bool mLoop;
    private float mTime;
    private float mFadeLeft;

    public float clipLength
    {
        get { return BlankClipLength; }
    }

    internal void Begin(string id, string categoryName, bool loop)
    {
        audioID = id ?? "";
        category = categoryName;
        mLoop = loop;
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
        mFadeLeft = fadeOutLength;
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

        if (mFadeLeft > 0f)
        {
            mFadeLeft -= delta;
            if (mFadeLeft <= 0f && stopAfterFadeOut)
            {
                Stop();
                return;
            }
        }

        mTime += delta;
        if (mTime >= BlankClipLength)
        {
            if (mLoop)
            {
                mTime -= BlankClipLength;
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
