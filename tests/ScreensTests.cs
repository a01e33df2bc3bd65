/*
 * Drives the game through its host by pressing named buttons, running text commands such as drag,
 * pause and resume, and stepping frames, then checks the screens, audio categories and game state
 * that result. The helpers share the routes into a run and into the book, and a test that stops
 * and starts the host on the same data folder does so to prove a setting or flag was kept. Most
 * tests end by checking that no error was logged.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Options, tutorial, toasts, the education book, the small widgets and the app pause.</summary>
public class ScreensTests : GameTest
{
    private static StatManager.ELocalStateManager State { get { return Core.StatManager.LocalStateManager; } }

    /// <summary>
    /// The options panel hangs off the top bar, and its component is looked up again on each
    /// access.
    /// </summary>
    private static UI_Options Options { get { return Objects.TopBar.m_options.GetComponent<UI_Options>(); } }

    /// <summary>
    /// activeInHierarchy is false when the object or any parent is inactive, so a child of a hidden
    /// panel counts as not shown.
    /// </summary>
    private static bool Shown(string name) { return Host.Find(name).activeInHierarchy; }

    /// <summary>From the menu into a run, as Play does once the tutorial has been seen, past the start jump.</summary>
    private static void ToRun()
    {
        // With the tutorial marked as seen, Play starts the run directly instead of opening the
        // tutorial.
        Core.StatManager.SetTutorial(true);
        Host.Press("Menu", "BtnClicked_Play");
        Host.Frames(70);
    }

    /// <summary>From the menu to the book, its cover faded and its intro over.</summary>
    private static void ToEducation()
    {
        ToMenu();
        Host.Press("Menu", "BtnClicked_Education");
        // The book is reached through a Loading scene, so frames step one at a time, up to 300,
        // until the Education scene is loaded; the loop does not fail if it never is.
        for (int i = 0; i < 300 && Application.loadedLevelName != "Education"; i++) Host.Frames(1);
        Host.Frames(120);
    }

    private static float[] AnimationSpeeds()
    {
        // Enumerating an Animation yields its AnimationStates, so this returns the playback speed
        // of every state of every Animation in the scene.
        return Object.FindObjectsOfType(typeof(Animation)).Cast<Animation>()
            .SelectMany(a => a.Cast<AnimationState>()).Select(s => s.speed).ToArray();
    }

    [Fact]
    public void OptionsPauseSetTheVolumesLiveKeepThemAndLeaveARun()
    {
        ToMenu();
        Host.Press("TopBar", "BtnClicked_Options");
        Assert.True(Core.GameManager.GetPaused());
        Assert.True(Shown("LoggedOut"));
        Assert.False(Shown("LoggedIn"));
        Assert.False(Shown("ExitAJJump"));
        Host.Run("drag SliderMusic -150");
        Host.Run("drag SliderSfx -100");
        // The values match a slider starting full and 200 wide: -150 leaves 50/200 = 0.25 for
        // music and -100 leaves 0.5, which the Ambience category takes from the sfx slider.
        Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
        Assert.Equal(0.5f, AudioController.GetCategoryVolume("Ambience"));
        Host.Press("OptionsBack");
        Host.Frames(40);
        Assert.False(Objects.TopBar.m_options.activeSelf);
        Assert.False(Core.GameManager.GetPaused());

        // After the restart the music volume is already applied before any screen is opened, and
        // the sfx slider below reopens at its kept value.
        Host.Stop();
        Host.Start(DataFolder);
        Assert.Equal(0.25f, AudioController.GetCategoryVolume("Music"));
        ToMenu();
        ToRun();
        Host.Press("TopBar", "BtnClicked_Options");
        Assert.Equal(0.5f, Options.m_sliderSfx.sliderValue);
        // ExitAJJump, hidden in the menu's options, is pressed here from inside a run and leads
        // back to the menu.
        Host.Press("ExitAJJump");
        Host.Frames(120);
        Assert.Equal(StatManager.ELocalStateManager.MENU, State);
        Assert.True(Objects.Menu.m_root.activeInHierarchy);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void FirstPlayShowsTheTutorialAndItsCloseStartsTheRun()
    {
        ToMenu();
        // Without the tutorial flag, Play opens the tutorial and the state stays MENU until it is
        // closed.
        Host.Press("Play");
        Host.Frames(30);
        Assert.True(Shown("Tutorial"));
        Assert.Equal(StatManager.ELocalStateManager.MENU, State);
        Host.Press("Tutorial", "NextClick");
        Host.Frames(30);
        // Pages slide 640 units in local x: after Next page 1 sits at -640 and page 2 at the
        // origin.
        Assert.Equal(new Vector3(-640f, 0f, 0f), Host.Find("Page1").transform.localPosition);
        Assert.Equal(Vector3.zero, Host.Find("Page2").transform.localPosition);
        Host.Press("Tutorial", "PrevClick");
        Host.Frames(30);
        Assert.Equal(Vector3.zero, Host.Find("Page1").transform.localPosition);
        Host.Press("TutorialClose");
        Host.Frames(30);
        Assert.False(Shown("Tutorial"));
        Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, State);
        // Closing the tutorial starts the run with one friend marker per local leaderboard entry.
        Assert.Equal(Core.StatManager.LocalLeaderboardPlayers.Count, Object.FindObjectsOfType(typeof(UI_FriendScore)).Length);

        Host.Stop();
        Host.Start(DataFolder);
        ToMenu();
        Host.Press("Play");
        Host.Frames(30);
        // After the restart Play skips the tutorial, so closing it stored the seen flag.
        Assert.False(Shown("Tutorial"));
        Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, State);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void ToastsShowInTurnSlideInAndOutAndUnlocksPlayTheUnlockSound()
    {
        ToMenu();
        // The first toast, added with true, plays Items Unlocked; the second, added without it,
        // later plays Menu Toast when its turn comes.
        Objects.Toast.AddToast(new UI_Toast.Toast { m_locKey = "unlocked", m_spriteL = "icn_unlock" }, true);
        Objects.Toast.AddToast(new UI_Toast.Toast { m_locKey = "successlogin" });
        Host.Frames(1);
        GameObject panel = Host.Find("ToastPanel");
        Assert.True(panel.activeSelf);
        Assert.Equal("unlocked", Host.Find("ToastText").GetComponent<UILabel>().text);
        Assert.True(AudioController.IsPlaying("Items Unlocked"));
        Host.Frames(45);
        // Forty-five frames in, the panel sits strictly between 400 and 600 in local y, so it is
        // mid-slide rather than at either end.
        Assert.InRange(panel.transform.localPosition.y, 401f, 599f);
        Host.Frames(150);
        Assert.Equal("successlogin", Host.Find("ToastText").GetComponent<UILabel>().text);
        Assert.True(AudioController.IsPlaying("Menu Toast"));
        // After about 400 frames both toasts have shown in turn, the queue is empty and the panel
        // is hidden.
        Host.Frames(200);
        Assert.Empty(Objects.Toast.m_toasts);
        Assert.False(panel.activeSelf);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void EducationBookTurnsByButtonAndSwipePlaysTheMovieAndGoesBack()
    {
        ToMenu();
        Host.Press("Menu", "BtnClicked_Education");
        // The press switches to the Loading scene on the same frame, before Education loads.
        Assert.Equal("Loading", Application.loadedLevelName);
        for (int i = 0; i < 300 && Application.loadedLevelName != "Education"; i++) Host.Frames(1);
        UI_Education book = Objects.Education;
        Host.Frames(40);
        Assert.True(book.m_book.animation.IsPlaying("Intro"));
        Assert.Equal("Page1", book.m_page1_mat.mainTexture.name);
        Assert.Equal("Page2", book.m_page2_mat.mainTexture.name);
        Host.Frames(80);
        Assert.True(Shown("ArrowNext"));
        // The movie button is hidden on the first spread and appears after one turn.
        Assert.False(Shown("MovieButton"));
        Host.Press("ArrowNext");
        Assert.True(book.m_book.animation.IsPlaying("TurnPage"));
        Host.Frames(40);
        Assert.True(Shown("MovieButton"));
        // A positive drag turns back to the first spread, hiding the movie button, and -300 turns
        // forward to it again.
        Host.Run("drag Book 300");
        Host.Frames(30);
        Assert.False(Shown("MovieButton"));
        Host.Run("drag Book -300");
        Host.Frames(40);
        Host.Press("MovieButton");
        // Handheld.LastMovie records the file the button asked to play.
        Assert.Equal("Education.mp4", Handheld.LastMovie);
        Host.Press("BookBack");
        Host.Frames(120);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void SmallWidgetsRunOnTheirScreens()
    {
        ToMenu();
        Host.Press("TopBar", "BtnClicked_Options");
        Host.Frames(10);
        // A nonzero gear angle after ten frames shows the options gear is turning.
        Assert.NotEqual(0f, Host.Find("m_gear_T_LG").transform.eulerAngles.z);
        // With the music volume at its starting value, the slider fill is scaled to 200 in x.
        Assert.Equal(200f, Options.m_sliderMusic.GetComponent<UI_SliderFill_Pat>().m_fill.transform.localScale.x);
        Host.Press("OptionsBack");
        Assert.True(AudioController.IsPlaying("Menu Back"));
        Host.Frames(40);
        // FPS shows the frame counter, and DebugClose hides the row of debug buttons.
        Host.Press("DebugFPS");
        Assert.True(Shown("FPS"));
        Host.Press("DebugClose");
        Host.Frames(2);
        Assert.False(Shown("DebugButtons"));
        Host.Press("Leaderboards");
        Host.Frames(40);
        Assert.True(Objects.Results.m_root.activeInHierarchy);
        Host.Press("ButtonMenu");
        Host.Frames(40);
        Assert.False(Objects.Results.m_root.activeInHierarchy);
        Assert.True(Shown("Play"));
        Host.Press("Eye");
        // After 70 frames the camera view is up and its screenshot hint has already gone.
        Host.Frames(70);
        Assert.True(Shown("Camera") && !Shown("ScreenshotHint"));
        Host.Press("Close");
        Host.Press("TopBar", "BtnClicked_TransferGems");
        Host.Frames(20);
        // Twenty frames after Transfer gems, the error popup is at full scale.
        Assert.Equal(Vector3.one, Objects.TopBar.m_popupError.transform.localScale);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void AppResumeInARunCountsDownUnlessOptionsOrLoginAreOpen()
    {
        ToMenu();
        ToRun();
        Host.Run("pause");
        Assert.True(Core.GameManager.GetPaused());
        // NotEmpty keeps the All checks from passing on an empty array; paused, every animation
        // state has speed 0.
        Assert.NotEmpty(AnimationSpeeds());
        Assert.All(AnimationSpeeds(), speed => Assert.Equal(0f, speed));
        Host.Run("resume");
        UILabel count = Objects.HUD.m_labelResumeTime;
        // Resume counts down 3, 2, 1, about 60 frames a step with the Count Down sound, and
        // unpauses only after the last, restoring every speed to 1.
        Assert.Equal("3", count.text);
        Assert.True(AudioController.IsPlaying("Count Down"));
        Host.Frames(60);
        Assert.Equal("2", count.text);
        Host.Frames(60);
        Assert.Equal("1", count.text);
        Host.Frames(50);
        Assert.False(Core.GameManager.GetPaused());
        Assert.False(count.gameObject.activeSelf);
        Assert.All(AnimationSpeeds(), speed => Assert.Equal(1f, speed));

        // With options open, an app resume starts no countdown and the game is still paused 240
        // frames later; the login panel below behaves the same.
        Host.Press("TopBar", "BtnClicked_Options");
        Host.Run("pause");
        Host.Run("resume");
        Host.Frames(240);
        Assert.True(Core.GameManager.GetPaused());
        Host.Press("OptionsBack");
        Host.Frames(240);
        Host.Press("TopBar", "BtnClicked_AJLogin");
        Host.Run("pause");
        Host.Run("resume");
        Host.Frames(240);
        Assert.True(Core.GameManager.GetPaused());
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void AToastWhoseKeyIsAlreadyQueuedIsDropped()
    {
        ToMenu();
        Objects.Toast.AddToast(new UI_Toast.Toast { m_locKey = "connectionlost" });
        Host.Frames(1);
        // After one frame the first toast is on screen yet still in m_toasts, so the repeat of its
        // key is dropped while a new key is queued.
        Objects.Toast.AddToast(new UI_Toast.Toast { m_locKey = "connectionlost" });
        Objects.Toast.AddToast(new UI_Toast.Toast { m_locKey = "successlogin" });
        Assert.Equal(new[] { "connectionlost", "successlogin" }, Objects.Toast.m_toasts.Select(t => t.m_locKey));
    }

    [Fact]
    public void ASwipeTurnsOnlyPastFifteenPercentOfTheWidthAndNotPastTheFirstPage()
    {
        ToEducation();
        // On the first spread a drag of 400 has nothing to turn back to; -80 leaves the book there
        // and -110 turns forward, so fifteen percent of the width lies between 80 and 110.
        Host.Run("drag Book 400");
        Host.Frames(30);
        Host.Run("drag Book -80");
        Host.Frames(30);
        Assert.False(Shown("ArrowPrior"));
        Host.Run("drag Book -110");
        Host.Frames(30);
        Assert.True(Shown("ArrowPrior"));
    }

    [Fact]
    public void TutorialPagesStopAtTheFirstAndTheThird()
    {
        ToMenu();
        Host.Press("Play");
        Host.Frames(30);
        UI_Tutorial tutorial = Objects.TopBar.m_tutorial.GetComponent<UI_Tutorial>();
        // Four Next presses stop at page 3 and four Prev presses stop at page 1, since pages are
        // counted from 1.
        for (int i = 0; i < 4; i++) Host.Press("Tutorial", "NextClick");
        Assert.Equal(3, tutorial.m_currentPage);
        for (int i = 0; i < 4; i++) Host.Press("Tutorial", "PrevClick");
        Assert.Equal(1, tutorial.m_currentPage);
    }
}
