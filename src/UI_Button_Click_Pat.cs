/*
 * Runs a button's exit. A click restarts its rotation and position tweens forward, both naming
 * m_functionName as finish callback. A coroutine then sends the other buttons and the play button
 * away, slides the eye button to x 150, and after m_thisbuttondelay sends this button away too.
 * OnEnable restores the rotation range and a one-second duration and clears both callbacks;
 * OnDisable brings the play button back and plays the eye tween backward between zero points.
 */
using UnityEngine;
using System.Collections;

public class UI_Button_Click_Pat : UI 
{
	public GameObject m_targetGO;
	
	public string m_functionName;
	
	public float m_tweenTime;
	public float m_thisbuttondelay;
	
	public Vector3 m_rotTweenFrom = new Vector3(0,0,-20);
	public Vector3 m_rotTweenTo = new Vector3(0,0,30);
	
	public TweenRotation m_rotTween;
	public TweenPosition m_posTween;
	
	public TweenPosition m_otherbutton1;
	public TweenPosition m_otherbutton2;
	public TweenPosition m_otherbutton3;
	public TweenPosition m_otherbutton4;
	
	public TweenPosition m_thisbutton;  //added for delay on this button's exit
	
	public TweenPosition m_playButtonTween;
	public TweenPosition m_eyeButtonTween;
	
	Vector3 m_eyeButtonTweenTo = new Vector3(150,0,0);
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		if(m_rotTween != null)
		{
			m_rotTween.from = m_rotTweenFrom;
			m_rotTween.to = m_rotTweenTo;
			m_rotTween.duration = 1;
			m_rotTween.callWhenFinished = null;
		}
		
		if(m_posTween != null)
		{
			m_posTween.callWhenFinished = null;
		}
		
		if(m_eyeButtonTween != null)
		{
			m_eyeButtonTween.Reset();
		}
	}
	
	void OnClick()
	{
		if(m_rotTween != null)
		{
			m_rotTween.from = m_rotTweenFrom;
			m_rotTween.to = m_rotTweenTo;
			m_rotTween.duration = m_tweenTime;
			m_rotTween.Reset();
			m_rotTween.Play(true);
			
			if(m_targetGO != null)
			{
				// Without a target, the rotation tween keeps whatever event receiver it already
				// has.
				m_rotTween.eventReceiver = m_targetGO;
			}
				
			m_rotTween.callWhenFinished = m_functionName;
		}
		
		if(m_posTween != null)
		{
			m_posTween.Reset();
			m_posTween.Play(true);
			
			m_posTween.callWhenFinished = m_functionName;
		}
		
		StartCoroutine(OtherButtons());
	}
	
	public IEnumerator OtherButtons()
	{
		SharedData.PlayTween(m_otherbutton1,false);
		SharedData.PlayTween(m_otherbutton2,false);
		SharedData.PlayTween(m_otherbutton3,false);
		SharedData.PlayTween(m_otherbutton4,false);
		
		SharedData.PlayTween(m_playButtonTween,false);
		
		if(m_eyeButtonTween != null)
		{
			m_eyeButtonTween.to = m_eyeButtonTweenTo;
			m_eyeButtonTween.from = SharedData.Zero;
			m_eyeButtonTween.Play(true);
		}
		
		// Waits in scaled seconds; even a zero delay lets at least one frame pass before this
		// button leaves.
		yield return new WaitForSeconds(m_thisbuttondelay);
		
		SharedData.PlayTween(m_thisbutton,false);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		SharedData.PlayTween(m_playButtonTween,true);
		
		if(m_eyeButtonTween != null)
		{
			// With both ends at zero, playing backward holds the eye button at its rest point.
			m_eyeButtonTween.to = SharedData.Zero;
			m_eyeButtonTween.from = SharedData.Zero;
			m_eyeButtonTween.Play(false);
		}
	}
}
