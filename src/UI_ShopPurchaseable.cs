/*
 * Drives one shop tile. It registers with the menu while it exists, caches its purchased, unlocked
 * and equipped flags from the stat manager, and redraws its price, use count, icon tint and
 * overlays from those flags on every Heartbeat. Clicking the tile makes it the menu's selected
 * item and centres the colour pickers for its type on the stored colour indices. Clicking Buy
 * spends gems and records the purchase. The cached flags are reloaded only on the first Heartbeat
 * after OnEnable or Reset clears m_updated, so stat changes made elsewhere show up only after one
 * of those.
 */
using UnityEngine;

public class UI_ShopPurchaseable : UI
{
    // Instance

    private DataHolder_Shop.ShopData m_shopData;
    public UILocalize m_labelName;  // The name
    public GameObject m_price;
    public UISprite m_labelBG;
    public UILabel m_labelPrice;    // The price
    public Color  m_highlightLabel;
    public Color  m_highlightLabelBG;
    public Color  m_defaultLabel;
    public Color  m_defaultLabelBG;
    public UISprite m_icon;         // The graphic
    public GameObject m_equippedGO; // The icon for equipped
    public GameObject m_lockedGO;   // The overlay for when its locked
    public GameObject m_selectedGO; // The overlay for when its selected
    public GameObject m_eyeHightlight;
    public GameObject m_amount;
    public UILabel m_labelAmount;
    /// <summary>
    /// Becomes true after the first Heartbeat with shop data, once ObscuredPrice has been filled
    /// from m_price.
    /// </summary>
    private bool m_priceSet;
    /// <summary>
    /// Set by BtnClicked and by a successful purchase, and cleared by OnEnable and Reset. Only a
    /// selected tile can show the Buy button.
    /// </summary>
    private bool m_selected;
    private bool m_showBuy;
    private bool m_purchased;
    private bool m_unlocked;
    private bool m_equipped;
    /// <summary>
    /// While false, the next Heartbeat reloads the three cached flags through UpdateShop.
    /// </summary>
    private bool m_updated;
    public GameObject m_buy;


	// Properties

	public DataHolder_Shop.ShopData ShopData { get{ return m_shopData; } 	set{ m_shopData = value; }}	// Get & Set the shop data
	/// <summary>
	/// These return the cached flags from the last UpdateShop or purchase, not a live query.
	/// </summary>
	public bool Purchased { get{ return m_purchased; }}
	public bool Unlocked  { get{ return m_unlocked; }}
	public bool Equipped  { get{ return m_equipped; }}


	// Methods

	public override void Initialize()
	{
		base.Initialize();

		// Paired with RemovePurchaseable in OnDestroy, so the menu holds the tile only while it
		// exists.
		Core.GameManager.ObjectManager.Menu.AddPurchaseable( this );
	}

	public override void OnDestroy()
	{
		base.OnDestroy();

		Core.GameManager.ObjectManager.Menu.RemovePurchaseable( this );
	}

	private void IsPurchased()
	{
        // A free item counts as purchased even when the stat manager has no purchase recorded for
        // it.
        m_purchased = Core.StatManager.ExternalGetShopDataIsPurchased(m_shopData) || m_shopData.m_free;
	}

	private void IsUnlocked()
	{
        m_unlocked = Core.StatManager.ExternalGetShopDataIsUnlocked(m_shopData);
	}

	private void IsEquipped()
	{
        m_equipped = Core.StatManager.ExternalGetShopDataIsEquipped(m_shopData);
	}

	private void UpdateShop()
	{
		IsPurchased();
		IsEquipped();
		IsUnlocked();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		// The tile starts unselected, and its flags are marked stale so the next Heartbeat reloads
		// them.
		m_selected = false;
		m_updated = false;

        // Equipped is read at once rather than waiting for Heartbeat, so the equipped tile becomes
        // the menu's selection as soon as it is enabled.
        m_equipped = Core.StatManager.ExternalGetShopDataIsEquipped(m_shopData);
        if( m_equipped )
        {
            IsPurchased(); // the menu saves the selected tile's equipped flag as its purchased flag
            Core.GameManager.ObjectManager.Menu.SetSelectedItem( this );
        }

        // MakePixelPerfect resizes the icon to the native size of its current sprite.
        m_icon.MakePixelPerfect();
	}

