/*
 * Plays the chosen menu sound on click, but only while the component is enabled and its trigger is
 * OnClick.
 */
using UnityEngine;

public class UI_ButtonSound : UIButtonSound
{
	public SharedData.EMenuAudio m_audio;
	
	public override void OnClick()
	{
		if(enabled && trigger == Trigger.OnClick)
		{
			SharedData.PlayMenuAudio(m_audio);
		}
	}
}
