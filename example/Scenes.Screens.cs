// The screens over the menu and the run (options, tutorial, toasts, popups, the menu's grid,
// rankings tab, debug and photo buttons, the rankings panel) and the Education scene's book
// controls, with the small widgets that animate them. Buttons are labels with a UIButtonMessage,
// so `press NAME` works.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The Game scene's screens; called at the end of BuildGame.</summary>
    private static void Screens(ObjectManager om)
    {
        // BuildGame runs Online, Menu and BuildRun before this. That is why the `??` checks below
        // find the popups, results root and photo button already made, and add to them.
        // MenuButtons runs first, as an argument, because its rankings tab shares a tween with the
        // panel's menu button.
        OptionsPanel(om.TopBar);
        TutorialPanel(om.TopBar);
        TopBarPopups(om.TopBar);
        EquippedIcons(om.TopBar);
        ToastPanel(om.Toast);
        RankingsPanel(om.Results, MenuButtons(om.Menu));
        // If nothing has set it yet, this creates an inactive, empty label. Its 0.5-second flash
        // starts from yellow and goes to the tween's default end colour.
        UILabel resume = om.HUD.m_labelResumeTime ?? (om.HUD.m_labelResumeTime = TextLabel(om.HUD.gameObject, "ResumeTime", "", false));
        TweenColor flash = StillTween<TweenColor>(resume.gameObject, 0.5f);
        flash.from = Color.yellow;
        resume.gameObject.AddComponent<UITweenCoReset>().TweenCo = flash;
    }

    /// <summary>The Education scene's book controls; called at the end of BuildEducation.</summary>
    private static void BookControls(ObjectManager om)
    {
        UI_Education book = om.Education;
        // Uses the Animation that BuildEducation put on the book, so this must run after that
        // AddComponent.
        book.m_animTurnPage = new AnimationClip { name = "TurnPage" };
        book.m_book.animation.AddClip(book.m_animTurnPage, "TurnPage");
        // The controls wait under the cover until its fade has ended.
        GameObject controls = Child(book.gameObject, "Controls", false);
        // These buttons send their handlers to UI_Education. They stay unseen while their Controls
        // parent is inactive.
        book.m_arrowNext = MessageButton(controls, "ArrowNext", ">", book.gameObject, "BtnClicked_NextPage");
        book.m_arrowPrior = MessageButton(controls, "ArrowPrior", "<", book.gameObject, "BtnClicked_PriorPage");
        book.m_movieButton = MessageButton(controls, "MovieButton", "movie", book.gameObject, "BtnClicked_PlayMovie");
        MessageButton(controls, "BookBack", "back", book.gameObject, "BtnClicked_Back");
        // UI_Education_Pat on the cover is given the controls. The fade runs from alpha 1 to 0
        // over one second. Unlike the other still tweens it is enabled at once, so it plays at
        // scene start and then sends ShowUIHideCover to the cover.
        GameObject cover = Add<UISprite>(book.gameObject, "Cover").gameObject;
        cover.AddComponent<UI_Education_Pat>().m_UI = controls;
        TweenAlpha fade = StillTween<TweenAlpha>(cover, 1f, "ShowUIHideCover");
        fade.from = 1f;
        fade.to = 0f;
        fade.enabled = true;
        // Online never runs in this scene, so TopBarPopups makes the error, talking and login
        // popups as new inactive children.
        TopBarPopups(om.TopBar);
    }

    private static void OptionsPanel(UI_TopBar top)
    {
        // The panel slides up from 1000 units below in half a second. Exit goes to the top bar;
        // Back goes to the panel itself and plays the back sound.
        GameObject go = top.m_options = Child(top.gameObject, "Options", false);
        UI_Options options = go.AddComponent<UI_Options>();
        options.m_tween = SlideTween(go, new Vector3(0f, -1000f, 0f), Vector3.zero, 0.5f);
        options.m_sliderMusic = FillSlider(go, "SliderMusic");
        options.m_sliderSfx = FillSlider(go, "SliderSfx");
        options.m_loggedIn = TextLabel(go, "LoggedIn", "logout", false).gameObject;
        top.m_loggedInName = Add<UILabel>(options.m_loggedIn, "m_loggedInName");
        options.m_loggedOut = TextLabel(go, "LoggedOut", "login", false).gameObject;
        options.m_exitAJJump = MessageButton(go, "ExitAJJump", "exit", top.gameObject, "BtnClicked_QuitAJJump");
        MessageButton(go, "OptionsBack", "back", go, "BtnClicked_OptionsBack").AddComponent<UI_ButtonSound>().m_audio = SharedData.EMenuAudio.BACK;
        go.AddComponent<UI_Gears>().m_panels.Add(go);
        go.AddComponent<UI_Tweens_Play_Pat>();
    }

    /// <summary>A slider whose fill sprite follows the thumb.</summary>
    private static UISlider FillSlider(GameObject parent, string name)
    {
        // The foreground is a 200 by 20 strip at local x -100. The fill sprite starts at that same
        // x, and UI_SliderFill_Pat holds both the slider and the fill.
        UISlider slider = Add<UISlider>(parent, name);
        slider.foreground = Child(slider.gameObject, "Foreground").transform;
        slider.foreground.localPosition = new Vector3(-100f, 0f, 0f);
        slider.foreground.localScale = new Vector3(200f, 20f, 1f);
        slider.thumb = Child(slider.gameObject, "Thumb").transform;
        UI_SliderFill_Pat fill = slider.gameObject.AddComponent<UI_SliderFill_Pat>();
        fill.m_slider = slider;
        fill.m_fill = Add<UISprite>(slider.gameObject, "Fill");
        fill.m_fill.transform.localPosition = slider.foreground.localPosition;
        return slider;
    }

    /// <summary>Three pages sliding sideways; the close button's press slide ends in DisableAll.</summary>
    private static void TutorialPanel(UI_TopBar top)
    {
        GameObject go = top.m_tutorial = Child(top.gameObject, "Tutorial", false);
        UI_Tutorial tutorial = go.AddComponent<UI_Tutorial>();
        UI_Gears_Horizontal gears = go.AddComponent<UI_Gears_Horizontal>();
        // Each pass builds one page: Page1 to Page3, with text tutorial1 to tutorial3. Each page
        // is inactive and has a zero-length position tween. That tween's receiver is moved to the
        // tutorial object, so UI_Tutorial hears it. The pages are also the gears' panels.
        TweenPosition[] pages = new TweenPosition[3];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = StillTween<TweenPosition>(TextLabel(go, "Page" + (i + 1), "tutorial" + (i + 1), false).gameObject, 0f);
            pages[i].eventReceiver = go;
            gears.m_panels.Add(pages[i].gameObject);
        }
        tutorial.m_tweenpg1 = pages[0];
        tutorial.m_tweenpg2 = pages[1];
        tutorial.m_tweenpg3 = pages[2];
        tutorial.m_page1 = pages[0].gameObject;
        tutorial.m_page2 = pages[1].gameObject;
        tutorial.m_page3 = pages[2].gameObject;
        // The pages move 640 units each way over 0.3 seconds. White marks the enabled state and
        // mid grey the disabled one.
        tutorial.m_rDist = new Vector3(640f, 0f, 0f);
        tutorial.m_lDist = new Vector3(-640f, 0f, 0f);
        tutorial.m_tweenDuration = 0.3f;
        tutorial.m_enabledColor = Color.white;
        tutorial.m_disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        CloseButton(go, top, "BtnClicked_TutorialClose").AddComponent<UI_ButtonSound>().m_audio = SharedData.EMenuAudio.ACCEPT;
    }

    /// <summary>A popup's close button NAMEClose: it sends the handler to the top bar, slides and then hides the popup.</summary>
    private static GameObject CloseButton(GameObject popup, UI_TopBar top, string handler)
    {
        // The button takes the popup's name, so m_popupError gives m_popupErrorClose. The click
        // script holds DisableAll and a 0.2-second slide 10 units down. Each call adds another
        // UI_DisableAfterTween to the popup.
        GameObject close = MessageButton(popup, popup.name + "Close", "close", top.gameObject, handler);
        UI_Button_Click_Pat click = close.AddComponent<UI_Button_Click_Pat>();
        click.m_functionName = "DisableAll";
        HideAfter(popup, click.m_posTween = SlideTween(close, Vector3.zero, new Vector3(0f, -10f, 0f), 0.2f));
        return close;
    }

    /// <summary>The popup hides once that position tween has ended.</summary>
    private static void HideAfter(GameObject popup, TweenPosition tween)
    {
        // This replaces StillTween's default receiver, the close button, so the slide's end
        // reaches the object that carries UI_DisableAfterTween.
        tween.eventReceiver = popup;
        UI_DisableAfterTween disable = popup.AddComponent<UI_DisableAfterTween>();
        disable.m_allTweens.Add(tween);
        disable.m_allGameobjects.Add(popup);
    }

    /// <summary>The top bar's popups replay their tween each time they open; each has its close button.</summary>
    private static void TopBarPopups(UI_TopBar top)
    {
        GameObject error = top.m_popupError ?? (top.m_popupError = Child(top.gameObject, "m_popupError", false));
        // The error popup grows from scale zero in 0.3 seconds. The talking popup turns to -180
        // degrees on z each second, looping. The login popup slides down from 1000 units above.
        TweenScale pop = StillTween<TweenScale>(error, 0.3f);
        pop.from = Vector3.zero;
        error.AddComponent<UITweenScReset>().TweenSc = pop;
        GameObject talking = top.m_popupTalking ?? (top.m_popupTalking = Child(top.gameObject, "m_popupTalking", false));
        TweenRotation spin = StillTween<TweenRotation>(talking, 1f);
        spin.to = new Vector3(0f, 0f, -180f);
        spin.style = UITweener.Style.Loop;
        talking.AddComponent<UITweenRotReset>().TweenRot = spin;
        GameObject login = top.m_popupLogin ?? (top.m_popupLogin = Child(top.gameObject, "m_popupLogin", false));
        login.AddComponent<UITweenPosReset>().TweenPos = SlideTween(login, new Vector3(0f, 1000f, 0f), Vector3.zero, 0.3f);
        CloseButton(error, top, "BtnClicked_CloseError");
        CloseButton(login, top, "BtnClicked_LoginClose");
        // These five popups are always made new, as inactive children with only a close button.
        CloseButton(top.m_popupJoeyUnlocked = Child(top.gameObject, "m_popupJoeyUnlocked", false), top, "BtnClicked_JoeyUnlocked_Closed");
        CloseButton(top.m_popupJoeyTransferred = Child(top.gameObject, "m_popupJoeyTransferred", false), top, "BtnClicked_JoeyTransfered_Closed");
        CloseButton(top.m_popupJoeyTransferredAccount = Child(top.gameObject, "m_popupJoeyTransferredAccount", false), top, "BtnClicked_JoeyTransfered_Closed");
        CloseButton(top.m_popupJoeyRequirement = Child(top.gameObject, "m_popupJoeyRequirement", false), top, "");
        CloseButton(top.m_popupGemsTransfer = Child(top.gameObject, "m_popupGemsTransfer", false), top, "");
    }

    /// <summary>The run's magnet and shield icons give a little jolt when touched.</summary>
    private static void EquippedIcons(UI_TopBar top)
    {
        // Existing icons are kept; otherwise each is an inactive label. The jolt is a 0.25-second
        // drop from 20 units up.
        GameObject magnet = top.m_equippedMagnet ?? (top.m_equippedMagnet = TextLabel(top.gameObject, "EquippedMagnet", "magnet", false).gameObject);
        GameObject shield = top.m_equippedShield ?? (top.m_equippedShield = TextLabel(top.gameObject, "EquippedShield", "shield", false).gameObject);
        foreach (GameObject icon in new[] { magnet, shield })
            icon.AddComponent<UIEquipped_Hit_Pat>().m_tween = SlideTween(icon, new Vector3(0f, 20f, 0f), Vector3.zero, 0.25f);
    }

    private static void ToastPanel(UI_Toast toast)
    {
        // The hidden panel slides from y 600 to y 400 over 1.5 seconds. The slide reports to the
        // toast object, where UI_Toast is, and not to the panel.
        GameObject panel = Child(toast.gameObject, "ToastPanel", false);
        toast.m_tween = SlideTween(panel, new Vector3(0f, 600f, 0f), new Vector3(0f, 400f, 0f), 1.5f);
        toast.m_tween.eventReceiver = toast.gameObject;
        toast.m_spriteL = Add<UISprite>(panel, "ToastIconL");
        toast.m_spriteR = Add<UISprite>(panel, "ToastIconR");
        toast.m_locKey = TextLabel(panel, "ToastText", "", true).gameObject.AddComponent<UILocalize>();
        TweenAlpha fade = StillTween<TweenAlpha>(panel, 0.5f);
        fade.from = 0f;
        panel.AddComponent<UITweenAReset>().TweenA = fade;
    }

    /// <summary>The main grid's tiles fly in; the rankings tab slides its panel in; a debug panel; the
    /// photo's camera icon slides in with a hint that fades.</summary>
    private static UI_Btn_Rankings_Pat MenuButtons(UI_Menu menu)
    {
        // The grid animation uses a 0.1-second delay and a 0.3-second duration.
        UI_GridAnimate tiles = menu.m_selectionMain.AddComponent<UI_GridAnimate>();
        tiles.delay = 0.1f;
        tiles.duration = 0.3f;

        // UIDebug_pat on the x label gets the button group, itself and a 0.3-second rotation that
        // reports back to the x label.
        GameObject debug = Child(menu.m_root, "Debug");
        GameObject buttons = Child(debug, "DebugButtons");
        GameObject close = TextLabel(debug, "DebugClose", "x", true).gameObject;
        UIDebug_pat fold = close.AddComponent<UIDebug_pat>();
        fold.m_buttonsObject = buttons;
        fold.m_closeButton = close;
        fold.m_rotTween = StillTween<TweenRotation>(buttons, 0.3f);
        fold.m_rotTween.eventReceiver = close;
        TextLabel(buttons, "DebugFPS", "fps", true).gameObject.AddComponent<UI_Debug_FPS_Btn>().m_fps = TextLabel(buttons, "FPS", "60 fps", false).gameObject;

        // This depends on the UI_Button_Eye that Menu built and hid. Its hint has a zero-length
        // fade that reports to the camera icon.
        GameObject camera = menu.m_eyeball.GetComponent<UI_Button_Eye>().m_cameraIcon;
        UIScreenShot_Pat overlay = camera.AddComponent<UIScreenShot_Pat>();
        overlay.m_screenshotGO = TextLabel(camera, "ScreenshotHint", "tap the camera", true).gameObject;
        overlay.m_tweenAlpha = StillTween<TweenAlpha>(overlay.m_screenshotGO, 0f);
        overlay.m_tweenAlpha.eventReceiver = camera;
        overlay.m_duration = 1f;
        // The true argument includes inactive tabs. First finds the Leaderboards tab that Menu
        // made, and throws if it is missing.
        GameObject rankings = menu.m_selectionMain.GetComponentsInChildren<UI_ShopCategory>(true)
            .First(tab => tab.m_category == DataHolder_Shop.EShopCategory.LEADERBOARDS).gameObject;
        rankings.AddComponent<UIButtonMessage>().functionName = "BtnClicked_Category";
        return rankings.AddComponent<UI_Btn_Rankings_Pat>();
    }

    /// <summary>The rankings panel (the results root in the leaderboard category) and its menu button.</summary>
    private static void RankingsPanel(UI_Results results, UI_Btn_Rankings_Pat open)
    {
        // BuildRun already set ResultsRoot. The zero-to-zero slide moves nothing over its half
        // second. The rankings tab, the menu button and UI_Results_Pat all share it, and the tab
        // also shares the menu button's UIButtonMessage.
        GameObject root = results.m_root ?? (results.m_root = Child(results.gameObject, "Root", false));
        TweenPosition background = SlideTween(root, Vector3.zero, Vector3.zero, 0.5f);
        background.eventReceiver = results.gameObject;
        GameObject menuButton = MessageButton(root, "ButtonMenu", "menu", results.gameObject, "BtnClicked_Menu");
        UI_Btn_Menu_pat toMenu = menuButton.AddComponent<UI_Btn_Menu_pat>();
        toMenu.m_tweenBG = background;
        toMenu.m_pScript = menuButton.GetComponent<UIButtonMessage>();
        open.m_tweenBG = background;
        open.m_pScript = toMenu.m_pScript;
        UI_Results_Pat place = root.AddComponent<UI_Results_Pat>();
        place.m_mainTween = background;
        place.m_buttonMenu = menuButton;
        root.AddComponent<UI_Rankings_HideOtherUI>();
    }

    // ----- Widgets ----------------------------------------------------------------------------------

    private static UILabel TextLabel(GameObject parent, string name, string text, bool active)
    {
        UILabel label = Child(parent, name, active).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    /// <summary>A label that, touched, sends that method to the target.</summary>
    private static GameObject MessageButton(GameObject parent, string name, string text, GameObject target, string method)
    {
        GameObject go = TextLabel(parent, name, text, true).gameObject;
        UIButtonMessage message = go.AddComponent<UIButtonMessage>();
        message.target = target;
        message.functionName = method;
        return go;
    }

    /// <summary>A tween left still until the code plays it; when done it sends the message to its own object.</summary>
    private static T StillTween<T>(GameObject go, float duration, string callWhenFinished = "") where T : UITweener
    {
        // The tween starts disabled, so it waits to be played. Several callers later move its
        // receiver elsewhere.
        T tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.eventReceiver = go;
        tween.callWhenFinished = callWhenFinished;
        tween.enabled = false;
        return tween;
    }

    private static TweenPosition SlideTween(GameObject go, Vector3 from, Vector3 to, float duration)
    {
        // From (0,-1000,0) to zero, for example, brings a panel up into place.
        TweenPosition tween = StillTween<TweenPosition>(go, duration);
        tween.from = from;
        tween.to = to;
        return tween;
    }
}
