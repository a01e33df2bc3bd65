// Stand-in for NGUI's UIWidget: the base of labels, sprites and textures. Nothing is drawn; a
// widget keeps its colour and alpha so tweens and fades can be followed and read back.
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
    [SerializeField] private Color m_color = Color.white;

    public Color color
    {
        get { return m_color; }
        set { m_color = value; }
    }

    public float alpha
    {
        get { return m_color.a; }
        set { Color c = m_color; c.a = value; m_color = c; }
    }

    // Art is missing, so the pixel size is unknown: only the position is snapped to whole pixels.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        transform.localPosition = pos;
    }
}
