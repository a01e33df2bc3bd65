 /*
  * Stretches a fill sprite with a slider: each Heartbeat sets its x scale to the thumb's x offset
  * from the fill's start position recorded in Initialize.
  */
 using UnityEngine;

public class UI_SliderFill_Pat : UI
{
	// Instance

	public UISlider m_slider;	// The slider
	public UISprite m_fill;		// The sprite fill
	public float m_maxFill = 210.0f;
	private float m_minFill;
	private Vector3 m_localScale;


	// Methods

	public override void Initialize()
	{
		base.Initialize();

		m_localScale = m_fill.transform.localScale;
		m_minFill = m_fill.transform.localPosition.x;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();

		float fill = m_slider.thumb.transform.localPosition.x - m_minFill;
		m_localScale.x = fill;
		m_fill.transform.localScale = m_localScale;
	}
}
