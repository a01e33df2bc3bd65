/*
 * A pooled wall actor that follows the level's vertical scroll and hands itself back to the
 * LevelManager once it falls out of view. After each spawn, the first SetPosition only records the
 * wall's starting y and LevelManager.MoveLevelY at that moment. Later calls place the wall at that
 * y plus how far MoveLevelY has moved since. Heartbeat checks renderer visibility and height to
 * decide when to reset the wall.
 */
using System;
using System.Linq;
using UnityEngine;

// ---------------------------------------------------------------------------------------------------------------------

public class Wall : Actor
{
	public Transform AttachmentOffset;
	
	int m_index;
	
	float m_coordY;
	float m_MoveLevelDiffY;
	
	Vector3 m_position;
	bool m_positionInitialized;

	public bool m_visible;
	public string m_visibleRenderer;
	
	// ------------------------------------------------------------------------------------------------------------------

	public int Index
	{
		get { return m_index; }
		set { m_index = value; }
	}
	
	// ------------------------------------------------------------------------------------------------------------------

	public Vector3 Position
	{
		get { return m_position; }
	}
	
	// ------------------------------------------------------------------------------------------------------------------

	public override void Awake()
	{
		base.Awake();
		
		// The "offset" child is looked up in the spawned model and exposed as the attachment
		// point.
		AttachmentOffset = m_spawnedModel.transform.FindChildByName("offset", false);
	}

	// ------------------------------------------------------------------------------------------------------------------
	
	public bool OnScreen()
	{
		bool hasOneVisible = false;
		
		// Stops at the first visible renderer and records its object name; null entries are
		// skipped.
		for(int i = 0; i < m_renderers.Length; i++)
		{
			if(m_renderers[i] != null && m_renderers[i].isVisible == true)
			{
				m_visibleRenderer = m_renderers[i].gameObject.name;
				hasOneVisible = true;
				break;
			}
		}
		
		m_visible = hasOneVisible;
		return hasOneVisible;
	}

	// ------------------------------------------------------------------------------------------------------------------

	public override void Heartbeat()
	{
		base.Heartbeat();
		
		// && binds tighter than ||. The wall resets when it is below 0 and no renderer is visible,
		// at or below -50 in any case, or below -25 when the object name contains "intro". For
		// example, a visible wall at -30 resets only if it is an intro piece.
		if(m_position.y < 0 && !OnScreen()
			|| m_position.y <= -50 || (m_position.y < -25 && gameObject.name.Contains("intro")))
		{
			Core.GameManager.ObjectManager.LevelManager.ResetWall(this);
		}
	}
	
	// ------------------------------------------------------------------------------------------------------------------

	void InitPosition(Vector3 InPosition, float InMoveLevelY)
	{
		// The baseline comes from LevelManager.MoveLevelY at the first call after spawning.
		m_MoveLevelDiffY = Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
		m_coordY = InPosition.y;
	}

	// ------------------------------------------------------------------------------------------------------------------

	public void SetPosition(Vector3 InPosition, float InMoveLevelY)
	{
		// The first call after a spawn records the baseline without moving the transform.
		if (!m_positionInitialized)
		{
			// Calculate relative height
			InitPosition(InPosition, InMoveLevelY);
			m_positionInitialized = true;

		}
		else
		{
			m_position.x = InPosition.x;
			// For example, start y 10, baseline 100 and current MoveLevelY 95 give y = 10 + (95 -
			// 100) = 5.
			m_position.y = m_coordY + (InMoveLevelY - m_MoveLevelDiffY);
			// Keeps the transform's current depth.
			m_position.z = gameObject.transform.localPosition.z;

			gameObject.transform.localPosition = m_position;
		}
	}
		
	// ------------------------------------------------------------------------------------------------------------------

	public override void OnSpawned()
	{
		base.OnSpawned();

		// Cleared on every spawn so a reused pool instance captures a new baseline on its next
		// SetPosition.
		m_positionInitialized = false;
		m_position = SharedData.Zero;
	}

	// ------------------------------------------------------------------------------------------------------------------

	public override void Despawn()
	{
		base.Despawn();
		
		// Returns the object to the "Walls" pool.
		SharedData.Despawn(gameObject.transform, "Walls");
	}

	// ------------------------------------------------------------------------------------------------------------------
	
	public override void OnDespawned()
	{
		base.OnDespawned();
	}

	// ------------------------------------------------------------------------------------------------------------------
}
