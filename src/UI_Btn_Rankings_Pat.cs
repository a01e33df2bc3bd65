/*
 * On click, disables m_pScript and plays the background, up and down tweens forward. It also tints
 * the header and plays the top and top-left menu tweens forward.
 */
using UnityEngine;

public class UI_Btn_Rankings_Pat : UI 
{
	public TweenPosition m_tweenup;
	public TweenPosition m_tweendwn;
	public UISprite m_headerBG;
	
	public TweenPosition m_tweenBG;
	
	/// <summary>
	/// Header tint given as 0-255 channel values divided by 255, fully opaque.
	/// </summary>
	Color m_headerColor = new Color(66.0f/255.0f, 52.0f/255.0f, 33.0f/255.0f, 1);
	Vector3 m_tweenBgFrom = new Vector3(-600,0,0);
	Vector3 m_tweenUpTo = new Vector3(0,46,0);
	
	public TweenPosition m_T_menuEtween;
	public TweenPosition m_TL_menuEtween;
	
	public UIButtonMessage m_pScript;
	
	void OnClick()
	{
		if(m_pScript != null)
		{
			m_pScript.enabled = false;
		}
		
		if(m_tweenBG != null)
		{
			m_tweenBG.duration = 0.5f;
			m_tweenBG.from = m_tweenBgFrom;
			m_tweenBG.callWhenFinished = null;
			m_tweenBG.Play(true);
		}
			
		if(m_tweenup != null)
		{
			m_tweenup.to = m_tweenUpTo;
			m_tweenup.Play(true);
		}
		
		if(m_tweendwn != null)
		{
			// Setting the target equal to the start makes the down tween play without moving.
			m_tweendwn.to = m_tweendwn.from;
			m_tweendwn.Play(true);
		}
		
		if(m_headerBG != null)
		{
			m_headerBG.color = m_headerColor;
		}
		
		SharedData.PlayTween(m_T_menuEtween,true);
		SharedData.PlayTween(m_TL_menuEtween,true);
	}
}
