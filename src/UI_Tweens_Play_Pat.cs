/*
 * Each time the object is enabled, it runs the base UI OnEnable and then plays four position
 * tweens through SharedData.PlayTween.
 */
using UnityEngine;

public class UI_Tweens_Play_Pat : UI
{
    public TweenPosition m_tween1;
    public TweenPosition m_tween2;
    public TweenPosition m_tween3;
    public TweenPosition m_tween4;

    public override void OnEnable()
    {
        base.OnEnable();

        SharedData.PlayTween(m_tween1);
        SharedData.PlayTween(m_tween2);
        SharedData.PlayTween(m_tween3);
        SharedData.PlayTween(m_tween4);
    }
}
