// Stand-in for NGUI's UISprite: keeps the name of the atlas sprite it shows and its colour. The
// atlas art is missing, so a sprite is only its name.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] private string mSpriteName = "";

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value ?? ""; }
    }
}
