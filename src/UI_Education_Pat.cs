/*
 * Activates the assigned UI object when ShowUIHideCover is called; does nothing if unassigned.
 */
using UnityEngine;


public class UI_Education_Pat : UI
{
	public GameObject m_UI;
	
	public void ShowUIHideCover()
	{
		if(m_UI != null)
		{
			m_UI.SetActive(true);	
		}
	}
}
