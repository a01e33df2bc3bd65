/*
 * Switches the screen between normal and photo modes. Hide logs an analytics event, disables the
 * eye and play colliders, hides the eye button object, plays the menu, camera and top tweens
 * forward over m_duration, shows the camera and close icons, restarts the close button tween and
 * sets TakingPicture. Show reverses these steps with backward tweens and clears the flag. The
 * cameras tween uses the PlayTween overload without m_duration in both directions.
 */
using UnityEngine;

public class UI_Button_Eye : UI
{
	public TweenPosition m_leftMenu;
	public TweenPosition m_backButton;
	public TweenPosition m_topLeftMenu;
	public TweenPosition m_topRightMenu;
	public TweenPosition m_playButton;  //bottomCenter
	public TweenPosition m_eyeButton;
	public TweenPosition m_debugStuff;
	
	public TweenPosition m_closeButton;
	
	public TweenPosition m_topUI;
	
	public TweenPosition m_cameras;
	public TweenPosition m_cameraButton;
	public TweenPosition m_leftMenu_BG;
	
	public BoxCollider m_buttonCollider;
	public BoxCollider m_playButtonCollider;
	
	public GameObject m_cameraIcon;
	public GameObject m_closeIcon;
	
	public GameObject m_eyeButtonGO;
	
	public float m_duration;
	
	Vector3 m_eyeButtonTo = new Vector3(0,87,0);

	public void Hide()
	{		
		Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.PORTRAIT, "open");
		
		if(m_buttonCollider != null)
		{
			m_buttonCollider.enabled = false;
		}
		
		// Unlike m_buttonCollider, the play collider has no null check, so it must be assigned.
		m_playButtonCollider.enabled = false;
		
		SharedData.SetActiveUI(m_eyeButtonGO,false);
		
		SharedData.PlayTween(m_cameras,true);
		SharedData.PlayTween(m_leftMenu,m_duration,true);
		SharedData.PlayTween(m_backButton,m_duration,true);
		SharedData.PlayTween(m_topLeftMenu,m_duration,true);
		SharedData.PlayTween(m_leftMenu_BG,m_duration,true);
		SharedData.PlayTween(m_topRightMenu,m_duration,true);
		SharedData.PlayTween(m_playButton,m_duration,true);
		
		if(m_eyeButton != null)
		{
			m_eyeButton.duration = m_duration;
			// The eye button moves from the origin up to y 87, replacing whatever range its tween
			// had.
			m_eyeButton.to = m_eyeButtonTo;
			m_eyeButton.from = SharedData.Zero;
			m_eyeButton.Play(true);	
		}
		
		SharedData.PlayTween(m_debugStuff,m_duration,true);
		
		SharedData.PlayTween(m_topUI,m_duration,true);
		
		SharedData.SetActiveUI(m_cameraIcon,true);
		SharedData.PlayTween(m_cameraButton,m_duration,true);
		
		SharedData.SetActiveUI(m_closeIcon,true);
		
		if(m_closeButton != null)
		{
			m_closeButton.duration = m_duration;
			// Reset so the close button slides in from its start position on every Hide.
			m_closeButton.Reset();
			m_closeButton.Play(true);
		}
				
		Core.GameManager.TakingPicture = true;
	}
	
	public void Show()
	{
		if(m_buttonCollider != null)
		{
			m_buttonCollider.enabled = true;
		}
		
		m_playButtonCollider.enabled = true;
		
		SharedData.SetActiveUI(m_eyeButtonGO,true);
		
		SharedData.PlayTween(m_cameras,false);
		
		SharedData.PlayTween(m_leftMenu,m_duration,false);
		SharedData.PlayTween(m_leftMenu_BG,m_duration,false);
		
		SharedData.PlayTween(m_backButton,m_duration,false);
		SharedData.PlayTween(m_topLeftMenu,m_duration,false);
		SharedData.PlayTween(m_topRightMenu,m_duration,false);
		SharedData.PlayTween(m_playButton,m_duration,false);
		// Plays backward over the range Hide set, from y 87 to zero.
		SharedData.PlayTween(m_eyeButton,m_duration,false);
		SharedData.PlayTween(m_debugStuff,m_duration,false);
		SharedData.PlayTween(m_cameraButton,m_duration,false);
		SharedData.PlayTween(m_topUI,m_duration,false);

		SharedData.SetActiveUI(m_cameraIcon,false);
		SharedData.SetActiveUI(m_closeIcon,false);
		
		Core.GameManager.TakingPicture = false;
	}
	
	public void EnablePlayCollider()
	{
		if(m_playButtonCollider.enabled == false)
		{
			m_playButtonCollider.enabled = true;
		}
	}
}
