// Stand-in for NGUI's TweenRotation: turns the local rotation from the Euler angles from -> to
// (spherical interpolation, so the shorter way round).
using UnityEngine;

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        Quaternion start = Quaternion.Euler(from);
        Quaternion end = Quaternion.Euler(to);
        transform.localRotation = Quaternion.Slerp(start, end, factor);
    }
}
