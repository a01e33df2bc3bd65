// Stand-in for NGUI's UILabel: keeps the text it shows (never null) and its colour.
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] private string m_text = "";

    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }
}
