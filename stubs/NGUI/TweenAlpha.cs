// Stand-in for NGUI 2.x's TweenAlpha: fades the alpha of the widget (UILabel, UISprite, UITexture)
// on its object, or the first one below it, from -> to.
using UnityEngine;

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    private UIWidget m_widget;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (m_widget == null)
        {
            m_widget = FindWidget();
        }
        if (m_widget != null)
        {
            m_widget.alpha = from * (1f - factor) + to * factor;
        }
    }
}
