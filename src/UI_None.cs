/*
 * Handles the shop's "none" button. It unequips the current item and refreshes what can be bought.
 * It then resets one slot, chosen by the menu's current clothing location, customize mode or
 * powerup type.
 */
using UnityEngine;

public class UI_None : UI
{
	public void BtnClicked_None()
	{
		Core.GameManager.ObjectManager.Menu.UnEquipItem();
		
		Core.GameManager.ObjectManager.Menu.UpdatePurchaseables();
		
		// The checks run in priority order: clothing location first, then customize mode, then the
		// powerups category. So PATTERN is reset only when no head, back or feet location is
		// current.
		if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Head)
		{
			Core.GameManager.ObjectManager.Menu.ResetClothingHead();
		}
		else if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Back)
		{
			Core.GameManager.ObjectManager.Menu.ResetClothingBack();
		}
		else if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Feet)
		{
			Core.GameManager.ObjectManager.Menu.ResetClothingFeet();
		}
		else if(Core.GameManager.ObjectManager.Menu.CurrentCustomize == DataHolder_Shop.EShopCustomize.PATTERN)
		{
			Core.GameManager.ObjectManager.Menu.ResetPattern();
		}
		else if(Core.GameManager.ObjectManager.Menu.CurrentCategory == DataHolder_Shop.EShopCategory.POWERUPS)
		{
			if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.JETPACK)
			{
				Core.GameManager.ObjectManager.Menu.ResetJetpack();
			}
			else if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.MAGNET)
			{
				Core.GameManager.ObjectManager.Menu.ResetMagnet();
			}
			else if(Core.GameManager.ObjectManager.Menu.CurrentPowerup == DataHolder_Shop.EPowerupType.SHIELD)
			{
				Core.GameManager.ObjectManager.Menu.ResetShield();
			}
		}
		else
		{
			// Reached only when none of the checks above match and the category is not POWERUPS. A
			// powerup other than these three falls through the inner checks without a warning.
			Debug.LogWarning ("NONE not setup for this category");
		}
		
	}
}
