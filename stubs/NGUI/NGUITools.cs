// Stand-in for NGUI 2.x's NGUITools (SetActive only). Turning an object on also turns on its
// children when none of them is on, and theirs in the same way, as NGUI 2.x did for engines whose
// active state was not nested. Turning an object off only turns that object off.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(state);
        if (!state)
        {
            return;
        }
        Transform t = go.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                return;
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            SetActive(t.GetChild(i).gameObject, true);
        }
    }
}
