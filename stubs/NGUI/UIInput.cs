// Stand-in for NGUI 2.x's UIInput on a mobile device. Selecting the input (NGUI sends
// OnSelect(true) when it is touched, or set selected) opens the on-screen keyboard
// (TouchScreenKeyboard) with its text; each frame the keyboard's text is copied in and shown on
// the label followed by caratChar. When the keyboard is done, the input submits: it sends
// functionName (default "OnSubmit") with the text to eventReceiver (its own object when none is
// set), then deselects. A cancelled or closed keyboard deselects without submitting. The label's
// text at the start is the default text, shown again whenever the input is empty and not
// selected. One input is selected at a time.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    public string caratChar = "|";
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";

    private static UIInput mSelected;

    private string mText = "";
    private string mDefaultText = "";
    private bool mDoInit = true;
    private TouchScreenKeyboard mKeyboard;

    public string text
    {
        get
        {
            Init();
            return mText;
        }
        set
        {
            Init();
            mText = value ?? "";
            UpdateLabel();
        }
    }

    public bool selected
    {
        get { return mSelected == this; }
        set
        {
            if (value && mSelected != this)
            {
                UIInput previous = mSelected;
                mSelected = this;
                if (previous != null)
                {
                    previous.OnSelect(false);
                }
                OnSelect(true);
            }
            else if (!value && mSelected == this)
            {
                mSelected = null;
                OnSelect(false);
            }
        }
    }

    private void Init()
    {
        if (mDoInit)
        {
            mDoInit = false;
            if (label != null)
            {
                mDefaultText = label.text;
            }
        }
    }

    // NGUI's selection message; also what the selected setter calls.
    public void OnSelect(bool isSelected)
    {
        Init();
        if (isSelected)
        {
            if (mSelected != this)
            {
                selected = true;
                return;
            }
            mKeyboard = TouchScreenKeyboard.Open(mText);
        }
        else
        {
            if (mSelected == this)
            {
                mSelected = null;
            }
            if (mKeyboard != null)
            {
                mKeyboard.active = false;
                mKeyboard = null;
            }
        }
        UpdateLabel();
    }

    protected void Update()
    {
        if (mKeyboard == null || !selected)
        {
            return;
        }

        string typed = mKeyboard.text ?? "";
        if (typed != mText)
        {
            mText = typed;
            UpdateLabel();
        }

        if (mKeyboard.wasCanceled || (!mKeyboard.done && !mKeyboard.active))
        {
            selected = false;
        }
        else if (mKeyboard.done)
        {
            mKeyboard = null;
            GameObject receiver = eventReceiver != null ? eventReceiver : gameObject;
            receiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
            selected = false;
        }
    }

    public void UpdateLabel()
    {
        Init();
        if (label == null)
        {
            return;
        }
        if (selected)
        {
            label.text = mText + caratChar;
        }
        else
        {
            label.text = mText.Length > 0 ? mText : mDefaultText;
        }
    }
}
