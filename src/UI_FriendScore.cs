/*
 * Holds a friend's name, AJ flag and score. Each Heartbeat copies the name into the label and
 * shows the AJ marker only when the flag is set; the score is not displayed here.
 */
using UnityEngine;

public class UI_FriendScore : UI
{
	public GameObject m_aj;
	
	string m_name;
	bool m_isAJ;
	float m_score;
	
	public UILabel m_labelName;
	
	public string Name
	{
		get
		{
			return m_name;	
		}
		set
		{
			m_name = value;	
		}
	}
	
	public bool IsAJ
	{
		get
		{
			return m_isAJ;	
		}
		set
		{
			m_isAJ = value;	
		}
	}
	
	public float Score
	{
		get
		{
			return m_score;	
		}
		set
		{
			m_score = value;	
		}
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		
		m_labelName.text = m_name;
		
		SharedData.SetActiveUI(m_aj, m_isAJ);
	}
}
