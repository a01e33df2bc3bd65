// Stand-in for NGUI 2.x's UISlider (horizontal): sliderValue runs from 0 to 1. Setting it scales
// the foreground to that fraction of the full size along x and moves the thumb to the
// foreground's end, so whatever follows the thumb sees the value. The full size is fullSize, or
// the foreground's scale when fullSize is left at zero. Dragging is the example's part: it sets
// sliderValue.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform foreground;
    public Transform thumb;
    public Vector2 fullSize = Vector2.zero;

    [SerializeField] private float rawValue = 1f;

    private bool mInitDone;
    private Vector2 mSize;

    public float sliderValue
    {
        get { return rawValue; }
        set { Set(value); }
    }

    protected void Start()
    {
        Set(rawValue);
    }

    private void Set(float value)
    {
        if (!mInitDone)
        {
            mInitDone = true;
            mSize = fullSize;
            if (mSize == Vector2.zero && foreground != null)
            {
                mSize = new Vector2(foreground.localScale.x, foreground.localScale.y);
            }
        }

        rawValue = Mathf.Clamp01(value);

        if (foreground != null)
        {
            Vector3 scale = foreground.localScale;
            scale.x = mSize.x * rawValue;
            foreground.localScale = scale;
        }
        if (thumb != null)
        {
            Vector3 pos = thumb.localPosition;
            pos.x = (foreground != null ? foreground.localPosition.x : 0f) + mSize.x * rawValue;
            thumb.localPosition = pos;
        }
    }
}
