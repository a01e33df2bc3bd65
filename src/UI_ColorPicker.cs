using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Crayon swatch that picks a random blob and tints it with a more saturated version of m_color.
/// </summary>
public class UI_ColorPicker : UI
{
	public static int lastRandomIndex;   //uses a static to track if same one was chosen. If so, re-randomize it.
	
	UISprite m_sprite;
	
	public Color m_color;
	
	//highlight tween
	public NGUI_CenterOnChild m_centeredObject;
	
	public TweenScale m_highLightSc1;
	public TweenScale m_highLightSc2;
	public TweenScale m_highLightSc3;
	
	public TweenPosition m_highLightPo1;
	public TweenPosition m_highLightPo2;
	public TweenPosition m_highLightPo3;
	
	public GameObject m_blob1;
	public GameObject m_blob2;
	public GameObject m_blob3;
	
	public List<GameObject> m_blobList = new List<GameObject>(); 
	public List<UISprite> m_blobSpriteList = new List<UISprite>(); 
	
	public override void Initialize()
	{
		base.Initialize();
		
		//This makes sure we don't get the same pen as last time.
		int randomIndex = SharedData.Randomize(0,m_blobList.Count);
		for(int i = 0; i < 3; i++) //only allows 3 attempts to select a new pen. After, we'll just use this one.
		{
			if(randomIndex != lastRandomIndex)
				break;

			randomIndex = SharedData.Randomize(0,m_blobList.Count);
		}
		lastRandomIndex = randomIndex;
		
		GameObject blob = m_blobList[randomIndex];	
		m_sprite = m_blobSpriteList[randomIndex];
		
		HSLColor hsl = new HSLColor(m_color);
		// Doubles saturation, so a colour at s 0.4 turns to 0.8.
		hsl.s *= 2.0f;
		m_sprite.color = hsl.ToRGBA();
		blob.SetActive(true);
	}

	public void BtnClicked_ColorPicker()
	{
		m_centeredObject.CenterOn(gameObject.transform, true);
		
	}

	
	//highlight tween
	
	public void TweenBlob()
	{
		// Only the first active blob plays its scale and position highlights.
		if(m_blob1.activeSelf)
			SharedData.PlayTween(m_highLightSc1,true,true);
		else if(m_blob2.activeSelf)
			SharedData.PlayTween(m_highLightSc2,true,true);
		else if(m_blob3.activeSelf)
			SharedData.PlayTween(m_highLightSc3,true,true);
		if(m_blob1.activeSelf)
			SharedData.PlayTween(m_highLightPo1,true,true);
		else if(m_blob2.activeSelf)
			SharedData.PlayTween(m_highLightPo2,true,true);
		else if(m_blob3.activeSelf)
			SharedData.PlayTween(m_highLightPo3,true,true);
	}

}
