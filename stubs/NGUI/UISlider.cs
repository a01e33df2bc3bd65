// Stand-in for NGUI 2.x's UISlider, laid out along x. sliderValue runs from 0 to 1; the
// foreground's x scale when first shown is the slider's width. A value stretches the foreground to
// that share of the width and puts the thumb at its end, so whatever follows the thumb sees it.
// A finger held on the slider (OnPress) moves the value by its travel along x over the width.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public Transform foreground;
    public Transform thumb;

    [SerializeField] private float m_value = 1f;

    private float m_width = -1f;
    private bool m_held;
    private float m_heldAtX;
    private float m_heldAtValue;

    public float sliderValue
    {
        get { return m_value; }
        set { Show(value); }
    }

    protected void Start()
    {
        Show(m_value);
    }

    protected void Update()
    {
        if (m_held)
        {
            Show(m_heldAtValue + (Input.mousePosition.x - m_heldAtX) / m_width);
        }
    }

    public void OnPress(bool pressed)
    {
        m_held = pressed && m_width > 0f;
        m_heldAtX = Input.mousePosition.x;
        m_heldAtValue = m_value;
    }

    private void Show(float value)
    {
        if (m_width < 0f)
        {
            m_width = foreground != null ? foreground.localScale.x : 0f;
        }
        m_value = Mathf.Clamp01(value);

        float end = m_width * m_value;
        if (foreground != null)
        {
            foreground.localScale = new Vector3(end, foreground.localScale.y, foreground.localScale.z);
        }
        if (thumb != null)
        {
            float start = foreground != null ? foreground.localPosition.x : 0f;
            thumb.localPosition = new Vector3(start + end, thumb.localPosition.y, thumb.localPosition.z);
        }
    }
}
