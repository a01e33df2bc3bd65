/*
 * Drives the top bar and its popups every frame. Heartbeat reads the gem count, climb height,
 * power-up lifetimes and the busy flags of FensaRioManager. It refreshes the labels and shows or
 * hides the HUD pieces and the working popup. It also reacts to the player's ScreenProgress: it
 * opens the Joey unlocked popup, starts a Joey status check or prompts login once. The button
 * handlers below then move ScreenProgress on to the login, Joey transfer, leaderboard or summary
 * step. Error and TimedOut share one error popup, and both reset FensaRioManager. The busy timer
 * in Heartbeat calls TimedOut when a request outlasts FensaRioManager.TimeOut.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class UI_TopBar : UI
{
    public UILabel m_labelGems;
    public UILabel m_labelHeight;
    public UILabel m_labelGems2;
    public UILabel m_magnetTimer;
    public UILabel m_shieldTimer;
    public UILabel m_gemTransferAmount;
    public UILabel m_gemTransferingAmount;

    public GameObject m_tutorial;
    public GameObject m_equippedMagnet;
    public GameObject m_equippedShield;
    public GameObject m_options;
    public GameObject m_popupLogin;
    public GameObject m_popupError;
    public GameObject m_popupTalking;
    public GameObject m_popupGemsNotEnough;
    public GameObject m_popupGemsTransfer;
    public GameObject m_popupGemsTranfering;
    public GameObject m_popupJoeyUnlocked;
    public GameObject m_popupJoeyTransferred;
    public GameObject m_popupJoeyTransferredAccount;
    public GameObject m_popupJoeyTransferredDevice;
    public GameObject m_popupJoeyRequirement;
    public GameObject m_popupNewsletter;

    public GameObject m_inGameHUD_TL;
    public GameObject m_inGameHUD_TR;
    public GameObject m_magFX;
    public GameObject m_shieldFX;

    public UILocalize m_locError;
    public UILocalize m_locErrorTitle;
    public UILocalize m_locTalking;

    public UIInput m_fensaRioName;
    public UIInput m_fensaRioPassword;
    public UILabel m_loggedInName;

    public TweenPosition m_menuBar;
    public TweenPosition m_optionsBtn;

    /// <summary>
    /// True while a timeout countdown is armed for the current busy stretch. It is cleared once
    /// nothing is busy, or by TimedOut.
    /// </summary>
    private bool m_timeOutSet = false;
    /// <summary>
    /// Makes the bar tweens play only on the first gameplay tick. This class never sets it back to
    /// false.
    /// </summary>
    private bool m_playedBars = false;

    /// <summary>
    /// Counts as a busy flag in Heartbeat, so loading a video shows the working popup and is
    /// covered by the timeout.
    /// </summary>
    private bool m_loadingVideo = false;

    /// <summary>
    /// Seconds left before TimedOut fires. It only counts down while above 0 and while m_timeOutSet
    /// is true.
    /// </summary>
    private float m_timeOutTimer = 0f;

    public bool LoadingVideo
    {
        get { return m_loadingVideo; }
        set { m_loadingVideo = value; }
    }

    /// <summary>
    /// Picks the text of the working popup. Outside code sets m_talkingState, and Heartbeat applies
    /// it once and then puts it back to NONE.
    /// </summary>
    public enum ETalking
    {
        NONE,
        LOGGINGIN,
        BUDDIES,
        LEADERBOARD,
        SCORE,
        GEMS,
        PHOTO,
        CHECKINGJOEY,
        LOADINGVIDEO,
        GRANTINGJOEY
    }

    public override void Initialize()
    {
        base.Initialize();

        // Both HUD corners start hidden. Heartbeat switches them on once the local state is
        // GAMEPLAY.
        SharedData.SetActiveUI(m_inGameHUD_TL, false);
        SharedData.SetActiveUI(m_inGameHUD_TR, false);
    }

    public TweenPosition m_TR_Menu;
    public TweenPosition m_TL_Menu;
    public TweenPosition m_TR_InGame;
    public TweenPosition m_TL_InGame;

    /// <summary>
    /// A one-shot request. Heartbeat reads it on its next tick and clears it, whatever its value
    /// was.
    /// </summary>
    public ETalking m_talkingState = ETalking.NONE;

    private int m_gems = 0;
    private string m_sGems;
    private bool m_loading;

    public override void Heartbeat()
    {
        base.Heartbeat();

        // The cast turns the ObscuredInt gem value into a plain int each tick, so both gem labels
        // can share one formatted string.
        m_gems = (int) Core.StatManager.GetGems();
        m_sGems = SharedData.FormatNumber(m_gems);

        StatManager.ELocalStateManager state = Core.StatManager.LocalStateManager;

        // Stays UNASSIGNED when there is no ObjectManager or no player yet, so none of the three
        // screen-progress branches run.
        Actor_Player.EScreenProgress progress = Actor_Player.EScreenProgress.UNASSIGNED;
        if (Core.GameManager.ObjectManager != null)
        {
            if (Core.GameManager.ObjectManager.Player != null)
            {
                progress = Core.GameManager.ObjectManager.Player.ScreenProgress;
            }
        }

        // SetJoeyUnlocked makes this branch run only once: later ticks still see JOEY_UNLOCKED but
        // fail the GetJoeyUnlocked test.
        if (progress == Actor_Player.EScreenProgress.JOEY_UNLOCKED && !Core.StatManager.GetJoeyUnlocked())
        {
            UnlockJoey();
            Core.StatManager.SetJoeyUnlocked();
            Debug.Log("Heartbeat: JOEY_UNLOCKED");
        }
        else if (progress == Actor_Player.EScreenProgress.JOEY_TRANSFERED)
        {
            // Starts a status check only when online, logged in, unlocked and not yet transferred.
            // No check or grant may already be running, and neither "already transferred" popup
            // may be open. Without these tests a new check would start on every tick.
            if (Core.FensaRioManager.InternetConnected && Core.FensaRioManager.IsLoggedIn && Core.StatManager.GetJoeyUnlocked() && 
                !Core.StatManager.GetJoeyTransfered() && !Core.FensaRioManager.CheckingJoeyStatus && !Core.FensaRioManager.GrantingJoey &&
                !Core.GameManager.ObjectManager.TopBar.m_popupJoeyTransferredAccount.activeInHierarchy && !Core.GameManager.ObjectManager.TopBar.m_popupJoeyTransferredDevice.activeInHierarchy)
            {
                Debug.Log("Heartbeat: JOEY_TRANSFERED");
                Core.FensaRioManager.CheckJoeyStatus();
            }
        }
        else if (progress == Actor_Player.EScreenProgress.LOGIN)
        {
            // The LoginPrompted flag limits this automatic prompt to one. When offline nothing
            // happens here, because the call is only made while connected.
            if (Core.FensaRioManager.InternetConnected && !Core.FensaRioManager.IsLoggedIn && !Core.StatManager.GetLoginPrompted())
            {
                Core.GameManager.ObjectManager.TopBar.BtnClicked_AJLogin();
                Core.StatManager.SetLoginPrompted();
                Debug.Log("Heartbeat: LOGIN");
            }
        }

        bool isGameplay = state == StatManager.ELocalStateManager.GAMEPLAY;
        if (isGameplay)
        {
            // The label is written only when the formatted text differs, which avoids rewriting it
            // every frame.
            int height =(int) Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
            string sHeight = SharedData.FormatNumber(height);
            if (m_labelHeight.text != sHeight)
            {
                m_labelHeight.text = sHeight;
            }

            SharedData.SetActiveUI(m_inGameHUD_TL, true);
            SharedData.SetActiveUI(m_inGameHUD_TR, true);

            // Slides in the menu bar and options button the first time gameplay is seen.
            if (!m_playedBars)
            {
                m_menuBar.Play(true);
                m_optionsBtn.Play(true);
                m_playedBars = true;
            }
        }

        // The height label is visible only during gameplay and hidden in every other state.
        SharedData.SetActiveUI(m_labelHeight.gameObject, isGameplay);

        // Each indicator needs the GAMEPLAY state, an equipped item and a living player. While it
        // shows, its timer label shows that item's Lifetime through FormatTime.
        bool hasMagnet = state == StatManager.ELocalStateManager.GAMEPLAY && Core.GameManager.ObjectManager.Player.Magnet != null && Core.GameManager.ObjectManager.Player.Alive;
        bool hasShield = state == StatManager.ELocalStateManager.GAMEPLAY && Core.GameManager.ObjectManager.Player.Shield != null && Core.GameManager.ObjectManager.Player.Alive;

        SharedData.SetActiveUI(m_equippedMagnet, hasMagnet);
        SharedData.SetActiveUI(m_equippedShield, hasShield);

        if (hasMagnet)
        {
            string sMag = SharedData.FormatTime(Core.GameManager.ObjectManager.Player.Magnet.Lifetime);
            m_magnetTimer.text = sMag;

            m_magFX.SetActive(false);
        }

        if (hasShield)
        {
            string sShield = SharedData.FormatTime(Core.GameManager.ObjectManager.Player.Shield.Lifetime);
            m_shieldTimer.text = sShield;

            m_shieldFX.SetActive(false);
        }

        if (Core.FensaRioManager.IsLoggedIn)
        {
            string loggedInName = Core.StatManager.GetFensaRioLoginName();
            if (m_loggedInName.text != loggedInName)
            {
                m_loggedInName.text = loggedInName;
            }
        }

        // Talking also turns the popup on, but the SetActiveUI call further down sets it to
        // bTalking in the same tick. So the text only stays visible while a request flag is up.
        // GEMS changes no text, so the popup keeps its last key.
        if (m_talkingState != ETalking.NONE)
        {
            switch (m_talkingState)
            {
                case ETalking.BUDDIES:
                Talking("talkingbuddies");
                break;

                case ETalking.GEMS:
                break;

                case ETalking.LEADERBOARD:
                Talking("talkingleaderboards");
                break;

                case ETalking.LOGGINGIN:
                Talking("talkinglogin");
                break;

                case ETalking.SCORE:
                Talking("talkingscores");
                break;

                case ETalking.PHOTO:
                Talking("savingphoto");
                break;

                case ETalking.CHECKINGJOEY:
                Talking("Checking Joey");
                break;

                case ETalking.LOADINGVIDEO:
                Talking("Loading Video...");
                break;

                case ETalking.GRANTINGJOEY:
                Talking("Giving Joey");
                break;
            }

            m_talkingState = ETalking.NONE;
        }

        // Any one of these flags counts as a request in progress. It shows the working popup and
        // drives the timeout.
        bool bTalking = Core.FensaRioManager.GettingBuddies || Core.FensaRioManager.GettingLeaderboards || Core.FensaRioManager.LoggingIn || 
                        Core.FensaRioManager.SettingScores || Core.FensaRioManager.CheckingJoeyStatus || m_loadingVideo || Core.FensaRioManager.GrantingJoey;

        // For example, with TimeOut 10 and frames of about 0.016 s, TimedOut fires after roughly
        // 625 busy ticks.
        if((m_timeOutTimer > 0f) && m_timeOutSet)
        {
            m_timeOutTimer -= Time.deltaTime;
            if(m_timeOutTimer <= 0f)
            {
                TimedOut();
            }
        }

        // Disarms the countdown once idle, so the next request starts again from the full TimeOut.
        if (!bTalking && m_timeOutSet)
        {
            m_timeOutSet = false;
        }

        // Arms the countdown from FensaRioManager.TimeOut on the first busy tick. Later busy ticks
        // leave the remainder alone. A TimeOut of 0 or less never counts down, since the timer
        // check needs a value above 0.
        if (bTalking && !m_timeOutSet)
        {
            m_timeOutTimer = Core.FensaRioManager.TimeOut;
            m_timeOutSet = true;
        }

        SharedData.SetActiveUI(m_popupTalking, bTalking);

        // Both gem labels get the same string and are written only when it changes.
        if (m_labelGems.text != m_sGems)
        {
            m_labelGems.text = m_sGems;
        }

        if (m_labelGems2.text != m_sGems)
        {
            m_labelGems2.text = m_sGems;
        }

        bool isLoggedIn = Core.FensaRioManager.IsLoggedIn;
        // The login popup closes itself once the login succeeds. If login was reached through the
        // automatic LOGIN step, the next step is the Joey transfer when Joey is unlocked but not
        // yet sent. Otherwise it is the leaderboard, if the player died in gameplay with a height
        // above 0.
        if (isLoggedIn && m_popupLogin.activeInHierarchy)
        {
            SharedData.SetActiveUI(m_popupLogin, false);

            if (progress == Actor_Player.EScreenProgress.LOGIN)
            {
                if(Core.FensaRioManager.InternetConnected && Core.FensaRioManager.IsLoggedIn && Core.StatManager.GetJoeyUnlocked() && 
                   !Core.StatManager.GetJoeyTransfered() && !Core.StatManager.GetJoeyTransferedUser())
                {
                    Debug.Log("Close Logic: Set JOEY_TRANSFERED");
                    Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
                }
                else if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY && !Core.GameManager.ObjectManager.Player.Alive 
                    && (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt > 0)
                {
                    Debug.Log("Close Logic: Set LEADERBOARD");
                    Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
                }
            }

            Debug.Log("Close Login");
        }
        
        // The rest only matters while the options panel is open: the gem-granting popup and caret
        // blinking for the login fields.
        if (!m_options.activeInHierarchy)
        {
            return;
        }

        SharedData.SetActiveUI(m_popupGemsTranfering, Core.FensaRioManager.GrantingGems);

        if (m_fensaRioName.selected)
        {
            SharedData.BlinkCarat(m_fensaRioName);
        }

        if (m_fensaRioPassword.selected)
        {
            SharedData.BlinkCarat(m_fensaRioPassword);
        }
    }

    /// <summary>
    /// Shows the timeout error, then clears the countdown. Resetting FensaRioManager drops the busy
    /// flags, so Heartbeat does not re-arm the countdown on the next tick.
    /// </summary>
    public void TimedOut()
    {
        Error("errortimeout", "timedout");
        m_timeOutTimer = 0f;
        m_timeOutSet = false;
        Core.FensaRioManager.Reset();
    }

    /// <summary>
    /// The options panel stays shut while the player is dead during gameplay or its transition. It
    /// opens in every other case, and the opening is logged to analytics.
    /// </summary>
    public void BtnClicked_Options()
    {
        bool canOpen = true;

        StatManager.ELocalStateManager state = Core.StatManager.LocalStateManager;
        if (state == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY || state == StatManager.ELocalStateManager.GAMEPLAY)
        {
            if (!Core.GameManager.ObjectManager.Player.Alive)
            {
                canOpen = false;
            }
        }

        if (canOpen)
        {
            Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "open");
            SharedData.SetActiveUI(m_options, true);
        }
    }

    public void PopupGemsNotEnough(bool InShowPopup)
    {
        SharedData.SetActiveUI(m_popupGemsNotEnough, InShowPopup);
    }

    /****** Gem Transfer *****/
    public void BtnClicked_TransferGems()
    {
        // The amount label is filled in before the check. With 0 gems, or fewer, an error is shown
        // instead of the confirm popup.
        ObscuredInt gems = Core.StatManager.GetGems();

        string sGems = SharedData.FormatNumber((int)gems);
        m_gemTransferAmount.text = sGems;

        if ((int) gems > 0)
        {
            SharedData.SetActiveUI(m_popupGemsTransfer, true);
        }
        else
        {
            Error("errornogems", "error");
        }
        
    }

    /// <summary>
    /// Copies the current total into the in-progress label, closes the confirm popup and starts the
    /// grant. While GrantingGems is true and options are open, Heartbeat shows the transferring
    /// popup.
    /// </summary>
    public void BtnClicked_TransferGemsYes()
    {
        int gems = (int)Core.StatManager.GetGems();

        string sGems = SharedData.FormatNumber(gems);
        m_gemTransferingAmount.text = sGems;

        SharedData.SetActiveUI(m_popupGemsTransfer, false);

        Core.FensaRioManager.GiveGems();
    }

    /// <summary>
    /// Without an unlocked Joey only the requirement popup appears. Otherwise a status check
    /// starts, and the working popup covers it through CheckingJoeyStatus.
    /// </summary>
    public void BtnClicked_TransferJoey()
    {
        bool joeyUnlocked = Core.StatManager.GetJoeyUnlocked();

        if (!joeyUnlocked)
        {
            SharedData.SetActiveUI(m_popupJoeyRequirement, true);
        }
        else
        {
            Core.FensaRioManager.CheckJoeyStatus();
            Debug.Log("BtnClicked_TransferJoey");
        }
    }

    public void ShowJoeyTransferred()
    {
        SharedData.SetActiveUI(m_popupJoeyTransferred, true);
    }

    public void ShowJoeyTransferredAlreadyAccount()
    {
        SharedData.SetActiveUI(m_popupJoeyTransferredAccount, true);
    }

    public void ShowJoeyTransferredAlreadyDevice()
    {
        SharedData.SetActiveUI(m_popupJoeyTransferredDevice, true);
    }

    /****** AJ Login *******/

    public void BtnClicked_AJLogin()
    {
        // The analytics event is logged even when offline. Offline, an error replaces the login
        // popup.
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "login");

        if (Core.FensaRioManager.InternetConnected)
        {
            SharedData.SetActiveUI(m_popupLogin, true);
        }
        else
        {
            Error("errorinternet", "error");
        }
    }

    public void BtnClicked_AJLoginServer()
    {
        // Sends the name and password exactly as typed in the two input fields.
        Core.FensaRioManager.Login(m_fensaRioName.text, m_fensaRioPassword.text);
    }

    public void BtnClicked_AJLogout()
    {
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "logout");

        Core.FensaRioManager.Logout();
    }

    /// <summary>
    /// Plays all four tweens in reverse, while HideTopBar plays them forward. So the forward motion
    /// of each tween is the one that takes its bar away.
    /// </summary>
    public void ShowTopBar()
    {
        ResetAndPlay(m_TR_Menu, false);
        ResetAndPlay(m_TL_Menu, false);
        ResetAndPlay(m_TL_InGame, false);
        ResetAndPlay(m_TR_InGame, false);

        SharedData.PlayAudio("menuBannerIn");
    }

    public void HideTopBar()
    {
        ResetAndPlay(m_TR_Menu, true);
        ResetAndPlay(m_TL_Menu, true);
        ResetAndPlay(m_TL_InGame, true);
        ResetAndPlay(m_TR_InGame, true);

        SharedData.PlayAudio("menuBannerOut");
    }

    /// <summary>
    /// Reset before Play restarts the tween from its beginning instead of its current point. Null
    /// tweens are skipped.
    /// </summary>
    private void ResetAndPlay(UITweener InTweener, bool InForward)
    {
        if (InTweener != null)
        {
            InTweener.Reset();
            InTweener.Play(InForward);
        }
    }

    /// <summary>
    /// Opens the tutorial and records through SetTutorial that it has been shown.
    /// </summary>
    public void ShowTutorial()
    {
        SharedData.SetActiveUI(m_tutorial, true);
        Core.StatManager.SetTutorial(true);
    }

    public void BtnClicked_TutorialClose()
    {
        // Closing the tutorial starts a run only when the options panel is not active.
        if (!m_options.activeSelf)
        {
            Core.GameManager.ObjectManager.Menu.BtnClicked_Play();
        }
    }

    /// <summary>
    /// Shows a toast with the given key and fixed icons. In gameplay it also pauses the game.
    /// </summary>
    public void Success(string InLocKey)
    {
        UI_Toast.Toast toast = new UI_Toast.Toast();
        toast.m_locKey = InLocKey;
        toast.m_spriteL = "icn_notify";
        toast.m_spriteR = "icn_AJ_emblem";

        Core.GameManager.ObjectManager.Toast.AddToast(toast, false);

        if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
        {
            Core.GameManager.SetPaused(true);
        }
    }

    public void Talking(string InLocKey)
    {
        // The key is set before Localize so the label shows the new text at once.
        m_locTalking.key = InLocKey;
        m_locTalking.Localize();
        SharedData.SetActiveUI(m_popupTalking, true);
    }

    /// <summary>
    /// Every error also resets FensaRioManager, which clears the busy flags and so hides the
    /// working popup on the next tick.
    /// </summary>
    public void Error(string InLocKey = "error", string InLocTitleKey = "error")
    {
        m_locError.key = InLocKey;
        m_locError.Localize();
        m_locErrorTitle.key = InLocTitleKey;
        m_locErrorTitle.Localize();
        
        SharedData.SetActiveUI(m_popupError, true);

        // Pauses gameplay behind the error. BtnClicked_CloseError resumes it through the HUD.
        if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
        {
            Core.GameManager.SetPaused(true);
        }

        Core.FensaRioManager.Reset();
    }

    public void UnlockJoey()
    {
        SharedData.SetActiveUI(m_popupJoeyUnlocked, true);
        SharedData.PlayAudio("Items Unlocked");
    }

    /// <summary>
    /// Resumes play or unpauses, then decides the next step from the ScreenProgress at the time the
    /// error showed. From JOEY_TRANSFERED it goes to summary if the player died in gameplay,
    /// otherwise to UNASSIGNED. From CREDENTIALS in the menu, login is offered again. Elsewhere the
    /// step follows which popup is visible, and then the summary is finished.
    /// </summary>
    public void BtnClicked_CloseError()
    {
        Actor_Player.EScreenProgress progress = Core.GameManager.ObjectManager.Player.ScreenProgress;
        StatManager.ELocalStateManager state = Core.StatManager.LocalStateManager;

        if (state == StatManager.ELocalStateManager.GAMEPLAY)
        {
            Core.GameManager.ObjectManager.HUD.ResumeGameplay();
        }
        else
        {
            Core.GameManager.SetPaused(false);
        }

        if (progress == Actor_Player.EScreenProgress.JOEY_TRANSFERED)
        {
            if (state == StatManager.ELocalStateManager.GAMEPLAY && !Core.GameManager.ObjectManager.Player.Alive)
            {
                Debug.Log("BtnClicked_ClosePopup: TO SUMMARY");
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
            }
            else
            {
                Debug.Log("BtnClicked_ClosePopup: TO UNASSIGNED");
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
            }
        }

        if (progress == Actor_Player.EScreenProgress.CREDENTIALS)
        {
            if (state == StatManager.ELocalStateManager.MENU)
            {
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
                BtnClicked_AJLogin();
                Debug.Log("BtnClicked_CloseError: BtnClicked_AJLogin -> BtnClicked_AJLogin");
            }
            else
            {
                if (Core.GameManager.ObjectManager.TopBar.m_popupJoeyUnlocked.activeInHierarchy)
                {
                    Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_UNLOCKED;
                }
                else if (Core.GameManager.ObjectManager.Results.m_summaryGO.activeInHierarchy)
                {
                    Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
                }
                else
                {
                    Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
                }

                Debug.Log("BtnClicked_CloseError: SUMMARY " + Core.GameManager.ObjectManager.Player.ScreenProgress.ToString());

                Core.GameManager.ObjectManager.Results.Summary.BtnClicked_SummaryFinish();
            }
        }
    }

    public void BtnClicked_ClosePopup()
    {
        Debug.LogError("BtnClicked_ClosePopup");
    }

    public void BtnClicked_LoginClose()
    {
        // The close handler picks the next step: Joey transfer first if online, logged in and not
        // yet transferred; otherwise the leaderboard after a death during gameplay or its
        // transition.
        bool online = Core.FensaRioManager.InternetConnected;

        // logged in as u
        bool loggedIn = online && Core.FensaRioManager.IsLoggedIn;

        // transfer your joey
        if(loggedIn && Core.StatManager.GetJoeyUnlocked() && !Core.StatManager.GetJoeyTransfered())
        {
            Debug.Log("BtnClicked_LoginClose: JOEY_TRANSFERED");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
        }
        else if (Core.GameManager.ObjectManager.Player.InGamePlay && !Core.GameManager.ObjectManager.Player.Alive)
        {
            if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY || Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY)
            {
                Debug.Log("BtnClicked_LoginClose: LEADERBOARD");
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
            }
        }
    }

    public void BtnClicked_JoeyUnlocked_Closed()
    {
        bool online = Core.FensaRioManager.InternetConnected;
        bool loggedIn = online && Core.FensaRioManager.IsLoggedIn;

        Actor_Player.EScreenProgress progress = Core.GameManager.ObjectManager.Player.ScreenProgress;

        // Priority order: a login prompt that has not been shown yet, then the Joey transfer, then
        // the leaderboard. Each test also needs the progress to differ from the value it would
        // set.
        if(!Core.StatManager.GetLoginPrompted() && online && !Core.FensaRioManager.IsLoggedIn && progress != Actor_Player.EScreenProgress.LOGIN)
        {
            Debug.Log("BtnClicked_JoeyUnlocked_Closed: LOGIN");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LOGIN;
        }
        else if(loggedIn && Core.StatManager.GetJoeyUnlocked() && !Core.StatManager.GetJoeyTransfered() && progress != Actor_Player.EScreenProgress.JOEY_TRANSFERED)
        {
            Debug.Log("BtnClicked_JoeyUnlocked_Closed: JOEY_TRANSFERED");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
        }
        // leaderboard
        else if(Core.GameManager.ObjectManager.Player.InGamePlay && !Core.GameManager.ObjectManager.Player.Alive && progress != Actor_Player.EScreenProgress.LEADERBOARD)
        {
            Debug.Log("BtnClicked_JoeyUnlocked_Closed: LEADERBOARD");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
    }

    /// <summary>
    /// After a transfer popup closes, a dead player in gameplay goes to the leaderboard. Every
    /// other case resets to UNASSIGNED.
    /// </summary>
    public void BtnClicked_JoeyTransfered_Closed()
    {
        if (Core.GameManager.ObjectManager.Player.InGamePlay)
        {
            if (!Core.GameManager.ObjectManager.Player.Alive)
            {
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
            }
            else
            {
                Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
            }
        }
        else
        {
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.UNASSIGNED;
        }
    }

    public void BtnClicked_SendAnotherJoeyYes()
    {
        Debug.Log("BtnClicked_SendAnotherJoeyYes");
        SharedData.SetActiveUI(m_popupJoeyTransferredDevice, false);

        // For example, with 120 gems and a cost of 100 a second grant starts. With 80 gems an
        // error quotes the cost instead.
        if ((int)Core.StatManager.GetGems() >=  (int)Core.StatManager.JoeyCost)
        {
            Core.FensaRioManager.GrantJoey(true);
        }
        else
        {
            Error("You need " + Core.StatManager.JoeyCost.ToString() + " Gems to transfer another Joey from this device to FensaRio.com", "error");
        }
    }

    public void BtnClicked_SendAnotherJoeyNo()
    {
        Debug.Log("BtnClicked_SendAnotherJoeyNo");
        SharedData.SetActiveUI(m_popupJoeyTransferredDevice, false);

        // Declining still sends a player who died in gameplay on to the leaderboard.
        if (Core.GameManager.ObjectManager.Player.InGamePlay && !Core.GameManager.ObjectManager.Player.Alive)
        {
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }
    }

    public void BtnClicked_QuitAJJump()
    {
        // Shows loading, marks the transition to the menu, then reloads the "Game" level.
        SharedData.SetLoading();
        Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_MENU);
        SharedData.LoadLevel("Game");
    }

    public void ErrorVersionControl()
    {
        // Shows a fixed out-of-date message through the common error popup.
        Error("Download the latest version of AJ Jump.", "Out of Date");
    }
}
