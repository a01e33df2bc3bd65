/*
 * Customize button that sets the menu's desired customize mode from its inspector value and logs
 * which avatar option was opened: color, eyes or pattern. Other modes log nothing.
 */
using UnityEngine;

public class UI_ShopCustomize : UI 
{
	public DataHolder_Shop.EShopCustomize m_customize;

	public void BtnClicked_Customize()
	{
		Core.GameManager.ObjectManager.Menu.DesiredCustomize = m_customize;
		
		switch(m_customize)
		{
		case DataHolder_Shop.EShopCustomize.COLOR:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_KANGAROO,"color");
			break;	
		case DataHolder_Shop.EShopCustomize.EYES:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_KANGAROO,"eyes");
			break;
		case DataHolder_Shop.EShopCustomize.PATTERN:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_KANGAROO,"pattern");
			break;
		}
	}
}
