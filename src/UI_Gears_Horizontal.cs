/*
 * Turns two gear graphics in step with sliding panels, and shows two extra objects only while this
 * UI is enabled. Each heartbeat reads the local x of every active panel and writes it, scaled,
 * into each gear's z rotation, so the gears appear to be driven by the slide.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_Gears_Horizontal : UI
{
	public GameObject m_gear_L_LG;
	public GameObject m_gear_R_LG;
	public GameObject m_gears_toggle1;
	public GameObject m_gears_toggle2;

	Vector3 m_eulerGear_L_LG;
	Vector3 m_eulerGear_R_LG;

	public List<GameObject> m_panels = new List<GameObject>();
	public float m_rotationSpeed1 = 1.0f;
	public float m_rotationSpeed2 = -1.0f;

	public override void OnEnable()
	{
		base.OnEnable();
		m_gears_toggle1.SetActive(true);
		m_gears_toggle2.SetActive(true);
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		for (int i=0; i<m_panels.Count; i++)
		{
			if (m_panels[i].activeSelf)
			{
				float moveX = m_panels[i].transform.localPosition.x;
				// With the default speeds, a panel at x 30 sets the left gear to 30 degrees and
				// the right gear to -30, so the gears turn opposite ways. If several panels are
				// active, the last one in the list sets the final angles.
				m_eulerGear_L_LG.z = moveX * m_rotationSpeed1;
				m_eulerGear_R_LG.z = moveX * m_rotationSpeed2;
				m_gear_R_LG.transform.eulerAngles = m_eulerGear_R_LG;
				m_gear_L_LG.transform.eulerAngles = m_eulerGear_L_LG;
			}
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
		m_gears_toggle1.SetActive(false);
		m_gears_toggle2.SetActive(false);
	}
}
