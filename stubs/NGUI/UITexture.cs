// Stand-in for NGUI's UITexture: a widget showing a texture; the code only fades its colour.
using UnityEngine;

public class UITexture : UIWidget
{
}
