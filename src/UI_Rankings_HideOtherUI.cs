/*
 * Plays three position tweens forward when this panel is enabled and in reverse when it is
 * disabled, so those elements move with this panel's visibility.
 */
using UnityEngine;

public class UI_Rankings_HideOtherUI : UI 
{
	public TweenPosition m_tweenpos_TL = null;
	public TweenPosition m_tweenpos_TR = null;	
	public TweenPosition m_tweenpos_InGame_TL = null;

	public override void OnEnable ()
	{
		base.OnEnable ();
		SharedData.PlayTween(m_tweenpos_TL, true);
		SharedData.PlayTween(m_tweenpos_TR, true);
		SharedData.PlayTween(m_tweenpos_InGame_TL, true);
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		SharedData.PlayTween(m_tweenpos_TL, false);
		SharedData.PlayTween(m_tweenpos_TR, false);
		SharedData.PlayTween(m_tweenpos_InGame_TL, false);
	}
}
