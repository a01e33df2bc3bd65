// Stand-in for NGUI 2.x's UITweener, the base of the Tween* components. Each Update (after delay)
// moves the tween factor by Time.deltaTime / duration, forward or backward as the last Play said,
// and samples the subclass at that factor (linear). Once: the factor stops at its end, the tween
// sends callWhenFinished to eventReceiver (when both are set, with the tweener as argument) and
// disables itself unless the message played it the other way. Loop: wraps round. PingPong: turns
// back at each end. Play enables the tween; Reset puts the factor back at its start for the
// current direction and samples it.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public Style style = Style.Once;
    public float delay = 0f;
    public float duration = 1f;
    public int tweenGroup = 0;
    public GameObject eventReceiver;
    public string callWhenFinished = "";

    private bool mStarted;
    private float mDelayLeft;
    private float mDuration = 0f;
    private float mAmountPerDelta = 1000f;
    private float mFactor = 0f;

    private float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                float amount = duration > 0f ? 1f / duration : 1000f;
                mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>The widget a colour or alpha tween drives: on its object, or the first one below it.</summary>
    protected UIWidget FindWidget()
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null)
        {
            UIWidget[] below = GetComponentsInChildren<UIWidget>(true);
            if (below.Length > 0)
            {
                widget = below[0];
            }
        }
        return widget;
    }

    protected void Start()
    {
        Sample(mFactor, false);
    }

    protected void Update()
    {
        float delta = Time.deltaTime;

        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            return;
        }

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);

            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            {
                eventReceiver.SendMessage(callWhenFinished, this,
                    SendMessageOptions.DontRequireReceiver);
            }

            // The message may have played the tween again the other way; then it keeps running.
            if ((mFactor == 1f && mAmountPerDelta > 0f) || (mFactor == 0f && mAmountPerDelta < 0f))
            {
                enabled = false;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward)
        {
            mAmountPerDelta = -mAmountPerDelta;
        }
        enabled = true;
    }

    public void Reset()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    private void Sample(float factor, bool isFinished)
    {
        OnUpdate(Mathf.Clamp01(factor), isFinished);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