	public override void OnDisable()
	{
		base.OnDisable();
		m_eyeHightlight.SetActive( false );
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		// A tile without shop data, such as the avatar tile handled in BtnClicked, skips all
		// redrawing.
		if( m_shopData == null )
		{
			return;
		}

		if( !m_priceSet )
		{
			// PurchaseItem and the price label both read ObscuredPrice, so it must be filled
			// before either is used.
			m_shopData.ObscuredPrice = m_shopData.m_price;
			m_priceSet = true;
		}
		if( !m_updated )
		{
			UpdateShop();
			m_updated = true;
		}
		m_labelName.gameObject.SetActiveUI( false );
		bool isPowerup = ( m_shopData.m_type == DataHolder_Shop.EType.POWERUP );
		// For example, an unlocked powerup that has already been bought still writes its price
		// here and shows its remaining uses below.
		bool drawBuyPerUse = ( m_unlocked && m_purchased && isPowerup ); //If powerup, can always buy
		if( !m_purchased || drawBuyPerUse )
		{
			if( m_unlocked )
			{
                // A locked tile keeps its old price text. That is harmless because m_price is
                // hidden for locked tiles further down.
                m_labelPrice.text = SharedData.FormatNumber((int)m_shopData.ObscuredPrice);
			}
		}
        int useAmount = 0;
        if( drawBuyPerUse )
        {
            // The use count is fetched only for a buyable owned powerup. A result of 0 leaves the
            // label unchanged and hides m_amount.
            useAmount = (int)Core.StatManager.GetPowerupUses( m_shopData );
            if( useAmount > 0 )
            {
                m_labelAmount.text = useAmount.ToString();
            }
        }        


		// Comparing first avoids a MakePixelPerfect resize on every frame.
		if( m_icon.spriteName != m_shopData.m_spriteName )
		{
			m_icon.spriteName = m_shopData.m_spriteName;
			m_icon.MakePixelPerfect();
		}

		if( m_shopData.m_type == DataHolder_Shop.EType.POWERUP )
		{
            // The powerup's m_index must be a valid index into m_boostColors.
            Color color = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[ m_shopData.m_index ];
			if( m_icon.color != color )
			{
				m_icon.color = color;
			}
		}
		if( m_shopData.m_type == DataHolder_Shop.EType.EYE )
		{
			if( !m_eyeHightlight.activeSelf )
			{
				m_eyeHightlight.SetActiveUI( true );
			}

            // The stored colour index for this item must fall inside m_eyeColors; the same holds
            // for m_patternColors below.
            int eyeColorIdx = Core.StatManager.GetColor( m_shopData, StatManager.EColors.EYE );
            Color color = Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors[ eyeColorIdx ];
			if( m_icon.color != color )
			{
				m_icon.color = color;
			}
		}
		else if( m_shopData.m_type == DataHolder_Shop.EType.PATTERN )
		{
            int patternColorIdx = Core.StatManager.GetColor( m_shopData, StatManager.EColors.PATTERN );
            Color color = Core.GameManager.ObjectManager.DataHolderColor.m_patternColors[ patternColorIdx ];
			if( m_icon.color != color )
			{
				m_icon.color = color;
			}
		}

		bool showPrice = !m_purchased && m_unlocked;
		bool showPriceIfPowerup = m_unlocked && m_shopData.m_type == DataHolder_Shop.EType.POWERUP;
		// Highlighting follows this tile's own selection, while the equipped overlay follows the
		// equipped state. Previewing the tile in the menu turns on both.
		bool isHighlighted = m_selected || Core.GameManager.ObjectManager.Menu.ItemPreviewed == this;
		bool isSelected = m_equipped || Core.GameManager.ObjectManager.Menu.ItemPreviewed == this;
		if( isHighlighted )
		{
			m_labelPrice.color = m_highlightLabel;
			m_labelBG.color = m_highlightLabelBG;
		}
		else
		{
			m_labelPrice.color = m_defaultLabel;
			m_labelBG.color = m_defaultLabelBG;
		}

		m_equippedGO.SetActiveUI( isSelected );
		m_selectedGO.SetActiveUI( isHighlighted );
		// The price shows for an unlocked item that is not yet owned, and for any unlocked powerup
		// even when it is owned.
		m_price.SetActiveUI(  showPrice || showPriceIfPowerup );
		m_amount.SetActiveUI( (drawBuyPerUse && useAmount > 0) );
		m_lockedGO.SetActiveUI( !m_unlocked );

        // These are the same conditions as the price display, but the Buy button also needs the
        // tile to be selected. For example, an owned, unlocked hat shows no Buy button even when
        // selected.
        bool drawBuy1 = !m_purchased && m_unlocked;
        bool drawBuy2 = m_purchased && m_unlocked && m_shopData.m_type == DataHolder_Shop.EType.POWERUP;
        m_showBuy = m_selected && ( drawBuy1  || drawBuy2 );//if not purchased AND switched on OR is powerup
        m_buy.SetActiveUI(m_showBuy);
    
	}

