/*
 * Hands the alpha tween to SharedData.PlayTween each time the object is enabled.
 */
using UnityEngine;

public class UITweenAReset : Actor
{
	public TweenAlpha TweenA;

	private void OnEnable()
	{
		SharedData.PlayTween(TweenA, true, true);
	}
}
