/*
 * A click plays the position tween backward over 0.2 seconds. Its finish callback Return then
 * replays it forward over 0.25 seconds.
 */
using UnityEngine;


public class UIEquipped_Hit_Pat : Actor 
{
	public TweenPosition m_tween;
	
	private void OnClick()
	{
		Hit();	
	}
	
	private void Hit()
	{
		if(m_tween != null)
		{
			m_tween.duration = 0.2f;
		}
		
		m_tween.Play(false);
		m_tween.callWhenFinished = "Return";
	}
	
	private void Return()
	{
		if(m_tween != null)
		{
			m_tween.callWhenFinished = null;
		}
		
		m_tween.duration = 0.25f;
		m_tween.Play(true);	
	}
}
