// Stand-in for NGUI's UISprite: keeps the name of the atlas sprite it shows and its colour. The
// atlas art is missing, so a sprite is only its name.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] private string m_spriteName = "";

    public string spriteName
    {
        get { return m_spriteName; }
        set { m_spriteName = value ?? ""; }
    }
}
