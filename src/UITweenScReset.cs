/*
 * Each time the object is enabled, resets the scale tween and plays it forward.
 */
using UnityEngine;

public class UITweenScReset : Actor 
{
	public TweenScale TweenSc;

	private void OnEnable()
	{
		TweenSc.Reset();		
		TweenSc.Play(true);
	}
}