	public void Reset()
	{
		// This clears the selection and forces the flags to reload on the next Heartbeat, the same
		// as OnEnable does.
		m_selected = false;
		m_updated = false;
	}


	// UI Events

	public void BtnClicked()
	{
		// The menu updates its purchaseables before this tile is made the selected item.
		// m_selected is set last, after the pickers have been positioned.
		Core.GameManager.ObjectManager.Menu.UpdatePurchaseables();

		Core.GameManager.ObjectManager.Menu.SetSelectedItem( this );
		if( m_shopData != null && m_shopData.m_type == DataHolder_Shop.EType.EYE )
		{
			int typeIdx = m_shopData.m_index;
			// For eyes and patterns, m_index picks the type, and the stored colour index picks
			// which child of the left picker grid to centre on.
			Core.GameManager.ObjectManager.Menu.SetEye( typeIdx );

			UIGrid grid = Core.GameManager.ObjectManager.Menu.m_eyeColorPickerGridL;
            int colorIdx = Core.StatManager.GetColor(m_shopData, StatManager.EColors.EYE);
			Transform child = GetChild( grid, colorIdx );
			Core.GameManager.ObjectManager.Menu.m_uiEyeCenterOnChildL.CenterOn( child, false );
		}
		else if( m_shopData != null && m_shopData.m_type == DataHolder_Shop.EType.PATTERN )
		{
			int typeIdx = m_shopData.m_index;
			Core.GameManager.ObjectManager.Menu.SetPattern( typeIdx );

			UIGrid grid = Core.GameManager.ObjectManager.Menu.m_patternColorPickerGridL;
            int colorIdx = Core.StatManager.GetColor(m_shopData, StatManager.EColors.PATTERN);
			Transform child = GetChild( grid, colorIdx );
			Core.GameManager.ObjectManager.Menu.m_uiPatternCenterOnChildL.CenterOn( child, false );
		}
		else if( m_shopData != null && m_shopData.m_type == DataHolder_Shop.EType.CLOTHING )
		{
			// Clothing centres both the main and the secondary colour grid for its attach point.
			// Any other attach point leaves the pickers where they are.
			if( m_shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head )
			{
				UIGrid gridL = Core.GameManager.ObjectManager.Menu.m_accessoryHeadColorPickerGridL;
                int colorIdxL = Core.StatManager.GetColor(m_shopData, StatManager.EColors.ACCESSORY_MAIN);
				Transform childL = GetChild( gridL, colorIdxL );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryHeadCenterOnChildL.CenterOn( childL, false );

				UIGrid gridR = Core.GameManager.ObjectManager.Menu.m_accessoryHeadColorPickerGridR;
                int colorIdxR = Core.StatManager.GetColor( m_shopData, StatManager.EColors.ACCESSORY_SECONDARY);
				Transform childR = GetChild( gridR, colorIdxR );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryHeadCenterOnChildR.CenterOn( childR, false );
			}
			else if( m_shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back )
			{
				UIGrid gridL = Core.GameManager.ObjectManager.Menu.m_accessoryBodyColorPickerGridL;
                int colorIdxL = Core.StatManager.GetColor(m_shopData, StatManager.EColors.ACCESSORY_MAIN);
				Transform childL = GetChild( gridL, colorIdxL );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryBodyCenterOnChildL.CenterOn( childL, false );

				UIGrid gridR = Core.GameManager.ObjectManager.Menu.m_accessoryBodyColorPickerGridR;
                int colorIdxR = Core.StatManager.GetColor(m_shopData, StatManager.EColors.ACCESSORY_SECONDARY);
				Transform childR = GetChild( gridR, colorIdxR );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryBodyCenterOnChildR.CenterOn( childR, false );
			}
			else if( m_shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet )
			{
				UIGrid gridL = Core.GameManager.ObjectManager.Menu.m_accessoryFeetColorPickerGridL;
                int colorIdxL = Core.StatManager.GetColor(m_shopData, StatManager.EColors.ACCESSORY_MAIN);
				Transform childL = GetChild( gridL, colorIdxL );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryFeetCenterOnChildL.CenterOn( childL, false );

				UIGrid gridR = Core.GameManager.ObjectManager.Menu.m_accessoryFeetColorPickerGridR;
                int colorIdxR = Core.StatManager.GetColor(m_shopData, StatManager.EColors.ACCESSORY_SECONDARY);
				Transform childR = GetChild( gridR, colorIdxR );
				Core.GameManager.ObjectManager.Menu.m_uiAccessoryFeetCenterOnChildR.CenterOn( childR, false );
			}
		}
        else if (m_shopData == null)	// Avatar has no shop data, so it doesnt have an index to pull out, so we need to hard-code the color pickers from the avatars StatManger color
		{
			UIGrid gridL = Core.GameManager.ObjectManager.Menu.m_avatarColorPickerGridL;
            // Null shop data is passed to ask for the avatar's own main and secondary colours.
            int colorIdxLMain = Core.StatManager.GetColor(null, StatManager.EColors.MAIN);
            Transform childLMain = GetChild( gridL, colorIdxLMain );
			Core.GameManager.ObjectManager.Menu.m_uiAvatarCenterOnChildL.CenterOn( childLMain, true );

			UIGrid gridR = Core.GameManager.ObjectManager.Menu.m_avatarColorPickerGridR;
            int colorIdxRSecondary = Core.StatManager.GetColor(null, StatManager.EColors.SECONDARY);
            Transform childRSecondary = GetChild( gridR, colorIdxRSecondary );
            Core.GameManager.ObjectManager.Menu.m_uiAvatarCenterOnChildR.CenterOn( childRSecondary, true );
		}

		m_selected = true;
	}

