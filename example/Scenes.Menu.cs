// The Game scene's menu and shop: under the menu root, one panel per screen of the shop with its
// tabs (one object per category, customize, location and powerup value) and tile grids, the colour
// panels with their centring helpers, the item details, the name field and the photo button; the
// top bar's popups the shop opens; the touch area over the avatar and the ladybug beside it.
using UnityEngine;

public static partial class Scenes
{
    private static void Menu(ObjectManager om)
    {
        UI_Menu menu = om.Menu;
        GameObject root = menu.m_root = Child(menu.gameObject, "Root");
        menu.m_prefabPurchaseable = Purchaseable();
        menu.m_prefabColorPicker = ColorPicker();
        menu.m_nonePrefab = Prefab<UI_None>("None");
        menu.m_nonePrefab.AddComponent<UISprite>().spriteName = "icn_none";

        GameObject main = menu.m_selectionMain = Child(root, "Main");
        Tab<UI_ShopCategory>(main, "Clothing").m_category = DataHolder_Shop.EShopCategory.CLOTHING;
        Tab<UI_ShopCategory>(main, "Avatar").m_category = DataHolder_Shop.EShopCategory.AVATAR;
        Tab<UI_ShopCategory>(main, "Powerups").m_category = DataHolder_Shop.EShopCategory.POWERUPS;
        Tab<UI_ShopCategory>(main, "Leaderboards").m_category = DataHolder_Shop.EShopCategory.LEADERBOARDS;
        menu.m_buttonPlay = Button(main, "Play", menu.gameObject, "BtnClicked_Play");
        menu.m_inputName = Add<UIInput>(main, "Name");
        menu.m_inputName.label = Add<UILabel>(menu.m_inputName.gameObject, "NameLabel");
        menu.m_inputName.eventReceiver = menu.gameObject;
        menu.m_inputName.functionName = "OnSubmit_NameChange";
        menu.m_buttonBack = Button(root, "Back", menu.gameObject, "BtnClicked_Back");

        GameObject avatar = menu.m_selectionAvatar = Child(root, "AvatarMenu", false);
        Tab<UI_ShopCustomize>(avatar, "Color").m_customize = DataHolder_Shop.EShopCustomize.COLOR;
        Tab<UI_ShopCustomize>(avatar, "Eyes").m_customize = DataHolder_Shop.EShopCustomize.EYES;
        Tab<UI_ShopCustomize>(avatar, "Pattern").m_customize = DataHolder_Shop.EShopCustomize.PATTERN;
        GameObject clothing = menu.m_selectionClothing = Child(root, "ClothingMenu", false);
        Tab<UI_ShopLocation>(clothing, "Hats").m_attachPoint = AnimalAccessoryAttachPoint.Head;
        Tab<UI_ShopLocation>(clothing, "Torso").m_attachPoint = AnimalAccessoryAttachPoint.Back;
        Tab<UI_ShopLocation>(clothing, "Shoes").m_attachPoint = AnimalAccessoryAttachPoint.Feet;
        GameObject powerups = menu.m_selectionPowerups = Child(root, "PowerupMenu", false);
        Tab<UI_ShopPowerup>(powerups, "Jetpacks").m_powerup = DataHolder_Shop.EPowerupType.JETPACK;
        Tab<UI_ShopPowerup>(powerups, "Magnets").m_powerup = DataHolder_Shop.EPowerupType.MAGNET;
        Tab<UI_ShopPowerup>(powerups, "Shields").m_powerup = DataHolder_Shop.EPowerupType.SHIELD;

        menu.m_gridPattern = Shop(root, "Pattern", out menu.m_selectionPatterns);
        menu.m_gridEyes = Shop(root, "Eye", out menu.m_selectionEyes);
        menu.m_gridClothingHead = Shop(root, "Head", out menu.m_selectionClothingHead);
        menu.m_gridClothingBody = Shop(root, "Back", out menu.m_selectionClothingBody);
        menu.m_gridClothingFeet = Shop(root, "Feet", out menu.m_selectionClothingFeet);
        menu.m_gridPowerupBoost = Shop(root, "Jetpack", out menu.m_selectionPowerupBoost);
        menu.m_gridPowerupMagnet = Shop(root, "Magnet", out menu.m_selectionPowerupMagnet);
        menu.m_gridPowerupShield = Shop(root, "Shield", out menu.m_selectionPowerupShield);

        // Colour panels: the right side also holds the pattern and eye colours.
        GameObject left = menu.m_colorPickerGameObjectL = Child(root, "ColorsL", false);
        GameObject right = menu.m_colorPickerGameObjectR = Child(root, "ColorsR", false);
        menu.m_avatarColorPickerGridL = Colors(left, "AvatarL", out menu.m_avatarColorPanelL, out menu.m_uiAvatarCenterOnChildL);
        menu.m_avatarColorPickerGridR = Colors(right, "AvatarR", out menu.m_avatarColorPanelR, out menu.m_uiAvatarCenterOnChildR);
        menu.m_patternColorPickerGridL = Colors(right, "PatternL", out menu.m_patternColorPanelL, out menu.m_uiPatternCenterOnChildL);
        menu.m_eyeColorPickerGridL = Colors(right, "EyeL", out menu.m_eyeColorPanelL, out menu.m_uiEyeCenterOnChildL);
        menu.m_accessoryHeadColorPickerGridL = Colors(left, "HeadL", out menu.m_accessoryHeadColorPanelL, out menu.m_uiAccessoryHeadCenterOnChildL);
        menu.m_accessoryHeadColorPickerGridR = Colors(right, "HeadR", out menu.m_accessoryHeadColorPanelR, out menu.m_uiAccessoryHeadCenterOnChildR);
        menu.m_accessoryBodyColorPickerGridL = Colors(left, "BackL", out menu.m_accessoryBodyColorPanelL, out menu.m_uiAccessoryBodyCenterOnChildL);
        menu.m_accessoryBodyColorPickerGridR = Colors(right, "BackR", out menu.m_accessoryBodyColorPanelR, out menu.m_uiAccessoryBodyCenterOnChildR);
        menu.m_accessoryFeetColorPickerGridL = Colors(left, "FeetL", out menu.m_accessoryFeetColorPanelL, out menu.m_uiAccessoryFeetCenterOnChildL);
        menu.m_accessoryFeetColorPickerGridR = Colors(right, "FeetR", out menu.m_accessoryFeetColorPanelR, out menu.m_uiAccessoryFeetCenterOnChildR);

        // The previewed item's name and description (the description label is read back).
        menu.m_itemDetails = Child(root, "Details", false);
        menu.m_itemName = Add<UILabel>(menu.m_itemDetails, "ItemName").gameObject.AddComponent<UILocalize>();
        menu.m_itemDescriptionLabel = Add<UILabel>(menu.m_itemDetails, "ItemDescription");
        menu.m_itemDescription = menu.m_itemDescriptionLabel.gameObject.AddComponent<UILocalize>();

        // The photo buttons: Eye slides the main panel out and shows Camera (take) and Close.
        UI_Button_Eye photo = Add<UI_Button_Eye>(root, "Photo");
        menu.m_eyeball = photo.gameObject;
        photo.m_eyeButtonGO = Button(photo.gameObject, "Eye", photo.gameObject, "Hide");
        photo.m_cameraIcon = Button(photo.gameObject, "Camera", menu.gameObject, "BtnClicked_Screenshot");
        photo.m_closeIcon = Button(photo.gameObject, "Close", photo.gameObject, "Show");
        photo.m_cameraIcon.SetActive(false);
        photo.m_closeIcon.SetActive(false);
        photo.m_leftMenu = main.AddComponent<TweenPosition>();
        photo.m_leftMenu.to = new Vector3(-600f, 0f, 0f);
        photo.m_leftMenu.enabled = false;

        UI_TopBar bar = om.TopBar;
        UISprite notEnough = Add<UISprite>(bar.gameObject, "PopupGemsNotEnough");
        notEnough.spriteName = "popup_gems_not_enough";
        bar.m_popupGemsNotEnough = notEnough.gameObject;
        bar.m_popupGemsNotEnough.SetActive(false);
        // Each time it opens its timer (a still slide) runs again; then it hides.
        UITweenPosReset timer = bar.m_popupGemsNotEnough.AddComponent<UITweenPosReset>();
        HideAfter(bar.m_popupGemsNotEnough, timer.TweenPos = SlideTween(bar.m_popupGemsNotEnough, Vector3.zero, Vector3.zero, 2f));

        // A touch on the avatar reaches the camera rig, which turns the avatar or pokes it.
        UIButtonMessage touch = Add<UIButtonMessage>(om.Player.gameObject, "Kangaroo");
        touch.target = om.Cameras.gameObject;
        touch.functionName = "TouchKangaroo";
        touch.trigger = UIButtonMessage.Trigger.OnPress;

        Ladybug(root);
    }

