// Stand-in for NGUI's UIButtonSound: plays a click sound when its object is clicked. There is no
// sound device and no clip, so the base click plays nothing; OnClick is virtual so the game's own
// button sound can override it.
using UnityEngine;

public class UIButtonSound : MonoBehaviour
{
    public enum Trigger
    {
        OnClick,
    }

    public Trigger trigger = Trigger.OnClick;

    public virtual void OnClick()
    {
    }
}
