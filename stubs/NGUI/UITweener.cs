// Stand-in for NGUI 2.x's UITweener, the base of the Tween* components. A tween runs its subclass
// between from (0) and to (1) over duration seconds, a straight line in time, each Update while it
// is enabled, in the direction the last Play gave (forward at first). Once: it stops at the end it
// was heading for, sends callWhenFinished to eventReceiver (when both are set, with the tweener as
// argument) and switches itself off, unless that message played it again the other way, when it
// keeps running. Loop: past one end it goes on from the other. PingPong: it turns round at either
// end. A tween without a duration gets to its end in one frame. Play switches the tween on; Reset
// puts it at the start of its direction and shows it there.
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
    public float duration = 1f;
    public int tweenGroup = 0;
    public GameObject eventReceiver;
    public string callWhenFinished = "";

    // How far along the tween is, 0 at from and 1 at to, and which way it is going.
    private float m_progress;
    private bool m_forward = true;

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
        Show();
    }

    protected void Update()
    {
        float step = duration > 0f ? (1f / duration) * Time.deltaTime : 2f;
        m_progress += m_forward ? step : -step;

        if (m_progress >= 0f && m_progress <= 1f)
        {
            Show();
        }
        else if (style == Style.Loop)
        {
            m_progress += m_progress > 1f ? -1f : 1f;
            Show();
        }
        else if (style == Style.PingPong)
        {
            m_progress = m_progress > 1f ? 2f - m_progress : -m_progress;
            m_forward = !m_forward;
            Show();
        }
        else
        {
            Finish();
        }
    }

    private void Finish()
    {
        float end = m_forward ? 1f : 0f;
        m_progress = end;
        OnUpdate(end, true);
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
        {
            eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
        }
        // Played the other way (or reset) by the message, it goes on; otherwise it is done.
        if (m_progress == (m_forward ? 1f : 0f))
        {
            enabled = false;
        }
    }

    public void Play(bool forward)
    {
        m_forward = forward;
        enabled = true;
    }

    public void Reset()
    {
        m_progress = m_forward ? 0f : 1f;
        Show();
    }

    private void Show()
    {
        OnUpdate(Mathf.Clamp01(m_progress), false);
    }

    protected abstract void OnUpdate(float factor, bool isFinished);
}
