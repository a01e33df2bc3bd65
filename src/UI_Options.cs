/*
 * Options panel that pauses the game when shown and copies the stored music and effects volumes
 * onto two sliders. Every heartbeat it applies the slider values to the audio categories, and it
 * writes them back to stored stats when disabled. Closing plays the tween in reverse and counts
 * down its duration in Heartbeat before hiding the panel. Closing also either resumes gameplay
 * through the HUD or unpauses.
 */
using UnityEngine;

public class UI_Options : UI
{
	public TweenPosition m_tween = null;
	public UISlider m_sliderMusic = null;
	public UISlider m_sliderSfx = null;
	
	private bool m_tutorialEnabled = false;
	
	public GameObject m_loggedIn = null;
	public GameObject m_loggedOut = null;
	
	public GameObject m_exitAJJump = null;
	
	private float m_timer = 0.0f;
	
	public override void Initialize()
	{
		base.Initialize ();
		m_sliderMusic.sliderValue = Core.StatManager.GetAudioMusic();
		m_sliderSfx.sliderValue = Core.StatManager.GetAudioSfx();
	}
	
	public override void OnEnable ()
	{
		base.OnEnable ();
		m_tween.Play(true);
		Core.GameManager.SetPaused(true);
		// Read again on every enable, not only in Initialize, so the sliders match stored values
		// changed since the last showing.
		m_sliderMusic.sliderValue = Core.StatManager.GetAudioMusic();
		m_sliderSfx.sliderValue = Core.StatManager.GetAudioSfx();
	}
	
	public override void OnDisable ()
	{
		base.OnDisable ();
		Core.StatManager.SetAudioMusic(m_sliderMusic.sliderValue);
		Core.StatManager.SetAudioSfx(m_sliderSfx.sliderValue);
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		
		AudioController.SetCategoryVolume("SFX", m_sliderSfx.sliderValue);
		// Ambience follows the effects slider; no slider of its own drives it.
		AudioController.SetCategoryVolume("Ambience", m_sliderSfx.sliderValue);
		AudioController.SetCategoryVolume("Music", m_sliderMusic.sliderValue);
		
		// BtnClicked_OptionsBack sets m_timer to the tween duration. With a 0.5 s duration, the
		// panel hides on the first frame where the summed deltaTime reaches 0.5, letting the
		// reverse tween play out.
		if(m_timer > 0)
		{
			m_timer -= Time.deltaTime;
			if(m_timer <= 0)
			{
				SharedData.SetActiveUI(gameObject, false);
			}
		}
		// The exit button is shown only while the stat manager is in the GAMEPLAY state.
		SharedData.SetActiveUI (m_exitAJJump, Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY);
		
		bool loggedIn = Core.FensaRioManager.IsLoggedIn;
		if(loggedIn)
		{
			SharedData.SetActiveUI (m_loggedIn, true);
			SharedData.SetActiveUI (m_loggedOut, false);
		}
		else
		{
			SharedData.SetActiveUI (m_loggedIn, false);
			SharedData.SetActiveUI (m_loggedOut, true);
		}
	}
	
	public void BtnClicked_Tutorial()
	{
		m_tutorialEnabled = !m_tutorialEnabled;
	}

	public void BtnClicked_OptionsBack()
	{
		// Arms the countdown that Heartbeat uses to deactivate the panel after the reverse tween.
		m_timer = m_tween.duration;
		m_tween.Play(false);
		
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
		{
			Core.GameManager.ObjectManager.HUD.ResumeGameplay();
			Debug.Log ("Resume Gameplay");
		}
		else 
		{
			Core.GameManager.SetPaused(false);
			Debug.Log ("SetPaused: False");
		}
	}
}
