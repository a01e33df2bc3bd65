/*
 * Each time the object is enabled, this restarts the camera and close button tweens forward and
 * runs the alpha tween over m_duration. When the alpha tween finishes, its callback Disable
 * deactivates the screenshot object.
 */
using UnityEngine;


public class UIScreenShot_Pat : Actor 
{
	public TweenAlpha m_tweenAlpha;
	public TweenPosition m_cameraBtnTween;
	public TweenPosition m_closeBtnTween;
	public GameObject m_screenshotGO;
	
	
	public float m_duration;
	
	public void OnEnable()
	{
		ResetTweens();
		PlayTweens();

		if(m_tweenAlpha != null)
		{
			// Reset first so the fade starts from its beginning on every enable.
			m_tweenAlpha.Reset();
			m_tweenAlpha.duration = m_duration;
			m_tweenAlpha.callWhenFinished = "Disable";
			m_tweenAlpha.Play(true);
		}
	}
	
	public void Disable()
	{
		SharedData.SetActive(m_screenshotGO,false);
	}
	
	public void ResetTweens()
	{
		m_cameraBtnTween.Reset();
		m_closeBtnTween.Reset();
	}

	public void PlayTweens()
	{
		m_cameraBtnTween.Play(true);
		m_closeBtnTween.Play(true);
	}
}
