// Stand-in for NGUI 2.x's UIInput on a mobile device. Selecting the input (NGUI sends
// OnSelect(true) when it is touched) opens the on-screen keyboard (TouchScreenKeyboard) with its
// text; each frame the keyboard's text is copied in and shown on the label followed by caratChar.
// When the keyboard is done, the input submits: it sends functionName (default "OnSubmit") with the
// text to eventReceiver (its own object when none is set), then lets go. A cancelled or closed
// keyboard lets go without submitting. What the label says when the input is first used is its
// placeholder, shown again whenever the input is empty and not selected. One input is selected at
// a time.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string caratChar = "|";
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    private static UIInput s_focused;

    private string m_typed = "";
    private string m_placeholder;
    private TouchScreenKeyboard m_keyboard;

    public string text
    {
        get
        {
            ReadPlaceholder();
            return m_typed;
        }
        set
        {
            ReadPlaceholder();
            m_typed = value ?? "";
            UpdateLabel();
        }
    }

    public bool selected
    {
        get { return s_focused == this; }
    }

    // The label's text the first time the input is used.
    private void ReadPlaceholder()
    {
        if (m_placeholder == null)
        {
            m_placeholder = label != null ? label.text : "";
        }
    }

    // NGUI's selection message.
    public void OnSelect(bool isSelected)
    {
        ReadPlaceholder();
        if (isSelected)
        {
            UIInput previous = s_focused;
            s_focused = this;
            if (previous != null && previous != this)
            {
                previous.OnSelect(false);
            }
            m_keyboard = TouchScreenKeyboard.Open(m_typed);
        }
        else
        {
            if (selected)
            {
                s_focused = null;
            }
            if (m_keyboard != null)
            {
                m_keyboard.active = false;
                m_keyboard = null;
            }
        }
        UpdateLabel();
    }

    protected void Update()
    {
        if (m_keyboard == null || !selected)
        {
            return;
        }

        TouchScreenKeyboard keyboard = m_keyboard;
        string typed = keyboard.text ?? "";
        if (typed != m_typed)
        {
            m_typed = typed;
            UpdateLabel();
        }

        bool closed = keyboard.wasCanceled || (!keyboard.done && !keyboard.active);
        if (!closed && keyboard.done)
        {
            m_keyboard = null;
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            receiver.SendMessage(functionName, m_typed, SendMessageOptions.DontRequireReceiver);
        }
        if ((closed || keyboard.done) && selected)
        {
            OnSelect(false);
        }
    }

    public void UpdateLabel()
    {
        ReadPlaceholder();
        if (label == null)
        {
            return;
        }
        if (selected)
        {
            label.text = m_typed + caratChar;
        }
        else
        {
            label.text = m_typed.Length > 0 ? m_typed : m_placeholder;
        }
    }
}
