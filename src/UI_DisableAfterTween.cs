/*
 * On enable, points every listed position tween's finish callback at DisableAll, which deactivates
 * each listed object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_DisableAfterTween : UI
{
	public List<TweenPosition> m_allTweens = new List<TweenPosition>();
	
	public List<GameObject> m_allGameobjects = new List<GameObject>();
	
	public override void OnEnable()
	{
		base.OnEnable();
		
		foreach(TweenPosition tween in m_allTweens)
		{
			// This overwrites any callback already set on these tweens.
			tween.callWhenFinished = "DisableAll";
		}
	}
	
	public void DisableAll()
	{
		foreach(GameObject go in m_allGameobjects)
		{							
			go.SetActive(false);
		}
	}
}