    /// <summary>A button of the menu, seen by its sprite; T is what it carries.</summary>
    private static T Tab<T>(GameObject parent, string name) where T : Component
    {
        UISprite sprite = Add<UISprite>(parent, name);
        sprite.spriteName = "btn_" + name.ToLowerInvariant();
        return sprite.GetComponent<T>() ?? sprite.gameObject.AddComponent<T>();
    }

    /// <summary>A button sending its handler to the target when clicked.</summary>
    private static GameObject Button(GameObject parent, string name, GameObject target, string handler)
    {
        UIButtonMessage button = Tab<UIButtonMessage>(parent, name);
        button.target = target;
        button.functionName = handler;
        return button.gameObject;
    }

    /// <summary>A shop screen (hidden until chosen) holding its grid of tiles.</summary>
    private static UIGrid Shop(GameObject root, string name, out GameObject panel)
    {
        panel = Child(root, name + "Shop", false);
        return Add<UIGrid>(panel, name + "Grid");
    }

    /// <summary>A colour panel: its centring helper moves the grid of pickers inside it.</summary>
    private static UIGrid Colors(GameObject side, string name, out GameObject panel, out NGUI_CenterOnChild center)
    {
        panel = Child(side, name, false);
        center = panel.AddComponent<NGUI_CenterOnChild>();
        return Add<UIGrid>(panel, name + "Colors");
    }

