/*
 * Runs the main menu shop, where the player's animal is previewed and dressed with clothing, eye
 * and pattern choices, body colours and powerups. Initialize sorts the enabled shop entries into
 * one grid per group, re-attaches saved items, builds the colour picker strips and applies the
 * saved colours. Heartbeat shows only the panels that match the current category, customize tab,
 * clothing slot and powerup tab, saves any colour a strip has centred on, and then moves each
 * current value to the desired value that other UI sets through the properties. Selecting a card
 * with SetSelectedItem makes it m_itemPreviewed, removes what its group had on the animal and
 * equips the new item, keeping the saved equipped flags in step.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Menu component whose Initialize and Heartbeat overrides are entered from the UI base, while
/// buttons and cards call the public methods. Most methods reach through
/// Core.GameManager.ObjectManager.Player, so the player object must exist before any of them run.
/// </summary>
public class UI_Menu : UI
{
    // Public reference members.
    public GameObject m_root;
    /// <summary>
    /// Cloned by InitNone once for each grid listed in InitNones and named "-1_none"; the eyes grid
    /// gets no such entry.
    /// </summary>
    public GameObject m_nonePrefab;
    /// <summary>
    /// Filled with the saved name at the end of Initialize; OnSubmit_NameChange writes whatever
    /// text it holds back to the save.
    /// </summary>
    public UIInput m_inputName;

    // Private reference members.
    private bool m_scaleClipSet;

    private float m_colorPickerTimer;
    private GameObject m_eye;

    // Prefab members.
    public GameObject m_prefabPurchaseable;
    /// <summary>
    /// Cloned once per colour by InitColorPicker; each clone is named "Color: " plus its list
    /// index, and PickColor reads that number back as the colour index to save.
    /// </summary>
    public GameObject m_prefabColorPicker;

    /// <summary>
    /// Each Current/Desired pair works the same way: callers write only the desired value, and
    /// Heartbeat copies it into the current value after it has set panel visibility, clearing
    /// m_itemPreviewed as it does. A change therefore shows in the page and panel visibility on the
    /// Heartbeat after the one that applies it.
    /// </summary>
    private DataHolder_Shop.EShopCategory m_currentCategory;
    private DataHolder_Shop.EShopCategory m_desiredCategory;
    private DataHolder_Shop.EShopCustomize m_currentCustomize;
    private DataHolder_Shop.EShopCustomize m_desiredCustomize;
    private DataHolder_Shop.EPowerupType m_currentPowerup;
    private DataHolder_Shop.EPowerupType m_desiredPowerup;
    /// <summary>
    /// All means no clothing slot tab is open; Head, Back and Feet each select one clothing grid
    /// and one pair of accessory colour panels in Heartbeat.
    /// </summary>
    private AnimalAccessoryAttachPoint m_currentClothingLocation = AnimalAccessoryAttachPoint.All;

    private AnimalAccessoryAttachPoint m_desiredClothingLocation = AnimalAccessoryAttachPoint.All;

    /// <summary>
    /// Left and right containers for the colour strips, switched by ShowPanelL and ShowPanelR in
    /// Heartbeat; the per-group panels inside them are switched separately.
    /// </summary>
    public GameObject m_colorPickerGameObjectL;

    public GameObject m_colorPickerGameObjectR;
    public GameObject m_patternColorPanelL;
    public UIGrid m_patternColorPickerGridL;
    /// <summary>
    /// Each strip has a centring component whose centeredObject the picker helpers read every
    /// Heartbeat; while nothing is centred they centre the child at the saved colour index.
    /// </summary>
    public NGUI_CenterOnChild m_uiPatternCenterOnChildL;
    /// <summary>
    /// Every CenteredPicker field holds the picker last applied for its strip. The helpers compare
    /// the centred picker against it, so a colour is saved only when the centred child changes, not
    /// on every Heartbeat.
    /// </summary>
    private UI_ColorPicker m_patternCenteredPickerL;
    public GameObject m_eyeColorPanelL;
    public UIGrid m_eyeColorPickerGridL;
    public NGUI_CenterOnChild m_uiEyeCenterOnChildL;
    private UI_ColorPicker m_eyeCenteredPickerL;
    public GameObject m_accessoryHeadColorPanelL;
    public UIGrid m_accessoryHeadColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryHeadCenterOnChildL;
    public GameObject m_accessoryHeadColorPanelR;
    private UI_ColorPicker m_accessoryHeadCenteredPickerL;
    public UIGrid m_accessoryHeadColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryHeadCenterOnChildR;
    private UI_ColorPicker m_accessoryHeadCenteredPickerR;
    public GameObject m_accessoryBodyColorPanelL;
    public UIGrid m_accessoryBodyColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryBodyCenterOnChildL;
    public GameObject m_accessoryBodyColorPanelR;
    private UI_ColorPicker m_accessoryBodyCenteredPickerL;
    public UIGrid m_accessoryBodyColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryBodyCenterOnChildR;
    private UI_ColorPicker m_accessoryBodyCenteredPickerR;
    public GameObject m_accessoryFeetColorPanelL;
    public UIGrid m_accessoryFeetColorPickerGridL;
    public NGUI_CenterOnChild m_uiAccessoryFeetCenterOnChildL;
    public GameObject m_accessoryFeetColorPanelR;
    private UI_ColorPicker m_accessoryFeetCenteredPickerL;
    public UIGrid m_accessoryFeetColorPickerGridR;
    public NGUI_CenterOnChild m_uiAccessoryFeetCenterOnChildR;
    private UI_ColorPicker m_accessoryFeetCenteredPickerR;
    public GameObject m_avatarColorPanelL;
    public UIGrid m_avatarColorPickerGridL;
    public NGUI_CenterOnChild m_uiAvatarCenterOnChildL;
    public GameObject m_avatarColorPanelR;
    private UI_ColorPicker m_avatarCenteredPickerL;
    public UIGrid m_avatarColorPickerGridR;
    public NGUI_CenterOnChild m_uiAvatarCenterOnChildR;
    private UI_ColorPicker m_avatarCenteredPickerR;
    /// <summary>
    /// One page object per menu screen; Heartbeat activates each only while its category and
    /// sub-tab condition holds.
    /// </summary>
    public GameObject m_selectionMain;
    public GameObject m_selectionClothing;
    public GameObject m_selectionAvatar;
    public GameObject m_selectionPatterns;
    public GameObject m_selectionEyes;
    public GameObject m_selectionClothingHead;
    public GameObject m_selectionClothingBody;
    public GameObject m_selectionClothingFeet;
    public GameObject m_selectionPowerups;
    public GameObject m_selectionPowerupBoost;
    public GameObject m_selectionPowerupMagnet;
    public GameObject m_selectionPowerupShield;
    /// <summary>
    /// Card grids filled in Initialize. The three clothing grids are also switched on and off at
    /// the end of Heartbeat by the current clothing slot, and RepositionGrids lays out only the
    /// grids active in the hierarchy.
    /// </summary>
    public UIGrid m_gridPattern;
    public UIGrid m_gridClothingHead;
    public UIGrid m_gridClothingBody;
    public UIGrid m_gridClothingFeet;
    public UIGrid m_gridEyes;
    public UIGrid m_gridPowerupBoost;
    public UIGrid m_gridPowerupMagnet;
    public UIGrid m_gridPowerupShield;
    /// <summary>
    /// Text read from the description label right after it is localized; SetDescription uses it as
    /// the format template.
    /// </summary>
    private string m_description;
    /// <summary>
    /// Final text for the description label; the label is written only when its text differs from
    /// this.
    /// </summary>
    private string m_descriptionOutput;
    public GameObject m_buttonPlay;
    public GameObject m_buttonBack;
    public GameObject m_educationBtn;
    public GameObject m_eyeball;
    private DataHolder_Shop.ShopData m_shopDataPreview;
    private AnimalSpeciesDef m_animalSpeciesDef;
    /// <summary>
    /// The card currently selected, or null. It is cleared whenever the current category, customize
    /// tab, clothing slot or powerup tab changes, and by UnEquipItem; the equip, unequip and panel
    /// logic tests it first.
    /// </summary>
    private UI_ShopPurchaseable m_itemPreviewed;
    public GameObject m_itemDetails;
    public UILocalize m_itemName;
    public UILocalize m_itemDescription;
    public UILabel m_itemDescriptionLabel;

    // Purchaseables.
    public AnimalAttachedAccessory m_accessoryHead;

    /// <summary>
    /// The three slot caches are filled by EquipAccessory and emptied by the ResetClothing methods.
    /// InitColor colours a slot only when its shop data is set, and the clothing slot switch in
    /// Heartbeat reads the cached accessory's def to reselect its card.
    /// </summary>
    public DataHolder_Shop.ShopData m_accessoryHeadShopData;
    public AnimalAttachedAccessory m_accessoryBody;
    public DataHolder_Shop.ShopData m_accessoryBodyShopData;
    public AnimalAttachedAccessory m_accessoryFeet;
    public DataHolder_Shop.ShopData m_accessoryFeetShopData;
    /// <summary>
    /// The eye entry whose saved colour InitColor applies. Initialize sets it to the first enabled
    /// eye whose index matches the saved eye id, and PickColor replaces it when an eye colour is
    /// picked; if nothing matched, InitColor passes null to GetColor.
    /// </summary>
    private DataHolder_Shop.ShopData m_eyeData;
    /// <summary>
    /// The pattern entry whose saved colour InitColor applies, found in Initialize by the saved
    /// pattern id and replaced by PickColor. Unlike the eye match, the pattern match is not saved
    /// as equipped.
    /// </summary>
    private DataHolder_Shop.ShopData m_patternData;
    /// <summary>
    /// Makes StatManager.UnlockItems run at most once per menu instance, though UnlockItems here is
    /// called from Initialize and again from every Heartbeat.
    /// </summary>
    private bool m_itemsUnlocked;
    /// <summary>
    /// Cards register through AddPurchaseable and leave through RemovePurchaseable.
    /// UpdatePurchaseables resets each card in it, and the clothing slot switch in Heartbeat
    /// searches it for the card of the equipped accessory.
    /// </summary>
    private List<UI_ShopPurchaseable> m_purchaseables = new List<UI_ShopPurchaseable>();
    public DataHolder_Shop.EShopCategory CurrentCategory
    {
        get { return this.m_currentCategory; }
    }

    public DataHolder_Shop.EShopCategory DesiredCategory
    {
        get { return this.m_desiredCategory; }
        set { this.m_desiredCategory = value; }
    }

    /// <summary>
    /// Unlike the other current values this one has a setter. Writing it directly skips the switch
    /// block in Heartbeat, so the preview is not cleared and the equipped accessory's card is not
    /// reselected.
    /// </summary>
    public AnimalAccessoryAttachPoint CurrentClothingLocation
    {
        get { return this.m_currentClothingLocation; }
        set { this.m_currentClothingLocation = value; }
    }

    public AnimalAccessoryAttachPoint DesiredClothingLocation
    {
        get { return this.m_desiredClothingLocation; }
        set { this.m_desiredClothingLocation = value; }
    }

    public DataHolder_Shop.EShopCustomize CurrentCustomize
    {
        get { return this.m_currentCustomize; }
    }

    public DataHolder_Shop.EShopCustomize DesiredCustomize
    {
        get { return this.m_desiredCustomize; }
        set { this.m_desiredCustomize = value; }
    }

    public DataHolder_Shop.EPowerupType CurrentPowerup
    {
        get { return this.m_currentPowerup; }
    }

    public DataHolder_Shop.EPowerupType DesiredPowerup
    {
        get { return this.m_desiredPowerup; }
        set { this.m_desiredPowerup = value; }
    }

    /// <summary>
    /// Only stored and returned here; nothing else in this class reads it.
    /// </summary>
    public DataHolder_Shop.ShopData ShopDataPreview
    {
        get { return this.m_shopDataPreview; }
        set { this.m_shopDataPreview = value; }
    }

    public UI_ShopPurchaseable ItemPreviewed
    {
        get { return this.m_itemPreviewed; }
    }

    /// <summary>
    /// Order matters: the species is set first so accessories and colours land on it, Equip fills
    /// the accessory caches that the accessory cases of InitColors need, and InitColorPickers
    /// builds the strips the picker helpers centre later.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        Core.GameManager.ObjectManager.Player.m_animalObject.SetSpeciesWithID("Kangaroo");

        // Get all our data to prepare for usage.
        this.UnlockItems();

        // The none entries are created before any shop card, so in each of these seven grids the
        // none child is made first and the cards are appended after it.
        this.InitNones();

        // One bucket per grid. Entries are matched on type and sub-type; a powerup other than
        // jetpack, magnet or shield, clothing on any other attach point, or any other type lands
        // in no bucket and gets no card.
        List<DataHolder_Shop.ShopData> powerupBoostData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> powerupMagnetData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> clothingHeadData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> clothingBodyData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> clothingFeetData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> eyesData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> patternData = new List<DataHolder_Shop.ShopData>();
        List<DataHolder_Shop.ShopData> powerupShieldData = new List<DataHolder_Shop.ShopData>();

        for (int shopDataIdx = 0; shopDataIdx < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; shopDataIdx++)
        {
            DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[shopDataIdx];

            // Disabled entries never become cards, but Equip, UnequipPrior and Debug_UnlockAll
            // still walk them.
            if (!shopData.m_enabled)
            {
                continue;
            }

            if (shopData.m_type == DataHolder_Shop.EType.POWERUP)
            {
                if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
                {
                    powerupBoostData.Add(shopData);
                }
                else if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
                {
                    powerupMagnetData.Add(shopData);
                }
                else if (shopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
                {
                    powerupShieldData.Add(shopData);
                }
            }
            else if (shopData.m_type == DataHolder_Shop.EType.CLOTHING)
            {
                if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head)
                {
                    clothingHeadData.Add(shopData);
                }
                else if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back)
                {
                    clothingBodyData.Add(shopData);
                }
                else if (shopData.m_animalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet)
                {
                    clothingFeetData.Add(shopData);
                }
            }
            else if (shopData.m_type == DataHolder_Shop.EType.EYE)
            {
                eyesData.Add(shopData);
            }
            else if (shopData.m_type == DataHolder_Shop.EType.PATTERN)
            {
                patternData.Add(shopData);
            }
        }

        // Each bucket is replaced by the list StatManager.ComparePrices returns, and the cards of
        // each grid are created in that list's order.
        powerupBoostData = Core.StatManager.ComparePrices(powerupBoostData);
        powerupMagnetData = Core.StatManager.ComparePrices(powerupMagnetData);
        powerupShieldData = Core.StatManager.ComparePrices(powerupShieldData);
        clothingHeadData = Core.StatManager.ComparePrices(clothingHeadData);
        clothingBodyData = Core.StatManager.ComparePrices(clothingBodyData);
        clothingFeetData = Core.StatManager.ComparePrices(clothingFeetData);
        eyesData = Core.StatManager.ComparePrices(eyesData);
        patternData = Core.StatManager.ComparePrices(patternData);

        for (int i = 0; i < powerupBoostData.Count; ++i)
        {
            this.InitPurchaseable(powerupBoostData[i], m_gridPowerupBoost);
        }

        for (int i = 0; i < powerupMagnetData.Count; ++i)
        {
            this.InitPurchaseable(powerupMagnetData[i], m_gridPowerupMagnet);
        }

        for (int i = 0; i < powerupShieldData.Count; ++i)
        {
            this.InitPurchaseable(powerupShieldData[i], m_gridPowerupShield);
        }

        for (int i = 0; i < clothingHeadData.Count; ++i)
        {
            this.InitPurchaseable(clothingHeadData[i], m_gridClothingHead);
        }

        for (int i = 0; i < clothingBodyData.Count; ++i)
        {
            this.InitPurchaseable(clothingBodyData[i], m_gridClothingBody);
        }

        for (int i = 0; i < clothingFeetData.Count; ++i)
        {
            this.InitPurchaseable(clothingFeetData[i], m_gridClothingFeet);
        }

        // Eyes and patterns also find the saved choice while their cards are made. The null test
        // keeps only the first matching entry; the eye match is also saved as equipped, the
        // pattern match is not.
        int currentEyeID = Core.StatManager.ExternalGetEyeID();

        for (int i = 0; i < eyesData.Count; ++i)
        {
            this.InitPurchaseable(eyesData[i], m_gridEyes);

            if (this.m_eyeData == null)
            {
                if (currentEyeID == eyesData[i].m_index)
                {
                    this.m_eyeData = eyesData[i];
                    Core.StatManager.ExternalSaveShopDataIsEquipped(eyesData[i], true);
                }
            }
        }

        int currentPattern = Core.StatManager.GetPatternID();

        for (int i = 0; i < patternData.Count; ++i)
        {
            this.InitPurchaseable(patternData[i], m_gridPattern);

            if (this.m_patternData == null)
            {
                if (currentPattern == patternData[i].m_index)
                {
                    this.m_patternData = patternData[i];
                }
            }
        }

        this.m_inputName.text = Core.StatManager.GetName();

        this.Equip();

        this.InitColorPickers();
        this.InitColors();
    }

    /// <summary>
    /// Seven grids get a none entry; the eyes grid is not among them.
    /// </summary>
    private void InitNones()
    {
        this.InitNone(this.m_gridPowerupBoost);
        this.InitNone(this.m_gridPowerupMagnet);
        this.InitNone(this.m_gridPowerupShield);
        this.InitNone(this.m_gridClothingHead);
        this.InitNone(this.m_gridClothingBody);
        this.InitNone(this.m_gridClothingFeet);
        this.InitNone(this.m_gridPattern);
    }

    /// <summary>
    /// The head, body and feet strips all use the same two accessory colour lists. Each strip gets
    /// one picker per colour, so a strip's child index equals the colour index saved for it.
    /// </summary>
    private void InitColorPickers()
    {
        int InIdx = 0;

        this.InitColorPicker(m_avatarColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors1, m_uiAvatarCenterOnChildL, InIdx);
        this.InitColorPicker(m_avatarColorPickerGridR, Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors2, m_uiAvatarCenterOnChildR, InIdx);
        this.InitColorPicker(m_patternColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_patternColors, m_uiPatternCenterOnChildL, InIdx);
        this.InitColorPicker(m_accessoryHeadColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryHeadCenterOnChildL, InIdx);
        this.InitColorPicker(m_accessoryHeadColorPickerGridR, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryHeadCenterOnChildR, InIdx);
        this.InitColorPicker(m_accessoryBodyColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryBodyCenterOnChildL, InIdx);
        this.InitColorPicker(m_accessoryBodyColorPickerGridR, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryBodyCenterOnChildR, InIdx);
        this.InitColorPicker(m_accessoryFeetColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1, m_uiAccessoryFeetCenterOnChildL, InIdx);
        this.InitColorPicker(m_accessoryFeetColorPickerGridR, Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2, m_uiAccessoryFeetCenterOnChildR, InIdx);
        this.InitColorPicker(m_eyeColorPickerGridL, Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors, m_uiEyeCenterOnChildL, InIdx);
    }

    /// <summary>
    /// Applies every saved colour to the animal. PATTERN and EYE also set the saved pattern and eye
    /// shape first, and the two accessory cases touch only slots that have cached shop data.
    /// </summary>
    private void InitColors()
    {
        this.InitColor(StatManager.EColors.MAIN);
        this.InitColor(StatManager.EColors.SECONDARY);
        this.InitColor(StatManager.EColors.PATTERN);
        this.InitColor(StatManager.EColors.ACCESSORY_MAIN);
        this.InitColor(StatManager.EColors.ACCESSORY_SECONDARY);
        this.InitColor(StatManager.EColors.EYE);
    }

    /// <summary>
    /// Called from Heartbeat while the menu is active. Reposition skips any grid inactive in the
    /// hierarchy, so a hidden grid is laid out on the first Heartbeat in which it is active.
    /// </summary>
    private void RepositionGrids()
    {
        this.Reposition(this.m_gridPattern);
        this.Reposition(this.m_gridClothingHead);
        this.Reposition(this.m_gridClothingBody);
        this.Reposition(this.m_gridClothingFeet);
        this.Reposition(this.m_gridEyes);
        this.Reposition(this.m_gridPowerupBoost);
        this.Reposition(this.m_gridPowerupMagnet);
        this.Reposition(this.m_gridPowerupShield);
    }

    private void Reposition(UIGrid InGrid)
    {
        if (InGrid.gameObject.activeInHierarchy)
        {
            InGrid.Reposition();
        }
    }

    /// <summary>
    /// A card already registered is not added again, so repeated calls leave a single entry.
    /// </summary>
    public void AddPurchaseable(UI_ShopPurchaseable InPurchaseable)
    {
        if (!m_purchaseables.Contains(InPurchaseable))
        {
            this.m_purchaseables.Add(InPurchaseable);
        }
    }

    /// <summary>
    /// Removing a card that is not registered changes nothing.
    /// </summary>
    public void RemovePurchaseable(UI_ShopPurchaseable InPurchaseable)
    {
        this.m_purchaseables.Remove(InPurchaseable);
    }

    /// <summary>
    /// Re-applies saved equipment to the animal by walking every shop entry, disabled ones
    /// included. Clothing is attached when its def name equals the saved name of any slot; powerups
    /// are rebuilt when owned; eyes and patterns are not handled here. Called from Initialize and
    /// after every Back press.
    /// </summary>
    private void Equip()
    {
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++i)
        {
            DataHolder_Shop.ShopData ShopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];

            if (ShopData.m_type == DataHolder_Shop.EType.CLOTHING)
            {
                // The three saved names are read again for each clothing entry; an entry whose
                // name equals the head, back or feet value is attached at whichever slot its own
                // def declares.
                string CurrentAccHead = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Head);
                string CurrentAccBack = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Back);
                string CurrentAccFeet = (string)Core.StatManager.ExternalGetAccessoryAttached(AnimalAccessoryAttachPoint.Feet);
                string ShopDefName = ShopData.m_animalAccessoryDef.defName;

                if (ShopDefName == CurrentAccHead)
                {
                    this.EquipAccessory(ShopData);
                }
                else if (ShopDefName == CurrentAccBack)
                {
                    this.EquipAccessory(ShopData);
                }
                else if (ShopDefName == CurrentAccFeet)
                {
                    this.EquipAccessory(ShopData);
                }
            }
            else if (ShopData.m_type == DataHolder_Shop.EType.POWERUP)
            {
                bool IsEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(ShopData);
                bool IsPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(ShopData);
                int Uses = (int)Core.StatManager.GetPowerupUses(ShopData);

                // A powerup is rebuilt only if it is saved equipped, bought, has at least one use,
                // and the player has no powerup of that kind yet, so calling Equip again keeps an
                // existing jetpack, magnet or shield.
                if (IsEquipped && IsPurchased && Uses > 0)
                {
                    switch (ShopData.m_powerupType)
                    {
                        case DataHolder_Shop.EPowerupType.JETPACK:
                            {
                                if (Core.GameManager.ObjectManager.Player.Jetpack == null) this.EquipPowerup(ShopData);
                                break;
                            }
                        case DataHolder_Shop.EPowerupType.MAGNET:
                            {
                                if (Core.GameManager.ObjectManager.Player.Magnet == null) this.EquipPowerup(ShopData);
                                break;
                            }
                        case DataHolder_Shop.EPowerupType.SHIELD:
                            {
                                if (Core.GameManager.ObjectManager.Player.Shield == null) this.EquipPowerup(ShopData);
                                break;
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Each case turns a saved palette index into a colour from the matching list in
    /// DataHolderColor, and the index GetColor returns must lie within that list. MAIN and
    /// SECONDARY are read with null shop data, one value for the animal, while pattern, eye and
    /// accessory colours are read per shop entry. Example: if GetColor returns 3 for MAIN,
    /// m_avatarColors1[3] goes to body slot (int)MAIN.
    /// </summary>
    private void InitColor(StatManager.EColors InColorEnum)
    {
        int ColorIdx = -1;
        Color OutputColor = Color.white;

        switch (InColorEnum)
        {
            case StatManager.EColors.MAIN:
                {
                    ColorIdx = Core.StatManager.GetColor(null, StatManager.EColors.MAIN);
                    OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors1[ColorIdx];
                    Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, OutputColor);
                    break;
                }
            case StatManager.EColors.SECONDARY:
                {
                    ColorIdx = Core.StatManager.GetColor(null, StatManager.EColors.SECONDARY);
                    OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_avatarColors2[ColorIdx];
                    Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, OutputColor);
                    break;
                }
            case StatManager.EColors.PATTERN:
                {
                    int CurrentPatternID = Core.StatManager.GetPatternID();

                    Core.GameManager.ObjectManager.Player.m_animalObject.SetPatternWithIndex(CurrentPatternID);

                    ColorIdx = Core.StatManager.GetColor(this.m_patternData, StatManager.EColors.PATTERN);
                    OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_patternColors[ColorIdx];
                    Core.GameManager.ObjectManager.Player.m_animalObject.SetBodyColor((int)InColorEnum, OutputColor);
                    break;
                }
            case StatManager.EColors.EYE:
                {
                    int CurrentEyeID = Core.StatManager.ExternalGetEyeID();

                    Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeWithIndex(CurrentEyeID);

                    ColorIdx = Core.StatManager.GetColor(this.m_eyeData, StatManager.EColors.EYE);
                    OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_eyeColors[ColorIdx];
                    Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeColor(OutputColor);
                    break;
                }
            // ACCESSORIES:
            case StatManager.EColors.ACCESSORY_MAIN:
                {
                    // Each accessory slot is coloured only if a shop entry is cached for it. Slot
                    // 0 of the accessory takes the main colour from m_accessoryColors1; the
                    // ACCESSORY_SECONDARY case below gives slot 1 a colour from
                    // m_accessoryColors2.
                    if (this.m_accessoryHeadShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_MAIN);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdx];
                        this.m_accessoryHead.SetColor(0, OutputColor);
                    }

                    if (this.m_accessoryBodyShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_MAIN);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdx];
                        this.m_accessoryBody.SetColor(0, OutputColor);
                    }

                    if (this.m_accessoryFeetShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_MAIN);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdx];
                        this.m_accessoryFeet.SetColor(0, OutputColor);
                    }
                    break;
                }
            case StatManager.EColors.ACCESSORY_SECONDARY:
                {
                    if (this.m_accessoryHeadShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdx];
                        this.m_accessoryHead.SetColor(1, OutputColor);
                    }

                    if (this.m_accessoryBodyShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdx];
                        this.m_accessoryBody.SetColor(1, OutputColor);
                    }

                    if (this.m_accessoryFeetShopData != null)
                    {
                        ColorIdx = Core.StatManager.GetColor(this.m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                        OutputColor = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdx];
                        this.m_accessoryFeet.SetColor(1, OutputColor);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Finds a picker by colour index. This holds because InitColorPicker adds pickers to an
    /// unsorted grid in list order, so child i is colour i; the index must be below the grid's
    /// child count.
    /// </summary>
    private Transform GetChild(UIGrid InGrid, int InIdx)
    {
        return InGrid.transform.GetChild(InIdx);
    }

    /// <summary>
    /// Puts a none card in the grid with zero local position and rotation and unit scale, leaving
    /// placement to the grid's layout. No shop data is given to it here.
    /// </summary>
    private void InitNone(UIGrid InGrid)
    {
        GameObject PurchaseableNONE = SharedData.Instance(this.m_nonePrefab) as GameObject;

        PurchaseableNONE.name = "-1_none";
        PurchaseableNONE.transform.parent = InGrid.transform;
        PurchaseableNONE.transform.localPosition = SharedData.Zero;
        PurchaseableNONE.transform.localRotation = SharedData.Identity;
        PurchaseableNONE.transform.localScale = SharedData.One;
    }

    /// <summary>
    /// Cards for eyes and patterns are named by entry index, all others by price. Each card is
    /// zeroed under its grid before its ShopData is set.
    /// </summary>
    private void InitPurchaseable(DataHolder_Shop.ShopData InData, UIGrid InGrid)
    {
        GameObject PurchaseableInst = SharedData.Instance(this.m_prefabPurchaseable) as GameObject;

        if (InData.m_type == DataHolder_Shop.EType.EYE || InData.m_type == DataHolder_Shop.EType.PATTERN)
        {
            PurchaseableInst.name = InData.m_index.ToString();
        }
        else
        {
            PurchaseableInst.name = InData.m_price.ToString();
        }

        PurchaseableInst.transform.parent = InGrid.transform;
        PurchaseableInst.transform.localPosition = SharedData.Zero;
        PurchaseableInst.transform.localRotation = SharedData.Identity;
        PurchaseableInst.transform.localScale = SharedData.One;

        UI_ShopPurchaseable Purchaseable = PurchaseableInst.GetComponent<UI_ShopPurchaseable>();

        Purchaseable.ShopData = InData;
    }

    /// <summary>
    /// Turning off sorting keeps the strip in creation order, which GetChild and the name parse in
    /// PickColor rely on. Example: the fifth colour, i = 4, becomes a picker named "Color: 4" at
    /// child 4 with m_color set to InColors[4]. An empty list creates no pickers.
    /// </summary>
    private void InitColorPicker(UIGrid InGrid, List<Color> InColors, NGUI_CenterOnChild InCenterChild, int InIdx)
    {
        InGrid.sorted = false;

        Color PickerColor = Color.white;
        GameObject ColorPickerInst = null;
        UI_ColorPicker ColorPicker = null;

        for (int i = 0; i < InColors.Count; i++)
        {
            PickerColor = InColors[i];
            ColorPickerInst = SharedData.Instance(this.m_prefabColorPicker) as GameObject;

            ColorPickerInst.name = "Color: " + i.ToString();
            ColorPickerInst.transform.parent = InGrid.transform;
            ColorPickerInst.transform.localPosition = SharedData.Zero;
            ColorPickerInst.transform.localRotation = SharedData.Identity;
            ColorPickerInst.transform.localScale = SharedData.One;

            ColorPicker = ColorPickerInst.GetComponent<UI_ColorPicker>();
            ColorPicker.m_color = PickerColor;
            ColorPicker.m_centeredObject = InCenterChild;
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }

    private void UnlockItems()
    {
        if (!this.m_itemsUnlocked)
        {
            Core.StatManager.UnlockItems();
            this.m_itemsUnlocked = true;
        }
    }

    /// <summary>
    /// Work runs in a fixed order each call: visibility from the current state, then colour
    /// picking, then the desired-to-current switches, then the details panel, clothing grids and
    /// description. Page and panel visibility read the current values before the switches, while
    /// the clothing grids and the details panel read them after.
    /// </summary>
    public override void Heartbeat()
    {
        base.Heartbeat();

        this.UnlockItems();

        // Outside the MENU state the root is hidden and everything below is skipped, including the
        // desired-to-current switches, which wait until the menu is active again.
        bool IsActiveUI = Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU;

        SharedData.SetActiveUI(this.m_root, IsActiveUI);

        if (!IsActiveUI)
        {
            return;
        }

        this.RepositionGrids();

        // IsPurchased ends up true only for a previewed, bought item that is not a powerup; it
        // gates the colour panels of the clothing slots.
        bool IsPurchased = false;

        if (this.m_itemPreviewed != null)
        {
            IsPurchased = this.IsPurchased();

            if (IsPurchased && this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
            {
                IsPurchased = false;
            }
        }

        // The pattern colour strip needs a previewed pattern, because AvatarColorPicker reads and
        // saves the pattern colour against that entry.
        bool IsPattern = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN && this.m_itemPreviewed != null;
        // && binds tighter than ||: the left panel shows on the avatar colour tab, or in an open
        // clothing slot with a bought item previewed. The right panel also shows on the eyes tab,
        // even without a preview, and on the pattern tab with a preview.
        bool ShowPanelL = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR ||
            m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation != AnimalAccessoryAttachPoint.All && IsPurchased;
        bool ShowPanelR = (m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && (m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR || IsPattern || m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES))
            || (m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation != AnimalAccessoryAttachPoint.All && IsPurchased);

        SharedData.SetActiveUI(this.m_colorPickerGameObjectL, ShowPanelL);
        SharedData.SetActiveUI(this.m_colorPickerGameObjectR, ShowPanelR);

        // Accessories.
        bool IsClothingHead = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Head && IsPurchased;
        SharedData.SetActiveUI(this.m_accessoryHeadColorPanelL, IsClothingHead && this.m_itemPreviewed != null);
        SharedData.SetActiveUI(this.m_accessoryHeadColorPanelR, IsClothingHead && this.m_itemPreviewed != null);

        bool IsClothingBack = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Back && IsPurchased;
        SharedData.SetActiveUI(this.m_accessoryBodyColorPanelL, IsClothingBack && this.m_itemPreviewed != null);
        SharedData.SetActiveUI(this.m_accessoryBodyColorPanelR, IsClothingBack && this.m_itemPreviewed != null);

        bool IsClothingFeet = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet && IsPurchased;
        SharedData.SetActiveUI(this.m_accessoryFeetColorPanelL, IsClothingFeet && this.m_itemPreviewed != null);
        SharedData.SetActiveUI(this.m_accessoryFeetColorPanelR, IsClothingFeet && this.m_itemPreviewed != null);

        // Player.
        bool IsColor = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR;
        SharedData.SetActiveUI(this.m_avatarColorPanelL, IsColor);
        SharedData.SetActiveUI(this.m_avatarColorPanelR, IsColor);

        // Pattern.
        SharedData.SetActiveUI(this.m_patternColorPanelL, IsPattern);

        // Eyes.
        bool IsEyesActive = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES;
        SharedData.SetActiveUI(this.m_eyeColorPanelL, IsEyesActive && this.m_itemPreviewed != null);

        bool IsPatternsActive = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN;
        SharedData.SetActiveUI(this.m_selectionPatterns, IsPatternsActive);

        SharedData.SetActiveUI(this.m_selectionEyes, IsEyesActive);

        // The main page, and with it the Play, education and eyeball objects below, shows only
        // when no category is chosen and no clothing slot is open.
        bool IsMain = m_currentCategory == DataHolder_Shop.EShopCategory.UNASSIGNED && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(this.m_selectionMain, IsMain);

        bool IsAvatar = m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && (m_currentCustomize == DataHolder_Shop.EShopCustomize.UNASSIGNED || m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR);
        SharedData.SetActiveUI(this.m_selectionAvatar, IsAvatar);

        bool IsPowerups = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.UNASSIGNED;
        SharedData.SetActiveUI(this.m_selectionPowerups, IsPowerups);

        bool IsBoost = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK;
        SharedData.SetActiveUI(this.m_selectionPowerupBoost, IsBoost);

        bool IsMagnet = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET;
        SharedData.SetActiveUI(this.m_selectionPowerupMagnet, IsMagnet);

        bool IsShield = m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS && m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD;
        SharedData.SetActiveUI(this.m_selectionPowerupShield, IsShield);

        bool IsClothing = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(this.m_selectionClothing, IsClothing);

        bool IsClothingHeadTab = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Head;
        SharedData.SetActiveUI(this.m_selectionClothingHead, IsClothingHeadTab);

        bool IsClothingBody = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Back;
        SharedData.SetActiveUI(this.m_selectionClothingBody, IsClothingBody);

        bool IsClothingFeetTab = m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet;
        SharedData.SetActiveUI(this.m_selectionClothingFeet, IsClothingFeetTab);

        bool IsMainStuff = m_currentCategory == DataHolder_Shop.EShopCategory.UNASSIGNED && m_currentClothingLocation == AnimalAccessoryAttachPoint.All;
        SharedData.SetActiveUI(this.m_buttonPlay, IsMainStuff);
        SharedData.SetActiveUI(this.m_educationBtn, IsMainStuff);
        SharedData.SetActiveUI(this.m_eyeball, IsMainStuff);

        bool IsNotLeaderboard = m_currentCategory != DataHolder_Shop.EShopCategory.LEADERBOARDS;
        // Back is hidden on the main page and on the leaderboards.
        SharedData.SetActiveUI(this.m_buttonBack, !IsMainStuff && IsNotLeaderboard);

        // Only the first matching tab runs its picker helpers each Heartbeat. Each helper returns
        // the picker it applied, which is stored back so the next call can tell whether the
        // centred picker has changed.
        if (IsColor)
        {
            this.m_avatarCenteredPickerL = this.AvatarColorPicker(this.m_uiAvatarCenterOnChildL, this.m_avatarCenteredPickerL, StatManager.EColors.MAIN);
            this.m_avatarCenteredPickerR = this.AvatarColorPicker(this.m_uiAvatarCenterOnChildR, this.m_avatarCenteredPickerR, StatManager.EColors.SECONDARY);
        }
        else if (IsClothingHead)
        {
            // The accessory helpers take MAIN or SECONDARY here for the colour they save. They pick
            // the slot from the previewed item's attach point.
            this.m_accessoryHeadCenteredPickerL = this.AccessoryColorPicker(this.m_uiAccessoryHeadCenterOnChildL, this.m_accessoryHeadCenteredPickerL, StatManager.EColors.MAIN);
            this.m_accessoryHeadCenteredPickerR = this.AccessoryColorPicker(this.m_uiAccessoryHeadCenterOnChildR, this.m_accessoryHeadCenteredPickerR, StatManager.EColors.SECONDARY);
        }
        else if (IsClothingBack)
        {
            this.m_accessoryBodyCenteredPickerL = this.AccessoryColorPicker(this.m_uiAccessoryBodyCenterOnChildL, this.m_accessoryBodyCenteredPickerL, StatManager.EColors.MAIN);
            this.m_accessoryBodyCenteredPickerR = this.AccessoryColorPicker(this.m_uiAccessoryBodyCenterOnChildR, this.m_accessoryBodyCenteredPickerR, StatManager.EColors.SECONDARY);
        }
        else if (IsClothingFeet)
        {
            this.m_accessoryFeetCenteredPickerL = this.AccessoryColorPicker(this.m_uiAccessoryFeetCenterOnChildL, this.m_accessoryFeetCenteredPickerL, StatManager.EColors.MAIN);
            this.m_accessoryFeetCenteredPickerR = this.AccessoryColorPicker(this.m_uiAccessoryFeetCenterOnChildR, this.m_accessoryFeetCenteredPickerR, StatManager.EColors.SECONDARY);
        }
        else if (IsEyesActive)
        {
            this.m_eyeCenteredPickerL = this.EyeColorPicker(this.m_uiEyeCenterOnChildL, this.m_eyeCenteredPickerL);
        }
        else if (IsPatternsActive)
        {
            this.m_patternCenteredPickerL = this.AvatarColorPicker(this.m_uiPatternCenterOnChildL, this.m_patternCenteredPickerL, StatManager.EColors.PATTERN);
        }

        // Change Current Category.
        if (this.m_currentCategory != this.m_desiredCategory)
        {
            // Category, customize, clothing slot and powerup changes each clear the preview before
            // taking the desired value.
            this.ResetItemPreviewed();
            this.m_currentCategory = this.m_desiredCategory;
        }

        // If taking a picture, we have to also make sure we are not in a category or sub category
        if (Core.GameManager.TakingPicture && this.m_desiredCategory != DataHolder_Shop.EShopCategory.UNASSIGNED)
        {
            Debug.Log("Switch Category: " + this.m_desiredCategory.ToString() + " back to UNASSIGNED");
            // Only the desired value is reset here; the category block above has already run, so
            // the current category follows on the next Heartbeat.
            this.m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }

        // Change Current Customize.
        if (this.m_currentCustomize != this.m_desiredCustomize)
        {
            this.ResetItemPreviewed();

            // This test runs before the current value is updated, so it looks at the tab being
            // left. Leaving the eyes tab selects the card of the saved eye, and leaving the
            // pattern tab the card of the saved pattern, which equips it through SetSelectedItem.
            if (this.m_currentCustomize == DataHolder_Shop.EShopCustomize.EYES)
            {
                int CurrentEye = Core.StatManager.ExternalGetEyeID();
                UI_ShopPurchaseable EyeItem = null;

                // Children without a card component or shop data are skipped. If no card matches,
                // SetSelectedItem gets null, which resets the cards and leaves the preview empty.
                for (int i = 0; i < m_gridEyes.transform.childCount; i++)
                {
                    Transform Child = m_gridEyes.transform.GetChild(i);
                    UI_ShopPurchaseable ShopPurchaseable = Child.GetComponent<UI_ShopPurchaseable>();

                    if (ShopPurchaseable != null && ShopPurchaseable.ShopData != null && ShopPurchaseable.ShopData.m_index == CurrentEye)
                    {
                        EyeItem = ShopPurchaseable;

                        break;
                    }
                }

                this.SetSelectedItem(EyeItem);
            }
            else if (this.m_currentCustomize == DataHolder_Shop.EShopCustomize.PATTERN)
            {
                int CurrentPattern = Core.StatManager.GetPatternID();
                UI_ShopPurchaseable PatternItem = null;

                for (int i = 0; i < m_gridPattern.transform.childCount; i++)
                {
                    Transform Child = m_gridPattern.transform.GetChild(i);
                    UI_ShopPurchaseable ShopPurchaseable = Child.GetComponent<UI_ShopPurchaseable>();

                    if (ShopPurchaseable != null && ShopPurchaseable.ShopData != null && ShopPurchaseable.ShopData.m_index == CurrentPattern)
                    {
                        PatternItem = ShopPurchaseable;

                        break;
                    }
                }

                this.SetSelectedItem(PatternItem);
            }

            this.m_currentCustomize = this.m_desiredCustomize;
        }

        // Change Current Clothing Customize.
        if (this.m_currentClothingLocation != this.m_desiredClothingLocation)
        {
            this.ResetItemPreviewed();
            this.m_currentClothingLocation = this.m_desiredClothingLocation;

            // On entering a slot that has a cached accessory, the card whose def is the same
            // object as the attached one is selected and so equipped again. A def named "-1" is
            // skipped, and if no card matches nothing is selected.
            if (this.m_currentClothingLocation == AnimalAccessoryAttachPoint.Head && this.m_accessoryHead != null)
            {
                if (this.m_accessoryHead.accDef.defName != "-1")
                {
                    for (int i = 0; i < m_purchaseables.Count; ++i)
                    {
                        if (m_purchaseables[i].ShopData.m_animalAccessoryDef == this.m_accessoryHead.accDef)
                        {
                            this.SetSelectedItem(m_purchaseables[i]);
                            break;
                        }
                    }
                }
            }
            else if (this.m_currentClothingLocation == AnimalAccessoryAttachPoint.Back && this.m_accessoryBody != null)
            {
                if (this.m_accessoryBody.accDef.defName != "-1")
                {
                    for (int i = 0; i < m_purchaseables.Count; ++i)
                    {
                        if (m_purchaseables[i].ShopData.m_animalAccessoryDef == this.m_accessoryBody.accDef)
                        {
                            this.SetSelectedItem(m_purchaseables[i]);
                            break;
                        }
                    }
                }
            }
            else if (this.m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet && this.m_accessoryFeet != null)
            {
                if (this.m_accessoryFeet.accDef.defName != "-1")
                {
                    for (int i = 0; i < m_purchaseables.Count; ++i)
                    {
                        if (m_purchaseables[i].ShopData.m_animalAccessoryDef == this.m_accessoryFeet.accDef)
                        {
                            this.SetSelectedItem(m_purchaseables[i]);
                            break;
                        }
                    }
                }
            }
        }

        // Change Current Powerup.
        if (this.m_currentPowerup != this.m_desiredPowerup)
        {
            this.ResetItemPreviewed();
            this.m_currentPowerup = this.m_desiredPowerup;
        }

        // Clothing and powerup cards show the details panel whenever previewed; eye and pattern
        // cards show it only while locked.
        bool IsDetailsActive = this.m_itemPreviewed != null && (this.m_itemPreviewed.ShopData.m_type != DataHolder_Shop.EType.EYE && this.m_itemPreviewed.ShopData.m_type != DataHolder_Shop.EType.PATTERN);
        bool IsEye = this.m_itemPreviewed != null && (!this.IsUnlocked() && (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.EYE || this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.PATTERN));

        SharedData.SetActiveUI(this.m_itemDetails, IsDetailsActive || IsEye);

        // These read the slot after the switch above, so the clothing grids follow a slot change
        // within the same Heartbeat.
        SharedData.SetActiveUI(this.m_gridClothingHead.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Head);
        SharedData.SetActiveUI(this.m_gridClothingBody.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Back);
        SharedData.SetActiveUI(this.m_gridClothingFeet.gameObject, m_currentClothingLocation == AnimalAccessoryAttachPoint.Feet);

        this.SetDescription();
    }

    /// <summary>
    /// Fills the details panel from the previewed entry; with no preview the panel keeps whatever
    /// it showed last.
    /// </summary>
    private void SetDescription()
    {
        if (this.m_itemPreviewed == null)
        {
            return;
        }

        bool IsUnlocked = this.IsUnlocked();

        // The name is localized again only when its key changes.
        if (this.m_itemName.key != this.m_itemPreviewed.ShopData.m_locName)
        {
            this.m_itemName.key = this.m_itemPreviewed.ShopData.m_locName;
            this.m_itemName.Localize();
        }

        // The label's text is read right after Localize and used as a template. Unlocked entries
        // show their own description unchanged; locked ones use the "locked_desc" text with the
        // unlock height placed in its {0} slot.
        if (IsUnlocked)
        {
            this.m_itemDescription.key = this.m_itemPreviewed.ShopData.m_locDescription;
            this.m_itemDescription.Localize();

            this.m_description = this.m_itemDescriptionLabel.text;
            this.m_descriptionOutput = this.m_description;
        }
        else
        {
            this.m_itemDescription.key = "locked_desc";
            this.m_itemDescription.Localize();

            this.m_description = this.m_itemDescriptionLabel.text;
            // Example: with a template holding {0} and an m_heightToUnlock of 1500, the output has
            // SharedData.FormatNumber(1500) in that place. A template with no placeholder comes
            // through unchanged.
            this.m_descriptionOutput = string.Format(this.m_description, SharedData.FormatNumber(this.m_itemPreviewed.ShopData.m_heightToUnlock));
        }

        // Assigning only on change keeps the label from being rewritten with equal text every
        // Heartbeat.
        if (this.m_itemDescriptionLabel.text != this.m_descriptionOutput)
        {
            this.m_itemDescriptionLabel.text = this.m_descriptionOutput;
        }

        bool IsPowerup = this.m_itemPreviewed != null && this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP;
        bool IsClothing = this.m_itemPreviewed != null && this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING;
        // Shown for locked clothing and for every powerup; unlocked clothing, eyes and patterns
        // hide it.
        bool ShowDescription = IsClothing && !IsUnlocked || IsPowerup;

        SharedData.SetActiveUI(this.m_itemDescription.gameObject, ShowDescription);
    }

    /// <summary>
    /// Saves the pattern id, then applies it to the animal; m_patternData, whose saved colour
    /// InitColor reads, is not changed here.
    /// </summary>
    public void SetPattern(int InID)
    {
        Core.StatManager.SavePatternID(InID);
        Core.GameManager.ObjectManager.Player.m_animalObject.SetPatternWithIndex(InID);
    }

    /// <summary>
    /// Saves the eye id, then applies it to the animal; m_eyeData is not changed here.
    /// </summary>
    public void SetEye(int InID)
    {
        Core.StatManager.ExternalSaveEyeID(InID);
        Core.GameManager.ObjectManager.Player.m_animalObject.SetEyeWithIndex(InID);
    }

    /// <summary>
    /// Returns the picker the caller should store. If the strip has a centred picker that differs
    /// from InColorPicker, it is animated and its colour saved through PickColor, with the
    /// previewed entry for PATTERN and null for MAIN and SECONDARY. While nothing is centred, the
    /// strip is centred on the child at the saved index so it opens on the current colour.
    /// </summary>
    private UI_ColorPicker AvatarColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker, StatManager.EColors InAvatarEnum)
    {
        GameObject CenteredObject = InCenterChild.centeredObject;
        UI_ColorPicker UIColorPickerRetVal = InColorPicker;

        if (CenteredObject != null)
        {
            UI_ColorPicker ColorPicker = CenteredObject.GetComponent<UI_ColorPicker>();

            if (ColorPicker != null && UIColorPickerRetVal != ColorPicker)
            {
                ColorPicker.TweenBlob();
                UIColorPickerRetVal = ColorPicker;
                this.PickColor(ColorPicker, InAvatarEnum == StatManager.EColors.PATTERN ? this.m_itemPreviewed.ShopData : null, InAvatarEnum);
            }
        }
        else if (InAvatarEnum == StatManager.EColors.MAIN)
        {
            UIGrid Grid = this.m_avatarColorPickerGridL;
            int ColorIdx = Core.StatManager.GetColor(null, StatManager.EColors.MAIN);
            Transform ColorPickerChild = this.GetChild(Grid, ColorIdx);

            Core.GameManager.ObjectManager.Menu.m_uiAvatarCenterOnChildL.CenterOn(ColorPickerChild, true);
        }
        else if (InAvatarEnum == StatManager.EColors.SECONDARY)
        {
            UIGrid Grid = this.m_avatarColorPickerGridR;
            int ColorIdx = Core.StatManager.GetColor(null, StatManager.EColors.SECONDARY);
            Transform ColorPickerChild = this.GetChild(Grid, ColorIdx);

            this.m_uiAvatarCenterOnChildR.CenterOn(ColorPickerChild, true);
        }
        else if (InAvatarEnum == StatManager.EColors.PATTERN && this.m_itemPreviewed != null)
        {
            // The pattern strip is centred on the previewed entry's saved pattern colour, which is
            // why this branch needs a preview.
            UIGrid Grid = this.m_patternColorPickerGridL;
            int ColorIdx = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.PATTERN);
            Transform ColorPickerChild = this.GetChild(Grid, ColorIdx);

            this.m_uiPatternCenterOnChildL.CenterOn(ColorPickerChild, true);
        }

        return UIColorPickerRetVal;
    }

    /// <summary>
    /// A picker newly centred is the picked colour: its index, the number in its name, is saved for
    /// the item and slot, and the saved colours of that slot are applied again. An eye or pattern
    /// colour belongs to the eye or pattern previewed, so InitColor reads that one's colour.
    /// </summary>
    private void PickColor(UI_ColorPicker InColorPicker, DataHolder_Shop.ShopData InShopData, StatManager.EColors InColorEnum)
    {
        // Example: a picker named "Color: 12" gives Substring(7), which is "12", so colour index
        // 12 is saved.
        Core.StatManager.SaveColor(int.Parse(InColorPicker.name.Substring("Color: ".Length)), InShopData, InColorEnum);
        this.m_eyeData = InColorEnum == StatManager.EColors.EYE ? InShopData : this.m_eyeData;
        this.m_patternData = InColorEnum == StatManager.EColors.PATTERN ? InShopData : this.m_patternData;
        this.InitColor(InColorEnum);
    }

    /// <summary>
    /// Same steps as AvatarColorPicker for the eye strip, always saving against the previewed eye
    /// entry; Heartbeat shows the eye strip only while a preview exists.
    /// </summary>
    private UI_ColorPicker EyeColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker)
    {
        GameObject CenteredObject = InCenterChild.centeredObject;
        UI_ColorPicker UIColorPickerRetVal = InColorPicker;

        if (CenteredObject != null)
        {
            UI_ColorPicker ColorPicker = CenteredObject.GetComponent<UI_ColorPicker>();

            if (ColorPicker != null && UIColorPickerRetVal != ColorPicker)
            {
                UIColorPickerRetVal = ColorPicker;
                ColorPicker.TweenBlob();
                this.PickColor(ColorPicker, this.m_itemPreviewed.ShopData, StatManager.EColors.EYE);
            }
        }
        else if (this.m_itemPreviewed != null)
        {
            UIGrid Grid = this.m_eyeColorPickerGridL;
            int ColorIdx = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.EYE);
            Transform ColorPickerChild = this.GetChild(Grid, ColorIdx);

            this.m_uiEyeCenterOnChildL.CenterOn(ColorPickerChild, true);
        }

        return UIColorPickerRetVal;
    }

    /// <summary>
    /// Same steps for the three accessory strips. InAccEnum MAIN saves ACCESSORY_MAIN and anything
    /// else ACCESSORY_SECONDARY. While nothing is centred, both strips of the previewed item's slot
    /// are centred at once, whichever side called.
    /// </summary>
    private UI_ColorPicker AccessoryColorPicker(NGUI_CenterOnChild InCenterChild, UI_ColorPicker InColorPicker, StatManager.EColors InAccEnum)
    {
        GameObject CenteredObject = InCenterChild.centeredObject;
        UI_ColorPicker UIColorPickerRetVal = InColorPicker;

        if (CenteredObject != null)
        {
            UI_ColorPicker ColorPicker = CenteredObject.GetComponent<UI_ColorPicker>();

            if (ColorPicker != null && UIColorPickerRetVal != ColorPicker)
            {
                ColorPicker.TweenBlob();
                UIColorPickerRetVal = ColorPicker;
                this.PickColor(ColorPicker, this.m_itemPreviewed.ShopData, InAccEnum == StatManager.EColors.MAIN ? StatManager.EColors.ACCESSORY_MAIN : StatManager.EColors.ACCESSORY_SECONDARY);
            }
        }
        else if (this.m_itemPreviewed != null)
        {
            AnimalAccessoryAttachPoint AttachPoint = this.m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint;

            if (AttachPoint == AnimalAccessoryAttachPoint.Head)
            {
                UIGrid GridL = this.m_accessoryHeadColorPickerGridL;
                int ColorIdxL = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform ColorPickerChildL = this.GetChild(GridL, ColorIdxL);

                this.m_uiAccessoryHeadCenterOnChildL.CenterOn(ColorPickerChildL, true);

                UIGrid GridR = this.m_accessoryHeadColorPickerGridR;
                int ColorIdxR = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Transform ColorPickerChildR = this.GetChild(GridR, ColorIdxR);

                this.m_uiAccessoryHeadCenterOnChildR.CenterOn(ColorPickerChildR, true);
            }
            else if (AttachPoint == AnimalAccessoryAttachPoint.Back)
            {
                UIGrid GridL = this.m_accessoryBodyColorPickerGridL;
                int ColorIdxL = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform ColorPickerChildL = this.GetChild(GridL, ColorIdxL);

                this.m_uiAccessoryBodyCenterOnChildL.CenterOn(ColorPickerChildL, true);

                UIGrid GridR = this.m_accessoryBodyColorPickerGridR;
                int ColorIdxR = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Transform ColorPickerChildR = this.GetChild(GridR, ColorIdxR);

                this.m_uiAccessoryBodyCenterOnChildR.CenterOn(ColorPickerChildR, true);
            }
            else if (AttachPoint == AnimalAccessoryAttachPoint.Feet)
            {
                UIGrid GridL = this.m_accessoryFeetColorPickerGridL;
                int ColorIdxL = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_MAIN);
                Transform ColorPickerChildL = this.GetChild(GridL, ColorIdxL);

                this.m_uiAccessoryFeetCenterOnChildL.CenterOn(ColorPickerChildL, true);

                UIGrid GridR = this.m_accessoryFeetColorPickerGridR;
                int ColorIdxR = Core.StatManager.GetColor(this.m_itemPreviewed.ShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Transform ColorPickerChildR = this.GetChild(GridR, ColorIdxR);

                this.m_uiAccessoryFeetCenterOnChildR.CenterOn(ColorPickerChildR, true);
            }
        }

        return UIColorPickerRetVal;
    }

    /// <summary>
    /// Forces the currently selected item to be unequipped.
    /// </summary>
    public void UnEquipItem()
    {
        // This method itself detaches nothing: it saves the flag as false and clears the preview.
        if (this.m_itemPreviewed != null)
        {
            Core.StatManager.ExternalSaveShopDataIsEquipped(this.m_itemPreviewed.ShopData, false);
            this.ResetItemPreviewed();
        }
    }

    // Called by UI_Back
    public void BtnClicked_Back()
    {
        if (this.m_currentCategory == DataHolder_Shop.EShopCategory.CLOTHING && this.m_currentClothingLocation != AnimalAccessoryAttachPoint.All)
        {
            this.UnequipPrior(true, false);
            this.m_desiredClothingLocation = AnimalAccessoryAttachPoint.All;
        }
        else if (this.m_currentCategory == DataHolder_Shop.EShopCategory.POWERUPS)
        {
            // Inside a powerup tab, the attached powerup of that kind is removed unless it is
            // bought, saved equipped and has uses left; the tab then closes to the powerup list.
            // On the list itself Back returns to the main page.
            if (this.m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK)
            {
                if (Core.GameManager.ObjectManager.Player.Jetpack != null)
                {
                    Powerup Powerup = Core.GameManager.ObjectManager.Player.Jetpack.GetComponent<Powerup>();

                    bool IsPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(Powerup.ShopData);
                    bool IsEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(Powerup.ShopData);
                    int Uses = (int)Core.StatManager.GetPowerupUses(Powerup.ShopData);

                    if (!IsPurchased || Uses == 0 || !IsEquipped)
                    {
                        this.ResetJetpack();
                    }
                }
            }
            else if (this.m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET)
            {
                if (Core.GameManager.ObjectManager.Player.Magnet != null)
                {
                    Powerup Powerup = Core.GameManager.ObjectManager.Player.Magnet.GetComponent<Powerup>();

                    bool IsPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(Powerup.ShopData);
                    bool IsEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(Powerup.ShopData);
                    int Uses = (int)Core.StatManager.GetPowerupUses(Powerup.ShopData);

                    if (!IsPurchased || Uses == 0 || !IsEquipped)
                    {
                        this.ResetMagnet();
                    }
                }
            }
            else if (this.m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD)
            {
                if (Core.GameManager.ObjectManager.Player.Shield != null)
                {
                    Powerup Powerup = Core.GameManager.ObjectManager.Player.Shield.GetComponent<Powerup>();

                    bool IsPurchased = Core.StatManager.ExternalGetShopDataIsPurchased(Powerup.ShopData);
                    bool IsEquipped = Core.StatManager.ExternalGetShopDataIsEquipped(Powerup.ShopData);
                    int Uses = (int)Core.StatManager.GetPowerupUses(Powerup.ShopData);

                    if (!IsPurchased || Uses == 0 || !IsEquipped)
                    {
                        this.ResetShield();
                    }
                }
            }

            if (this.m_currentPowerup == DataHolder_Shop.EPowerupType.JETPACK ||
                this.m_currentPowerup == DataHolder_Shop.EPowerupType.MAGNET ||
                this.m_currentPowerup == DataHolder_Shop.EPowerupType.SHIELD)
            {
                this.m_desiredPowerup = DataHolder_Shop.EPowerupType.UNASSIGNED;
            }
            else
            {
                this.m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
            }
        }
        else if (this.m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && this.m_currentCustomize == DataHolder_Shop.EShopCustomize.COLOR)
        {
            // From the avatar colour tab Back goes straight to the main page; from any other
            // avatar tab it returns to the avatar page.
            this.m_desiredCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;
            this.m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }
        else if (this.m_currentCategory == DataHolder_Shop.EShopCategory.AVATAR && this.m_currentCustomize != DataHolder_Shop.EShopCustomize.UNASSIGNED)
        {
            this.m_desiredCustomize = DataHolder_Shop.EShopCustomize.UNASSIGNED;
        }
        else if (this.m_currentCategory != DataHolder_Shop.EShopCategory.UNASSIGNED)
        {
            this.m_desiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
        }

        this.Equip();
    }

    public void ResetItemPreviewed()
    {
        this.m_itemPreviewed = null;
    }

    /// <summary>
    /// Clears the animal's accessories at that point only; the slot caches keep their values until
    /// a ResetClothing method clears them.
    /// </summary>
    public void ResetAccessory(AnimalAccessoryAttachPoint InAttachPoint)
    {
        Core.GameManager.ObjectManager.Player.m_animalObject.ClearAccessories(InAttachPoint);
    }

    /// <summary>
    /// Attaches the entry's accessory, caches the attached component and the entry for its slot,
    /// and colours it with the entry's saved colours: slot 0 from m_accessoryColors1, slot 1 from
    /// m_accessoryColors2. An entry with no def changes nothing; an attach point other than head,
    /// back or feet is attached without caching or colouring.
    /// </summary>
    public void EquipAccessory(DataHolder_Shop.ShopData InShopData)
    {
        AnimalAccessoryDef AnimalAccessoryDef = InShopData.m_animalAccessoryDef;

        if (AnimalAccessoryDef != null)
        {
            Core.GameManager.ObjectManager.Player.m_animalObject.AttachAccessoryWithID(AnimalAccessoryDef.defID);

            if (AnimalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Head)
            {
                this.m_accessoryHeadShopData = InShopData;
                this.m_accessoryHead = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(AnimalAccessoryDef.attachPoint);

                int ColorIdxL = Core.StatManager.GetColor(this.m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color ColorL = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdxL];
                this.m_accessoryHead.SetColor(0, ColorL);

                int ColorIdxR = Core.StatManager.GetColor(this.m_accessoryHeadShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Color ColorR = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdxR];
                this.m_accessoryHead.SetColor(1, ColorR);
            }
            else if (AnimalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Back)
            {
                this.m_accessoryBodyShopData = InShopData;
                this.m_accessoryBody = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(AnimalAccessoryDef.attachPoint);

                int ColorIdxL = Core.StatManager.GetColor(this.m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color ColorL = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdxL];
                this.m_accessoryBody.SetColor(0, ColorL);

                int ColorIdxR = Core.StatManager.GetColor(this.m_accessoryBodyShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Color ColorR = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdxR];
                this.m_accessoryBody.SetColor(1, ColorR);
            }
            else if (AnimalAccessoryDef.attachPoint == AnimalAccessoryAttachPoint.Feet)
            {
                this.m_accessoryFeetShopData = InShopData;
                this.m_accessoryFeet = Core.GameManager.ObjectManager.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(AnimalAccessoryDef.attachPoint);

                int ColorIdxL = Core.StatManager.GetColor(this.m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_MAIN);
                Color ColorL = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors1[ColorIdxL];
                this.m_accessoryFeet.SetColor(0, ColorL);

                int ColorIdxR = Core.StatManager.GetColor(this.m_accessoryFeetShopData, StatManager.EColors.ACCESSORY_SECONDARY);
                Color ColorR = Core.GameManager.ObjectManager.DataHolderColor.m_accessoryColors2[ColorIdxR];
                this.m_accessoryFeet.SetColor(1, ColorR);
            }

            // The slot is saved as attached only when there is a preview and it is bought; the
            // purchase test reads the previewed item, while the name and slot saved are this
            // entry's. Equip in Initialize runs with no preview, so it saves nothing.
            if (this.m_itemPreviewed != null && this.IsPurchased())
            {
                Core.StatManager.ExternalSaveAccessoryAttached(AnimalAccessoryDef.defName, AnimalAccessoryDef.attachPoint);
            }
        }
    }

    // Called by UI_Play
    public void BtnClicked_Play()
    {
        if (Core.GameManager.TakingPicture)
        {
            return;
        }

        bool ShowHelp = !Core.StatManager.GetTutorial();

        if (ShowHelp)
        {
            Core.GameManager.ObjectManager.TopBar.ShowTutorial();
            return;
        }

        Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY);
        Core.StatManager.NewPlaySession();
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP, "playsession");

        for (int i = 0; i < Core.StatManager.LocalLeaderboardPlayers.Count; ++i)
        {
            StatManager.LocalLeaderboardPlayer Player = Core.StatManager.LocalLeaderboardPlayers[i];

            // Local entries are added with false; the online ones below are added with true.
            Core.GameManager.ObjectManager.HUD.AddFriend(Player.m_name, Player.m_score, false);
        }

        bool IsLoggedIn = Core.FensaRioManager.IsLoggedIn;

        if (IsLoggedIn)
        {
            for (int i = 0; i < Core.FensaRioManager.m_ajBuddies.Count; ++i)
            {
                FensaRioManager.AJBuddy Buddy = Core.FensaRioManager.m_ajBuddies[i];

                Core.GameManager.ObjectManager.HUD.AddFriend(Buddy.m_name, Buddy.m_score, true);
            }

            for (int i = 0; i < Core.FensaRioManager.m_ajPlayers.Count; ++i)
            {
                FensaRioManager.AJPlayer Player = Core.FensaRioManager.m_ajPlayers[i];

                Core.GameManager.ObjectManager.HUD.AddFriend(Player.m_name, Player.m_score, true);
            }
        }

        // Clear the toasts
        Core.GameManager.ObjectManager.Toast.ClearToasts();
    }

    public void OnSubmit_NameChange()
    {
        Core.StatManager.SetName(this.m_inputName.text);
    }

    /// <summary>
    /// Resets every registered card, stores the card as the preview and equips it using its own
    /// purchase state. Null clears the preview and equips nothing.
    /// </summary>
    public void SetSelectedItem(UI_ShopPurchaseable InShopPurchaseable)
    {
        this.UpdatePurchaseables();

        this.m_itemPreviewed = InShopPurchaseable;

        if (this.m_itemPreviewed != null)
        {
            this.EquipItem(InShopPurchaseable.Purchased);
        }
    }

    /// <summary>
    /// Equips the current preview again; m_itemPreviewed must not be null.
    /// </summary>
    public void ExternalEquipItem(bool NewItemIsPurchased)
    {
        this.EquipItem(NewItemIsPurchased);
    }

    /// <summary>
    /// Runs on the item that is already the preview. UnequipPrior removes what that item's group
    /// has on the animal and, for a bought item, clears the saved equipped flag of every entry in
    /// the group; then clothing is attached or a powerup built, and the item is saved equipped
    /// exactly when it is bought. Example: picking a bought hat clears every head entry's flag,
    /// attaches the hat and sets its flag to true.
    /// </summary>
    private void EquipItem(bool NewItemIsPurchased)
    {
        this.UnequipPrior(false, NewItemIsPurchased);

        if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING)
        {
            this.EquipAccessory(this.m_itemPreviewed.ShopData);
        }
        else if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
        {
            this.EquipPowerup(this.m_itemPreviewed.ShopData);
        }

        Core.StatManager.ExternalSaveShopDataIsEquipped(this.m_itemPreviewed.ShopData, this.IsPurchased());
    }

    /// <summary>
    /// Removes any powerup of the same kind from the player before building the new one, so the new
    /// object replaces the old. Other powerup types build nothing.
    /// </summary>
    private void EquipPowerup(DataHolder_Shop.ShopData InShopData)
    {
        // Reset all old.
        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            this.ResetJetpack();

            this.SetupPowerup(InShopData, "Jetpack");
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            this.ResetMagnet();

            this.SetupPowerup(InShopData, "Magnet");
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            this.ResetShield();

            this.SetupPowerup(InShopData, "Shield");
        }
    }

    /// <summary>
    /// Builds the powerup object for an entry. Its settings come from the per-kind list in
    /// DataHolderPowerups at the entry's m_index, which must be in range. A prefab is cloned if one
    /// is set, else an empty object is made; it then gets InName and the listed scale, offset and
    /// rotation under the named attachment.
    /// </summary>
    private void SetupPowerup(DataHolder_Shop.ShopData InShopData, string InName)
    {
        if (InShopData == null)
        {
            return;
        }

        GameObject PowerupObject = null;
        DataHolder_Powerups.PowerupsInfo PowerupsInfo = null;

        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            PowerupsInfo = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupBoosts[InShopData.m_index];
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            PowerupsInfo = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupMagnets[InShopData.m_index];
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            PowerupsInfo = Core.GameManager.ObjectManager.DataHolderPowerups.m_powerupShields[InShopData.m_index];
        }
        else
        {
            // Entries of any other powerup type build nothing.
            return;
        }

        if (PowerupsInfo.m_prefabInfo != null)
        {
            PowerupObject = SharedData.Instance(PowerupsInfo.m_prefabInfo) as GameObject;
        }
        else
        {
            PowerupObject = new GameObject();
        }

        PowerupObject.name = InName;

        // The attachment is found by name under the player. If it is missing, an error is logged
        // and the powerup is parented at the root, keeping its own layer.
        Transform AttachmentTransform = Core.GameManager.ObjectManager.Player.transform.FindChildByName(InShopData.m_powerupAttachment, false);

        if (AttachmentTransform == null)
        {
            Debug.LogError("Unable to find attachment: " + InShopData.m_powerupAttachment);
        }

        PowerupObject.transform.parent = AttachmentTransform;
        PowerupObject.transform.localScale = PowerupsInfo.m_scale;
        PowerupObject.transform.localPosition = PowerupsInfo.m_offset;
        PowerupObject.transform.localEulerAngles = PowerupsInfo.m_rotation;

        Powerup PowerupComponent = PowerupObject.GetComponent<Powerup>();
        PowerupComponent.ShopData = InShopData;

        // The visual resource is loaded by name, cloned, and placed at zero under the powerup
        // object. The two colours go on each renderer's sharedMaterial, which changes the material
        // shared by every renderer that uses it.
        GameObject Resource = SharedData.Load(PowerupsInfo.m_resourceName) as GameObject;

        Resource = SharedData.Instance(Resource) as GameObject;

        Renderer[] Renderers = Resource.gameObject.GetComponentsInChildren<Renderer>();

        for (int i = 0; i < Renderers.Length; ++i)
        {
            Renderers[i].sharedMaterial.SetColor("_RedColor", PowerupsInfo.m_colorR);
            Renderers[i].sharedMaterial.SetColor("_GreenColor", PowerupsInfo.m_colorG);
        }

        Resource.transform.parent = PowerupObject.transform;
        Resource.transform.localPosition = SharedData.Zero;
        Resource.transform.localRotation = SharedData.Identity;
        Resource.transform.localScale = SharedData.One;

        // The layer is copied from the attachment only when it was found; SetLayer is called on
        // the powerup's own transform.
        if (AttachmentTransform != null)
        {
            PowerupObject.transform.SetLayer(PowerupObject.transform.parent.gameObject.layer);
        }

        // The object is handed to the player as its jetpack, magnet or shield, and the entry is
        // stored on it as well.
        if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
        {
            Core.GameManager.ObjectManager.Player.SetJetpack(PowerupObject.GetComponent<Powerup_Jetpack>());
            Core.GameManager.ObjectManager.Player.Jetpack.ShopData = InShopData;
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
        {
            Core.GameManager.ObjectManager.Player.SetMagnet(PowerupObject.GetComponent<Powerup_Magnet>());
            Core.GameManager.ObjectManager.Player.Magnet.ShopData = InShopData;
        }
        else if (InShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
        {
            Core.GameManager.ObjectManager.Player.SetShield(PowerupObject.GetComponent<Powerup_Shield>());
            Core.GameManager.ObjectManager.Player.Shield.ShopData = InShopData;
        }
    }

    /// <summary>
    /// Takes the previewed item off the animal and may clear saved equipped flags. With no preview
    /// nothing happens, and when going back with an unlocked, bought preview it is kept. Powerups
    /// are reset by kind and clothing by its attach point.
    /// </summary>
    public void UnequipPrior(bool InBack, bool NewItemIsPurchased)
    {
        if (this.m_itemPreviewed == null)
        {
            return;
        }

        if (InBack && this.IsUnlockedAndPurchased())
        {
            return; // Go back.
        }

        // Reset item prior.
        if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP)
        {
            if (this.m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.JETPACK)
            {
                this.ResetJetpack();
            }

            if (this.m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.MAGNET)
            {
                this.ResetMagnet();
            }

            if (this.m_itemPreviewed.ShopData.m_powerupType == DataHolder_Shop.EPowerupType.SHIELD)
            {
                this.ResetShield();
            }
        }

        if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING)
        {
            this.ResetAccessory(this.m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint);
        }

        // Flags are cleared when the new item is bought, or when the preview is saved equipped but
        // not bought. Every entry of the preview's group then loses its flag: the same powerup
        // kind, the same clothing slot, all patterns or all eyes, the preview included; EquipItem
        // saves its flag again afterwards.
        if (NewItemIsPurchased || (this.m_itemPreviewed.Equipped && !this.m_itemPreviewed.Purchased))
        {
            for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++i)
            {
                DataHolder_Shop.ShopData ShopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];

                // Same type and not same name, reset the saved data to false.
                if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.POWERUP && ShopData.m_type == this.m_itemPreviewed.ShopData.m_type &&
                    this.m_itemPreviewed.ShopData.m_powerupType == ShopData.m_powerupType)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(ShopData, false);
                }

                if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING && ShopData.m_type == this.m_itemPreviewed.ShopData.m_type &&
                    this.m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == ShopData.m_animalAccessoryDef.attachPoint)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(ShopData, false);
                }

                if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.PATTERN && ShopData.m_type == this.m_itemPreviewed.ShopData.m_type)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(ShopData, false);
                }

                if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.EYE && ShopData.m_type == this.m_itemPreviewed.ShopData.m_type)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(ShopData, false);
                }

                if (this.m_itemPreviewed.ShopData.m_type == DataHolder_Shop.EType.CLOTHING && ShopData.m_type == this.m_itemPreviewed.ShopData.m_type &&
                    this.m_itemPreviewed.ShopData.m_animalAccessoryDef.attachPoint == ShopData.m_animalAccessoryDef.attachPoint)
                {
                    Core.StatManager.ExternalSaveShopDataIsEquipped(ShopData, false);
                }
            }
        }
    }

    /// <summary>
    /// Calls Reset on each registered card; SetSelectedItem does this before changing the preview.
    /// </summary>
    public void UpdatePurchaseables()
    {
        for (int i = 0; i < m_purchaseables.Count; ++i)
        {
            m_purchaseables[i].Reset();
        }
    }

    /// <summary>
    /// Adds 1000 gems to the saved balance.
    /// </summary>
    public void Debug_AddGems()
    {
        Core.StatManager.ExternalAddGems(1000);
    }

    /// <summary>
    /// Marks every shop entry unlocked, disabled ones included; entries already unlocked are left
    /// alone.
    /// </summary>
    public void Debug_UnlockAll()
    {
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count; ++i)
        {
            DataHolder_Shop.ShopData ShopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[i];
            bool IsUnlocked = Core.StatManager.ExternalGetShopDataIsUnlocked(ShopData);

            if (!IsUnlocked)
            {
                Core.StatManager.SetShopDataIsUnlocked(ShopData);
            }
        }
    }

    /// <summary>
    /// The coroutine runs on this component, so Unity stops it if this object is deactivated or
    /// destroyed.
    /// </summary>
    public void BtnClicked_Screenshot()
    {
        this.StartCoroutine(Core.GameManager.Screenshot());
    }

    public void BtnClicked_Education()
    {
        SharedData.LoadLevel("Education");
    }

    /// <summary>
    /// Adds the negative of the current gem count first, taking the balance to zero, then deletes
    /// the save. Example: with 250 gems, -250 is added.
    /// </summary>
    public void Debug_DeleteSave()
    {
        Core.StatManager.ExternalAddGems(-(int)Core.StatManager.GetGems());
        Core.StatManager.ExternalDelete();
    }

    /// <summary>
    /// These only run when the slot has a cached accessory. They clear it and its shop data from the
    /// animal, so InitColor skips the slot, and save "_none" for that slot.
    /// </summary>
    public void ResetClothingHead()
    {
        if (this.m_accessoryHead != null)
        {
            this.ResetAccessory(AnimalAccessoryAttachPoint.Head);
            this.m_accessoryHead = null;
            this.m_accessoryHeadShopData = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Head);
        }
    }

    public void ResetClothingBack()
    {
        if (this.m_accessoryBody != null)
        {
            this.ResetAccessory(AnimalAccessoryAttachPoint.Back);
            this.m_accessoryBody = null;
            this.m_accessoryBodyShopData = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Back);
        }
    }

    public void ResetClothingFeet()
    {
        if (this.m_accessoryFeet != null)
        {
            this.ResetAccessory(AnimalAccessoryAttachPoint.Feet);
            this.m_accessoryFeet = null;
            this.m_accessoryFeetShopData = null;
            Core.StatManager.ExternalSaveAccessoryAttached("_none", AnimalAccessoryAttachPoint.Feet);
        }
    }

    /// <summary>
    /// Saves and applies pattern 0; m_patternData is left as it was.
    /// </summary>
    public void ResetPattern()
    {
        this.SetPattern(0);
    }

    /// <summary>
    /// Each powerup reset acts only when the player holds a powerup of that kind.
    /// </summary>
    public void ResetJetpack()
    {
        if (Core.GameManager.ObjectManager.Player.Jetpack != null)
        {
            Core.GameManager.ObjectManager.Player.ResetJetpack();
        }
    }

    public void ResetMagnet()
    {
        if (Core.GameManager.ObjectManager.Player.Magnet != null)
        {
            Core.GameManager.ObjectManager.Player.ResetMagnet();
        }
    }

    public void ResetShield()
    {
        if (Core.GameManager.ObjectManager.Player.Shield != null)
        {
            Core.GameManager.ObjectManager.Player.ResetShield();
        }
    }

    /// <summary>
    /// Each of these queries returns false when there is no preview.
    /// </summary>
    private bool IsEquipped()
    {
        bool RetVar = this.m_itemPreviewed != null && this.m_itemPreviewed.Equipped;

        return RetVar;
    }

    private bool IsUnlocked()
    {
        bool RetVar = this.m_itemPreviewed != null && this.m_itemPreviewed.Unlocked;

        return RetVar;
    }

    private bool IsPurchased()
    {
        bool RetVar = this.m_itemPreviewed != null && this.m_itemPreviewed.Purchased;

        return RetVar;
    }

    /// <summary>
    /// True only when the preview is both unlocked and bought; UnequipPrior uses it to keep the
    /// item when going back.
    /// </summary>
    private bool IsUnlockedAndPurchased()
    {
        bool RetVarL = this.m_itemPreviewed != null && this.m_itemPreviewed.Unlocked;
        bool RetVarR = this.m_itemPreviewed != null && this.m_itemPreviewed.Purchased;

        return RetVarL && RetVarR;
    }
}
