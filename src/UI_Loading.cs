/*
 * Shows a loading screen across a scene change. It fades in, loads the scene named in StatManager
 * asynchronously, then fades out and destroys itself. The first tween in m_tweens carries the
 * finish callback that moves each stage on, and Update polls the load until it completes.
 */
using UnityEngine;
using System.Collections.Generic;



public class UI_Loading : MonoBehaviour
{
	bool m_loading;
	AsyncOperation m_async;
	
	public List<UITweener> m_tweens;
	
	void Start()
	{
		// Kept alive through the load so the fade out can run in the new scene.
		DontDestroyOnLoad(this);
		TweenIn();
	}
	
	void Update()
	{
		if (m_async!=null)
		{
			// m_loading makes the fade out start only once, even though isDone stays true.
			if (m_async.isDone && m_loading)
			{
				TweenOut();
				m_loading = false;
			}
		}
	}
	
	void LoadLevel()
	{
		m_loading = true;
		m_async = Application.LoadLevelAsync(Core.StatManager.Scene);
	}
	
	public void TweenInComplete()
	{
		LoadLevel();
	}
	
	public void TweenOutComplete()
	{
		Handheld.StopActivityIndicator();
		Destroy(gameObject);
	}
	
	public void TweenIn()
	{
		Handheld.StartActivityIndicator();
		// Holds alpha at 1 for one second, so the screen stays opaque a moment before loading
		// begins.
		SetAlphas(m_tweens,1.0f,1.0f,1.0f);
		SetTweenPlays(m_tweens,true);
		m_tweens[0].eventReceiver = gameObject;
		m_tweens[0].callWhenFinished = "TweenInComplete";
	}
	
	public void TweenOut()
	{
		// Fades from opaque to clear over half a second.
		SetAlphas(m_tweens,1.0f,0.0f,0.5f);
		SetTweenPlays(m_tweens,true);
		m_tweens[0].eventReceiver = gameObject;
		m_tweens[0].callWhenFinished = "TweenOutComplete";
	}
	
	public void SetTweenPlays(List<UITweener> InTweens, bool InForward)
	{
		foreach (UITweener tween in InTweens)
		{
			SetPlay(tween,InForward);
		}
	}	
	
	public void SetAlphas(List<UITweener> InTweens, float InFrom, float InTo, float InDuration)
	{
		foreach (TweenAlpha tween in InTweens)
		{
			SetAlpha(tween,InFrom,InTo,InDuration);
		}
	}	
	
	void SetPlay(UITweener InTween, bool InForward)
	{
		// Resets and replays every tweener on the same object, not only the one listed.
		UITweener[] tweens = InTween.gameObject.GetComponents<UITweener>();
		for (int i=0; i < tweens.Length; ++i)
		{
			tweens[i].Reset();
			tweens[i].Play(InForward);
		}
	}
	
	void SetAlpha(TweenAlpha InTween, float InFrom, float InTo, float InDuration)
	{
		TweenAlpha[] alphas = InTween.gameObject.GetComponents<TweenAlpha>();
		for (int i=0; i < alphas.Length; ++i)
		{
			alphas[i].from = InFrom;
			alphas[i].to = InTo;
			alphas[i].duration = InDuration;
		}
	}
}
