 using UnityEngine;

/// <summary>
/// Shop tab that picks which clothing attach point the menu shows.
/// </summary>
public class UI_ShopLocation : UI
{
	// Instance

	public AnimalAccessoryAttachPoint m_attachPoint;	// The location holder

	/// <summary>
	/// Stores the attach point on the menu before logging. Any attach point other than Head, Back
	/// or Feet is still stored but sends no analytics event.
	/// </summary>
	public void BtnClicked_Location()	// A location was chosen with the UIToggle, event called from the UIManager
	{
		Core.GameManager.ObjectManager.Menu.DesiredClothingLocation = m_attachPoint;
		switch( m_attachPoint )
		{
			case AnimalAccessoryAttachPoint.Head :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_CLOTHING, "hats" );
				break;

			case AnimalAccessoryAttachPoint.Back :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_CLOTHING, "torso" );
				break;

			case AnimalAccessoryAttachPoint.Feet :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_CLOTHING, "shoes" );
				break;
		}
	}
}
