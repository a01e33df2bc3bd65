using UnityEngine;

///////////////////////////////////////////////////////////////////////////////////////////////////
/// Center On Child
///////////////////////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// Centres a grid on one of its children: the grid, the child's parent, is moved in its own parent
/// so that the child sits at that parent's origin, the middle of the panel. The child is recorded
/// as centeredObject at once, before an animated move has arrived.
/// </summary>
public class NGUI_CenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }

	// Each frame an animated move covers deltaTime times this of the distance left.
	private static float m_springStrength = 8f;

	private Transform m_grid;
	private Vector3 m_gridTarget;
	private bool m_moving;

	/// <summary>
	/// With inAnimate the grid eases there over the next frames, otherwise it jumps. Scale is
	/// allowed for, rotation is not. Example: child at local x 300 in a grid of scale 1 puts the
	/// grid at local x -300.
	/// </summary>
	public void CenterOn(Transform inChild, bool inAnimate)
	{
		if (inChild == null || inChild.parent == null)
		{
			return;
		}

		centeredObject = inChild.gameObject;
		m_grid = inChild.parent;

		Vector3 childOffset = inChild.localPosition;
		Vector3 gridScale = m_grid.localScale;
		m_gridTarget = new Vector3(-childOffset.x * gridScale.x, -childOffset.y * gridScale.y, m_grid.localPosition.z);

		if (inAnimate)
		{
			m_moving = true;
		}
		else
		{
			m_grid.localPosition = m_gridTarget;
			m_moving = false;
		}
	}

	void Update()
	{
		if (!m_moving)
		{
			return;
		}

		if (m_grid == null)
		{
			m_moving = false;
			return;
		}

		m_grid.localPosition = Vector3.Lerp(m_grid.localPosition, m_gridTarget, Time.deltaTime * m_springStrength);

		// The last hundredth of a unit is closed in one step, so the move ends.
		if (Vector3.Distance(m_grid.localPosition, m_gridTarget) < 0.01f)
		{
			m_grid.localPosition = m_gridTarget;
			m_moving = false;
		}
	}
}