    /// <summary>A shop tile: the price and uses show in their frames, the markers by their sprites.</summary>
    private static GameObject Purchaseable()
    {
        GameObject prefab = Prefab<UI_ShopPurchaseable>("Purchaseable");
        UI_ShopPurchaseable tile = prefab.GetComponent<UI_ShopPurchaseable>();
        tile.m_labelPrice.transform.SetParent(tile.m_price.transform, false);
        tile.m_labelAmount.transform.SetParent(tile.m_amount.transform, false);
        tile.m_equippedGO.AddComponent<UISprite>().spriteName = "icn_equipped";
        tile.m_lockedGO.AddComponent<UISprite>().spriteName = "icn_locked";
        tile.m_buy.AddComponent<UISprite>().spriteName = "btn_buy";
        return prefab;
    }

    /// <summary>A colour tile: three pen blobs, one shown at random.</summary>
    private static GameObject ColorPicker()
    {
        GameObject prefab = Prefab<UI_ColorPicker>("ColorPicker");
        UI_ColorPicker picker = prefab.GetComponent<UI_ColorPicker>();
        picker.m_blobList.AddRange(new[] { picker.m_blob1, picker.m_blob2, picker.m_blob3 });
        foreach (GameObject blob in picker.m_blobList) picker.m_blobSpriteList.Add(blob.AddComponent<UISprite>());
        return prefab;
    }

    /// <summary>The ladybug walks between two spots; it flies off to FlyTo and comes back.</summary>
    private static void Ladybug(GameObject root)
    {
        AJ_Ladybug bug = Add<AJ_Ladybug>(root, "Ladybug");
        bug.RequiresGamePlayHeartbeat = false;
        bug.m_pos1 = new Vector3(-200f, -300f, 0f);
        bug.m_pos2 = new Vector3(200f, -300f, 0f);
        bug.m_mainTranslateGO = Child(bug.gameObject, "Walker");
        bug.m_mainTranslateGO.transform.localPosition = bug.m_pos1;
        bug.m_mainTranslate = bug.m_mainTranslateGO.AddComponent<TweenPosition>();
        bug.m_mainTranslate.from = bug.m_mainTranslate.to = bug.m_pos1;
        bug.m_mainTranslate.eventReceiver = bug.gameObject;
        bug.m_tapTimer = Add<TweenPosition>(bug.gameObject, "TapTimer");
        bug.m_tapTimer.eventReceiver = bug.gameObject;
        bug.m_tapTimer.tweenGroup = 4;
        bug.m_allPosTweens.Add(bug.m_tapTimer);
        bug.m_flyToPosition = Child(bug.gameObject, "FlyTo");
        bug.m_flyToPosition.transform.localPosition = new Vector3(800f, 400f, 0f);
        bug.m_flyBackPosition = Child(bug.gameObject, "FlyBack");
        bug.m_flyBackPosition.transform.localPosition = bug.m_pos1;
        bug.m_ladybug = Child(bug.m_mainTranslateGO, "Bug");
        bug.m_ladyVis = Child(bug.m_ladybug, "Visible");
        bug.m_ladyBugColorObject = Add<UISprite>(bug.m_ladyVis, "Shell");
        bug.m_ladyBugColorObject.spriteName = "ladybug";
        bug.m_ladybugColors.AddRange(new[] { Color.red, new Color(1f, 0.5f, 0f, 1f) });
        bug.m_idleLoopTime = bug.m_walkLoopTime = bug.m_flyLoopTime = 1f;
        bug.m_moveToTime = 3f;
        bug.m_flyAwayDuration = 1f;
        bug.m_offScreenTimer = 2f;
    }
}
