 using UnityEngine;


/// <summary>
/// Shop tab that picks which powerup the menu shows.
/// </summary>
public class UI_ShopPowerup : UI
{
	// Instance

	public DataHolder_Shop.EPowerupType m_powerup;	// The powerup holder

	/// <summary>
	/// Stores the chosen powerup on the menu, then logs it. Only JETPACK, MAGNET and SHIELD send an
	/// analytics event.
	/// </summary>
	public void BtnClicked_Powerup()	// A powerup was chosen with the UIToggle, event called from the UIManager
    {
		Core.GameManager.ObjectManager.Menu.DesiredPowerup = m_powerup;
		switch( m_powerup )
		{
			case DataHolder_Shop.EPowerupType.JETPACK :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_POWERUPS, "backspacks" );
				break;

			case DataHolder_Shop.EPowerupType.MAGNET :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_POWERUPS, "magnets" );
				break;

			case DataHolder_Shop.EPowerupType.SHIELD :
				Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_POWERUPS, "shields" );
				break;
		}
	}
}
