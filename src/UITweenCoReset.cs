/*
 * Each time the object is enabled, resets the color tween and plays it forward.
 */
using UnityEngine;

public class UITweenCoReset : Actor
{
	public TweenColor TweenCo;

	private void OnEnable()
	{
                TweenCo.Reset();
                TweenCo.Play(true);
	}
}
