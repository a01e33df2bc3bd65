// Stand-in for NGUI's UILocalize. No localization table ships with the game, so a key is shown as
// it is: Localize() puts the key on the UILabel of the same object. Like NGUI, it localizes on
// Start and again on each enable after that, and an empty key is taken from the label's text.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key = "";

    protected void Start()
    {
        Localize();
    }

    protected void OnEnable()
    {
        // Before Start the label is left alone: Start localizes it.
        if (m_started)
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
        label.text = key;
    }
}
