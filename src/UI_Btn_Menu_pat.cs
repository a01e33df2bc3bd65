/*
 * Opens the menu on click. The background slides out with BtnClicked_Menu as its finish callback,
 * the back button hides, the up tween plays backward, and three edge menus go through
 * SharedData.PlayTween. OnDisable undoes the click's setup: it restores the background start
 * point, clears its callback, shows the back button, moves the up tween's start to y -650 and
 * re-enables m_pScript.
 */
using UnityEngine;

public class UI_Btn_Menu_pat : UI 
{
	public TweenPosition m_tweenup;
	public TweenPosition m_tweendwn;
	public TweenPosition m_tweenBG;
	
	public TweenPosition m_T_menuEtween;
	public TweenPosition m_TL_menuEtween;
	public TweenPosition m_L_menuEtween;
	
	public GameObject m_backButton;
	public GameObject m_replayButton;
	
	Vector3 m_replayPosNotActive = new Vector3(0,-370,0);
	Vector3 m_replayPosActive = new Vector3(160,-370,0);
	
	Vector3 m_tweenBgFrom = new Vector3(600,0,0);
	Vector3 m_tweenUpFrom = new Vector3(0,1000,0);
	Vector3 m_tweenUpFromDisable = new Vector3(0,-650,0);
	
	public UISprite m_headerBG;
	
	public UIButtonMessage m_pScript;
	
	public override void Initialize()
	{
		base.Initialize();
		
		// The button sits at x 160 when the replay button is active and at x 0 otherwise, at y
		// -370 in both cases.
		if(!m_replayButton.activeSelf) transform.localPosition = m_replayPosNotActive;
		if(m_replayButton.activeSelf) transform.localPosition = m_replayPosActive;
	}
	
	private void OnClick()
	{
		if(m_tweenBG != null)
		{
			m_tweenBG.from = m_tweenBgFrom;
			m_tweenBG.Play(false);
			m_tweenBG.callWhenFinished = "BtnClicked_Menu";
		}
		
		SharedData.SetActiveUI(m_backButton, false);
		
		if(m_tweenup != null)
		{
			m_tweenup.from = m_tweenUpFrom;
			m_tweenup.to = SharedData.Zero;
			m_tweenup.Play(false);
		}
		
		if(m_tweendwn != null)
		{
			// Only the down tween's target changes here; it is not played.
			m_tweendwn.to = SharedData.Zero;
		}
		
		SharedData.PlayTween(m_T_menuEtween,false);
		SharedData.PlayTween(m_TL_menuEtween,false);
		SharedData.PlayTween(m_L_menuEtween,true);
	}
	
	public override void OnDisable()
	{
		base.OnDisable();
		
		if(m_tweenBG != null)
		{
			m_tweenBG.from = SharedData.Zero;
			m_tweenBG.callWhenFinished = null;
		}
		
		SharedData.SetActiveUI(m_backButton, true);
		
		if(m_tweenup != null)
		{
			m_tweenup.from = m_tweenUpFromDisable;
		}
		
		if(m_pScript != null)
		{
			m_pScript.enabled = true;
		}	
	}
}
