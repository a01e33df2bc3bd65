/*
 * Each time the object is enabled, resets the rotation tween and plays it forward.
 */
using UnityEngine;


public class UITweenRotReset : Actor 
{
	public TweenRotation TweenRot;

	private void OnEnable()
	{
		TweenRot.Reset();		
		TweenRot.Play(true);
	}
}
