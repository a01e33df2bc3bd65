/*
 * Spins four gears from the vertical position of an active panel. Heartbeat sets absolute Z
 * angles, so the gears track scrolling without accumulating rotation.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_Gears : UI 
{

	public GameObject m_gear_T_LG;
	public GameObject m_gear_T_SM;
	public GameObject m_gear_B_LG;
	public GameObject m_gear_B_SM;
	
	
	
	Vector3 m_eulerGear_T_LG;
	Vector3 m_eulerGear_T_SM;
	Vector3 m_eulerGear_B_LG;
	Vector3 m_eulerGear_B_SM;
	
	public List<GameObject> m_panels = new List<GameObject>();

	public float m_rotationSpeed1 = 1;
	public float m_rotationSpeed2 = -1;
	
	public override void Heartbeat()
	{	
		base.Heartbeat();
		
		// When several panels are active, the last active one in the list decides the angles,
		// since each overwrites the previous values.
		for(int i = 0; i < m_panels.Count; i++)
		{
			if(m_panels[i].activeSelf)
			{
				float posY = m_panels[i].transform.localPosition.y;
				
				// Example: posY 90 with default speeds gives top large 90, top small -90, bottom
				// large -90 and bottom small 90 degrees.
				m_eulerGear_T_LG.z = posY * m_rotationSpeed1;
				m_eulerGear_T_SM.z = posY * m_rotationSpeed2;
				m_eulerGear_B_LG.z = posY * m_rotationSpeed1 * -1;
				m_eulerGear_B_SM.z = posY * m_rotationSpeed2 * -1;
				
				m_gear_T_LG.transform.eulerAngles = m_eulerGear_T_LG;
				m_gear_T_SM.transform.eulerAngles = m_eulerGear_T_SM;
				m_gear_B_LG.transform.eulerAngles = m_eulerGear_B_LG;
				m_gear_B_SM.transform.eulerAngles = m_eulerGear_B_SM;
			}
		}
	}
}
