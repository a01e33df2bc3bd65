/*
 * Each click flips the FPS object's own active flag, when it is assigned.
 */
using UnityEngine;

public class UI_Debug_FPS_Btn : UI 
{
	public GameObject m_fps;
	
	private void OnClick()
	{
		if(m_fps != null)
		{
			m_fps.SetActive(!m_fps.activeSelf);
		}
	}
}
