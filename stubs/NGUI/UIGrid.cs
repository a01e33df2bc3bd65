// Stand-in for NGUI 2.x's UIGrid as the game's grids use it: Reposition lines up the children that
// are active in the hierarchy in one row, in hierarchy order, at x 0, 200, 400 and so on and y 0,
// each keeping its depth (z). The game only ever turns sorted off, so nothing is sorted. A
// Reposition asked for before Start is done at Start and again at the next Update.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    // The width of a cell: the game's grids keep NGUI's default.
    private const float CellWidth = 200f;

    public bool sorted = false;

    private bool m_askedBeforeStart;

    protected void Start()
    {
        Reposition();
    }

    protected void Update()
    {
        if (m_askedBeforeStart)
        {
            m_askedBeforeStart = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        // The engine marks a behaviour started just before its Start.
        if (!m_started)
        {
            m_askedBeforeStart = true;
            return;
        }

        float x = 0f;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child.gameObject.activeInHierarchy)
            {
                child.localPosition = new Vector3(x, 0f, child.localPosition.z);
                x += CellWidth;
            }
        }
    }
}
