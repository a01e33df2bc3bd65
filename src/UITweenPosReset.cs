/*
 * Each time the object is enabled, resets the position tween and plays it forward, skipping when
 * unassigned.
 */
using UnityEngine;


public class UITweenPosReset : Actor 
{
	public TweenPosition TweenPos;

	private void OnEnable()
	{
		if(TweenPos != null)
		{
			TweenPos.Reset();		
			TweenPos.Play(true);
		}
	}
}
