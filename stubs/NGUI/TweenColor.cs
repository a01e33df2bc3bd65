// Stand-in for NGUI's TweenColor: changes the colour of the widget on its object, or the first one
// below it, from -> to.
using UnityEngine;

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    private UIWidget m_widget;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        if (m_widget == null)
        {
            m_widget = FindWidget();
        }
        if (m_widget != null)
        {
            m_widget.color = Color.Lerp(from, to, factor);
        }
    }
}
