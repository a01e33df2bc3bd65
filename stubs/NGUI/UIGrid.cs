// Stand-in for NGUI 2.x's UIGrid: lays its children out in cells of cellWidth x cellHeight, in a
// row (Horizontal) or a column (Vertical), wrapping after maxPerLine when that is above zero.
// Children go in hierarchy order, or by name when sorted; the hierarchy order itself is never
// changed. Children not active in the hierarchy are skipped when hideInactive. Like NGUI, a
// Reposition asked for before Start waits for Start.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;
    public bool hideInactive = true;

    private bool mStarted;
    private bool mRepositionNow;

    protected void Start()
    {
        mStarted = true;
        Reposition();
    }

    protected void Update()
    {
        if (mRepositionNow)
        {
            mRepositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        if (!mStarted)
        {
            mRepositionNow = true;
            return;
        }

        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; i++)
        {
            Transform t = myTrans.GetChild(i);
            if (t != null && (!hideInactive || t.gameObject.activeInHierarchy))
            {
                list.Add(t);
            }
        }
        if (sorted)
        {
            // A stable sort, so children with equal names keep their hierarchy order.
            list = list.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        }

        int x = 0;
        int y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}
