/*
 * Tests for the menu and shop that drive the game through text commands to Host and then check
 * which objects are shown, the StatManager's gems and item flags, and the pieces attached to the
 * player. Each test starts in the menu, and Run sends each command followed by two frames. Restart
 * stops the host and starts it again on the same DataFolder, so whatever a test checks after a
 * restart must have been written to disk. Gems are added straight through the StatManager so that
 * prices can be tested exactly.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The menu and shop (J14 to J21), played through the example's Game scene.</summary>
public class MenuTests : GameTest
{
    public MenuTests() { ToMenu(); }

    /// <summary>
    /// Every line goes to Host.Run and is followed by two frames, so each command in one call is
    /// sent only after the frames that follow the command before it.
    /// </summary>
    private static void Run(params string[] lines)
    {
        foreach (string line in lines) { Host.Run(line); Host.Frames(2); }
    }

    /// <summary>
    /// activeInHierarchy is true only when the object and all of its parents are active, so a tile
    /// inside a hidden screen counts as not shown.
    /// </summary>
    private static bool Shown(string name) { return Host.Find(name).activeInHierarchy; }

    /// <summary>
    /// List.Find gives null when no shop entry has that id.
    /// </summary>
    private static DataHolder_Shop.ShopData Item(int id) { return Objects.DataHolderShop.m_shopData.Find(d => d.m_id == id); }

    /// <summary>
    /// Looks for the "&lt;point&gt;_Attach" child of the player and then for the piece under it;
    /// the asserts treat a null result as "not worn".
    /// </summary>
    private static Transform Worn(string attachPoint, string piece)
    {
        return Objects.Player.transform.FindChildByName(attachPoint + "_Attach", false).FindChildByName(piece, false);
    }

    /// <summary>
    /// Only what was saved to DataFolder before Stop survives, as after a real restart; the test
    /// ends up in the menu again.
    /// </summary>
    private void Restart()
    {
        Host.Stop();
        Host.Start(DataFolder);
        ToMenu();
    }

    [Fact]
    public void TabsOpenTheirScreensAndBackGoesUpTakingOffWhatIsNotOwned()
    {
        // A tile is only previewed when pressed: the 500 crown goes on without being bought, and
        // Back takes it off and puts the owned hat back.
        Run("press Clothing BtnClicked_Category");
        Assert.True(Shown("ClothingMenu") && !Shown("Main") && Shown("Back"));
        Run("press Hats BtnClicked_Location", "press 0 BtnClicked", "press 500 BtnClicked");
        Assert.True(Shown("HeadShop") && !Shown("ClothingMenu"));
        Assert.NotNull(Worn("Head", "Crown"));
        Run("press Back");
        Assert.True(Shown("ClothingMenu"));
        Assert.Null(Worn("Head", "Crown"));
        Assert.NotNull(Worn("Head", "Hat"));
        Run("press Back", "press Powerups BtnClicked_Category", "press Shields BtnClicked_Powerup");
        Assert.True(Shown("ShieldShop"));
        Run("press Back", "press Back", "press Avatar BtnClicked_Category", "press Color BtnClicked_Customize");
        Assert.True(Shown("AvatarL") && Shown("AvatarR"));
        Run("press Back");
        Assert.True(Shown("Main"));
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void BuyingTakesTheGemsAndWearsTheItemOrShowsThePopup()
    {
        // With no gems the 500 crown shows the not-enough popup; after 600 are added the purchase
        // leaves 600 - 500 = 100.
        Run("press Clothing BtnClicked_Category", "press Hats BtnClicked_Location", "press 500 BtnClicked", "press 500 BtnClicked_Buy");
        Assert.True(Shown("PopupGemsNotEnough"));
        Assert.False(Core.StatManager.ExternalGetShopDataIsPurchased(Item(2)));
        Core.StatManager.ExternalAddGems(600);
        Run("press 500 BtnClicked_Buy", "press Back");
        Assert.Equal(100, (int)Core.StatManager.GetGems());
        Assert.True(Core.StatManager.ExternalGetShopDataIsPurchased(Item(2)) && Core.StatManager.ExternalGetShopDataIsEquipped(Item(2)));
        Assert.Equal("purchased", Objects.Toast.m_toasts[0].m_locKey);
        Assert.True(AudioController.IsPlaying("Menu Purchase"));
        // After the restart the crown is still worn, which shows that equipping was saved and not
        // only kept in memory.
        Restart();
        Assert.NotNull(Worn("Head", "Crown"));
        // Looking at the locked 400 shoes leaves the crown equipped and shows the locked marker
        // and description instead of the buy button.
        Run("press Clothing BtnClicked_Category", "press Hats BtnClicked_Location", "press Back", "press Shoes BtnClicked_Location", "press 400 BtnClicked");
        Assert.True(Core.StatManager.ExternalGetShopDataIsEquipped(Item(2)));
        Assert.True(Shown("400/m_lockedGO") && !Shown("400/m_buy"));
        Assert.Equal("locked_desc", Objects.Menu.m_itemDescription.key);
    }

    [Fact]
    public void ClothingGoesOnItsAttachPointAndTheNoneTileTakesItOff()
    {
        // Previewing tile 0 of the shoes does not put sneakers on; buying the 200 tile puts one
        // piece on each foot.
        Run("press Clothing BtnClicked_Category", "press Shoes BtnClicked_Location", "press 0 BtnClicked");
        Assert.Null(Worn("Feet_L", "Sneakers_L"));
        Core.StatManager.ExternalAddGems(200);
        Run("press 200 BtnClicked", "press 200 BtnClicked_Buy");
        Assert.NotNull(Worn("Feet_L", "Sneakers_L"));
        Assert.NotNull(Worn("Feet_R", "Sneakers_R"));
        // The None tile takes the shoes off, and moving on to hats with a colour pick must not
        // bring them back.
        Run("press -1_none BtnClicked_None", "press Back", "press Hats BtnClicked_Location", "press 0 BtnClicked", "press HeadLColors/Color: 1 BtnClicked_ColorPicker");
        Assert.Null(Worn("Feet_L", "Sneakers_L"));
        Assert.Equal(0, Debug.ErrorCount);
        Restart();
        // After the restart the feet slot is empty, so removal through the None tile was saved.
        Assert.Null(Objects.Player.m_animalObject.GetAttachedAccessoryOnAttachPoint(AnimalAccessoryAttachPoint.Feet));
        Core.StatManager.ExternalAddGems(100);
        Run("press Powerups BtnClicked_Category", "press Magnets BtnClicked_Powerup", "press 100 BtnClicked", "press 100 BtnClicked_Buy");
        Assert.NotNull(Objects.Player.Magnet);
        Assert.Same(Objects.Player.Magnet.transform.parent, Objects.Player.transform.FindChildByName("Magnet_Attach", false));
        Run("press -1_none BtnClicked_None");
        // Compared with == rather than Assert.Null, so the equality operator of the component's
        // type decides and not a plain reference check.
        Assert.True(Objects.Player.Magnet == null);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void PickedColoursAreSavedAppliedAndComeBack()
    {
        // Picks avatar colour 3, buys eyes and a pattern (tile 1 of each) and picks eye colour 2,
        // then checks the material colours before and after a restart.
        Run("press Avatar BtnClicked_Category", "press Color BtnClicked_Customize", "press AvatarLColors/Color: 3 BtnClicked_ColorPicker");
        Core.StatManager.ExternalAddGems(400);
        Run("press Back", "press Avatar BtnClicked_Category", "press Eyes BtnClicked_Customize", "press 1 BtnClicked", "press 1 BtnClicked_Buy",
            "press EyeLColors/Color: 2 BtnClicked_ColorPicker", "press Back", "press Pattern BtnClicked_Customize", "press 1 BtnClicked",
            "press 1 BtnClicked_Buy");
        Assert.Equal(Objects.DataHolderColor.m_eyeColors[2], Host.Find("Eye_L").GetComponent<Renderer>().material.GetColor("_RedColor"));
        Assert.Equal(0, Debug.ErrorCount);
        Restart();
        // The body takes its main colour in _RedColor, its pattern colour in _BlueColor and the
        // bought pattern's texture in _PatternTex.
        Material body = Host.Find("Body_Kangaroo").GetComponent<Renderer>().material;
        Assert.Equal(Objects.DataHolderColor.m_avatarColors1[3], body.GetColor("_RedColor"));
        Assert.Equal(Objects.DataHolderColor.m_patternColors[1], body.GetColor("_BlueColor"));
        Assert.Equal(Item(31).m_animalSpeciesPatternResource.texture, body.GetTexture("_PatternTex"));
        Assert.Equal(Objects.DataHolderColor.m_eyeColors[2], Host.Find("Eye_L").GetComponent<Renderer>().material.GetColor("_RedColor"));
    }

    [Fact]
    public void TheTypedNameIsSaved()
    {
        // The "type" command answers the keyboard that pressing Name opens.
        Run("press Name", "type Skippy");
        Assert.Equal("Skippy", Core.StatManager.GetName());
        Assert.Equal("Skippy", Objects.Menu.m_inputName.label.text);
    }

    [Fact]
    public void DebugButtonsAddGemsUnlockAllAndDeleteTheSave()
    {
        // Starting from 0 gems, one press of AddGems gives exactly 1000; DeleteSave brings both
        // the gems and the unlocks back to the starting values.
        Run("press Menu Debug_AddGems", "press Menu Debug_UnlockAll");
        Assert.Equal(1000, (int)Core.StatManager.GetGems());
        Assert.True(Core.StatManager.ExternalGetShopDataIsUnlocked(Item(5)));
        Run("press Menu Debug_DeleteSave");
        Assert.Equal(0, (int)Core.StatManager.GetGems());
        Assert.False(Core.StatManager.ExternalGetShopDataIsUnlocked(Item(5)));
    }

    [Fact]
    public void ThePhotoIsSavedToTheAlbumWithTheUiHidden()
    {
        // While a picture is taken the Main panel is moved off to x = -600 and returns to 0 once
        // the popup is closed.
        Run("press Eye");
        Assert.True(Core.GameManager.TakingPicture && Shown("Camera"));
        Assert.Equal(-600f, Host.Find("Main").transform.localPosition.x);
        // Forty frames give the capture time to be written under DataFolder/Album before the popup
        // is checked.
        Run("press Camera", "frames 40");
        Assert.True(File.Exists(Path.Combine(DataFolder, "Album", "Critter Hop", "AJJump.png")));
        Assert.True(Shown("m_popupError"));
        Assert.Equal("Photo saved to album.", Host.Find("m_locError").GetComponent<UILabel>().text);
        Run("press Close");
        Assert.True(!Core.GameManager.TakingPicture && Shown("Eye"));
        Assert.Equal(0f, Host.Find("Main").transform.localPosition.x);
    }

    [Fact]
    public void TheAvatarTurnsWhenDraggedAndTheLadybugFliesOffWhenTappedTwice()
    {
        // 120 frames are two seconds at the stub's 60 frames a second.
        Run("drag Kangaroo 300", "frames 120");
        Assert.InRange(Objects.Player.transform.rotation.eulerAngles.y, 194f, 196f); // 270 turned by -15 degrees a pixel a second
        // Dragging by 0 is a touch without movement, which starts one of the two shop touch
        // animations.
        Run("drag Kangaroo 0");
        Assert.True(Objects.Player.AnimComponent.IsPlaying("Shop_Touch_01") || Objects.Player.AnimComponent.IsPlaying("Shop_Touch_02"));
        AJ_Ladybug bug = Host.Find("Ladybug").GetComponent<AJ_Ladybug>();
        // Two taps send the ladybug off and hide its shell; after 200 more frames it has come back
        // with its shell shown and its collider enabled again.
        Run("press Ladybug Tap", "press Ladybug Tap", "frames 70");
        Assert.Equal("yes", bug.m_offScreen);
        Assert.False(Shown("Shell"));
        Run("frames 200");
        Assert.Equal("no", bug.m_offScreen);
        Assert.True(Shown("Shell") && bug.m_ladybugCollider.enabled);
    }

    // ----- Rules ------------------------------------------------------------------------------------

    [Fact]
    public void ExactlyThePriceInGemsIsEnoughAndOneLessIsNot()
    {
        // 299 gems are one short of the 300 torso item, so that buy must fail; one more gem makes
        // it succeed and leaves 300 - 300 = 0.
        Core.StatManager.ExternalAddGems(299);
        Run("press Clothing BtnClicked_Category", "press Torso BtnClicked_Location", "press 300 BtnClicked", "press 300 BtnClicked_Buy");
        Assert.False(Core.StatManager.ExternalGetShopDataIsPurchased(Item(3)));
        Core.StatManager.ExternalAddGems(1);
        Run("press 300 BtnClicked_Buy");
        Assert.True(Core.StatManager.ExternalGetShopDataIsPurchased(Item(3)));
        Assert.Equal(0, (int)Core.StatManager.GetGems());
    }

    [Fact]
    public void EquippingClearsTheOtherItemsOfTheSameSlotOnly()
    {
        // The 300 gems pay for the torso item exactly, then the hat tile 0 (item 1) is equipped.
        Core.StatManager.ExternalAddGems(300);
        Run("press Clothing BtnClicked_Category", "press Torso BtnClicked_Location", "press 300 BtnClicked", "press 300 BtnClicked_Buy",
            "press Back", "press Hats BtnClicked_Location", "press 0 BtnClicked");
        Assert.True(Core.StatManager.ExternalGetShopDataIsEquipped(Item(1)));
        Core.StatManager.ExternalAddGems(500);
        // Buying the crown (item 2) unequips item 1 of the same head slot but leaves the torso
        // item 3 equipped.
        Run("press 500 BtnClicked", "press 500 BtnClicked_Buy");
        Assert.False(Core.StatManager.ExternalGetShopDataIsEquipped(Item(1)));
        Assert.True(Core.StatManager.ExternalGetShopDataIsEquipped(Item(2)));
        Assert.True(Core.StatManager.ExternalGetShopDataIsEquipped(Item(3)));
    }

    [Fact]
    public void AColourIsKeptPerItem()
    {
        // Hat item 1 gets main colour 3, and the crown then gets secondary colour 0; its main
        // colour reads 2 although none was picked for it, so colours are stored per item and not
        // per slot.
        Core.StatManager.ExternalAddGems(500);
        Run("press Clothing BtnClicked_Category", "press Hats BtnClicked_Location", "press 0 BtnClicked", "press HeadLColors/Color: 3 BtnClicked_ColorPicker",
            "press 500 BtnClicked", "press 500 BtnClicked_Buy", "press HeadRColors/Color: 0 BtnClicked_ColorPicker");
        Assert.Equal(3, Core.StatManager.GetColor(Item(1), StatManager.EColors.ACCESSORY_MAIN));
        Assert.Equal(2, Core.StatManager.GetColor(Item(2), StatManager.EColors.ACCESSORY_MAIN));
        Assert.Equal(0, Core.StatManager.GetColor(Item(2), StatManager.EColors.ACCESSORY_SECONDARY));
        // The crown's secondary colour is applied to the _GreenColor of its material.
        Assert.Equal(Objects.DataHolderColor.m_accessoryColors2[0], Worn("Head", "Crown").GetComponent<Renderer>().material.GetColor("_GreenColor"));
    }
}
