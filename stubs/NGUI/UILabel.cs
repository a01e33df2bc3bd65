// Stand-in for NGUI's UILabel: keeps the text it shows (never null) and its colour.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }
}