	/// <summary>
	/// InIdx must lie in the range 0 to childCount - 1 of the grid. Each child stands for one
	/// colour in grid order.
	/// </summary>
	private Transform GetChild( UIGrid InGrid, int InIdx)
	{
		return InGrid.transform.GetChild( InIdx );
	}

	public void BtnClicked_Buy()
	{
		PurchaseItem();
	}


	// Private

	private void PurchaseItem()
	{
		// Both sides are compared as ints, and equal values are allowed. For example, with 100
		// gems and a price of 100 the purchase goes through and leaves 0 gems.
		if( (int)Core.StatManager.GetGems() >= (int)m_shopData.ObscuredPrice )
		{
			// The purchase is flagged and stored first, then the item is equipped through the
			// menu, and only then are the gems deducted.
			m_purchased = true;
            Core.StatManager.SetShopDataIsPurchased(m_shopData, true);
			Core.GameManager.ObjectManager.Menu.ExternalEquipItem( m_purchased );
            Core.StatManager.ExternalAddGems(-(int)m_shopData.ObscuredPrice);
			AudioController.Play( "Menu Purchase", gameObject.transform );
            UI_Toast.Toast toast = new UI_Toast.Toast();
			toast.m_locKey = "purchased";
			toast.m_spriteL = "icn_notify";
			toast.m_spriteR = m_shopData.m_spriteName;
			Core.GameManager.ObjectManager.Toast.AddToast( toast, false );
			SharedData.PlayMenuAudio( SharedData.EMenuAudio.PURCHASE );

			if( m_shopData.m_type == DataHolder_Shop.EType.POWERUP )
			{
                // Buying a powerup sets its uses through the stat manager; repeat purchases are
                // possible because owned powerups keep their Buy button.
                Core.StatManager.SetPowerupUses( m_shopData );
			}

            Core.AnalyticsManager.AnalyticsEvent( AnalyticsManager.EURI.SHOP_PURCHASE, m_shopData.m_id.ToString() );

			// m_purchased is already true and m_selected stays true, so the next Heartbeat hides
			// Buy for ordinary items and keeps it for powerups.
			Core.GameManager.ObjectManager.Menu.UpdatePurchaseables();
			m_selected = true;
		}
		else
		{
			// On failure no flags, stats or gems change; only the error sound and the gem popups
			// play.
			AudioController.Play( "Menu Purchase Error", gameObject.transform );
			Core.GameManager.ObjectManager.TopBar.PopupGemsNotEnough( false );	// Flag it's not forced, so that only one popup shows & stays.
			Core.GameManager.ObjectManager.TopBar.PopupGemsNotEnough( true );	// Flag it's forced, so that the less-urgent message can come in and not mess up the timer.
			
			SharedData.PlayMenuAudio( SharedData.EMenuAudio.PURCHASEFAIL );
		}
	}
}
