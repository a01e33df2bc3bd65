using UnityEngine;

public class UI_Results_Pat : UI 
{
	private Vector3 m_buttonPos = new Vector3(0f, 0f, 0f);
	
	public TweenPosition m_mainTween = null;
	
	public GameObject m_buttonMenu = null;
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		
		SetHomeButtonPosition();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		
		// Dropping the finish callback stops a stale callback from moving the button when the
		// scale and position tweens are next run together.
		m_mainTween.callWhenFinished = null; //this line needed for setting the position when activating together both, Tween scale and TweenPos
	}
	
	public void SetHomeButtonPosition()
	{
		// In the menu the button is centred at x 0, except when the last placement was -97, which
		// is kept. Elsewhere it sits at x -97.
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU && m_buttonPos.x != -97f)
		{
			m_buttonPos.x = 0;
			m_buttonMenu.transform.localPosition = m_buttonPos;
		}
		else
		{
			m_buttonPos.x= -97;
			m_buttonMenu.transform.localPosition = m_buttonPos;
		}
	}
}
