// Stand-in for NGUI's UILocalize. No localization table ships with the game, so a key is shown as
// it is: Localize() puts the key on the UILabel of the same object. Like NGUI, it localizes on
// Start and again on each enable after that, and an empty key is taken from the label's text.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key = "";

    private bool mStarted;

    protected void Start()
    {
        mStarted = true;
        Localize();
    }

    protected void OnEnable()
    {
        if (mStarted)
        {
            Localize();
        }
    }

    public void Localize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(key))
        {
            key = label.text;
        }
        label.text = key ?? "";
    }
}
