/*
 * Category button that stores its inspector-set category as the menu's desired category and logs
 * an open event for it. Choosing leaderboards also hides the top bar; any other category only sets
 * the desired category.
 */
using UnityEngine;

public class UI_ShopCategory : UI
{
	public DataHolder_Shop.EShopCategory m_category;
	
	public void BtnClicked_Category()
	{
		Core.GameManager.ObjectManager.Menu.DesiredCategory = m_category;
		switch(m_category)
		{
		case DataHolder_Shop.EShopCategory.AVATAR:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_KANGAROO,"open");
			break;	
		case DataHolder_Shop.EShopCategory.CLOTHING:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_CLOTHING,"open");
			break;
		case DataHolder_Shop.EShopCategory.POWERUPS:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_POWERUPS,"open");
			break;
		case DataHolder_Shop.EShopCategory.LEADERBOARDS:
			Core.GameManager.ObjectManager.TopBar.HideTopBar();
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.LEADERBOARD,"open");
			break;
		}
	}
}
