/*
 * Keeps the game's online account session in step with network reachability, and sends each remote
 * request through MobileConnect.instance with one success callback and one failure callback. The
 * requests are login, high-score upload, leaderboard and buddy lists, gem grant, and Joey status
 * and grant. Heartbeat is polled: it updates connectivity and drops the login and cached lists
 * when the connection goes. On the first tick in the menu state it either logs in with saved
 * credentials or only sends bootup analytics. Each request method refuses to start unless online
 * and logged in (login instead needs logged out), and also refuses while its own busy flag is set;
 * it then sets that flag, and its callbacks clear it and turn the reply dictionary into stat
 * changes, top-bar messages or rows in m_ajPlayers and m_ajBuddies. A successful login chains
 * further requests: the Joey unlock status query and, when a local best score exists, a high-score
 * upload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Links the game to the player's FensaRio account. It tracks connection and login state and
/// sends login, score, leaderboard, buddy, gem and Joey requests through MobileConnect. Each
/// request has a busy flag that its callbacks clear.
/// </summary>
public class FensaRioManager 
{
    /// <summary>
    /// Loads the saved credentials at once, so Core.StatManager must already exist when this object
    /// is built.
    /// </summary>
    public FensaRioManager()
    {
        Initialize();
    }

    ///////////////////
    /// VARIABLES

    public List<AJPlayer> m_ajPlayers = new List<AJPlayer>();
    /// <summary>
    /// Buddy rows rebuilt by buddiesReturn, with the same ordering and clearing rules as
    /// m_ajPlayers.
    /// </summary>
    public List<AJBuddy> m_ajBuddies = new List<AJBuddy>();

    private long m_loginID = 0;
    /// <summary>
    /// Set from storage in Initialize and replaced by Login. They are saved back only after a
    /// successful login and emptied by Logout. Heartbeat reads their Length, so they must not be
    /// null by the time auto-login runs.
    /// </summary>
    private string m_loginName;
    private string m_loginPassword;

    /// <summary>
    /// Read-only views of the busy flags; each flag is set when its request starts and cleared by
    /// that request's success or failure callback.
    /// </summary>
    public bool GrantingJoey
    {
        get { return m_grantingJoey; }
    }
    public bool CheckingJoeyStatus
    {
        get { return m_checkingJoeyStatus; }
    }
    public bool GettingBuddies
    {
        get { return m_gettingBuddies; }
    }
    public bool GrantingGems
    {
        get { return m_grantingGems; }
    }
    public bool SettingScores
    {
        get { return m_settingScores; }
    }
    public bool GettingLeaderboards
    {
        get { return m_gettingLeaderboards; }
    }
    public bool LoggingIn
    {
        get { return m_loggingIn; }
    }
    /// <summary>
    /// True only from a successful login reply until Logout, a login failure, or a detected loss of
    /// connection.
    /// </summary>
    public bool IsLoggedIn
    {
        get { return m_isLoggedIn; }
    }
    /// <summary>
    /// Changed only by CheckInternet inside Heartbeat. It starts false, so no request can start
    /// before the first Heartbeat.
    /// </summary>
    public bool InternetConnected
    {
        get { return m_internetConnected; }
    }
    public bool GettingJoeyUnlockStatus
    {
        get { return m_gettingJoeyUnlockStatus; }
    }

    /// <summary>
    /// Remembered by GrantJoey so that grantJoeyCallBack knows whether to charge JoeyCost gems on
    /// success.
    /// </summary>
    private bool m_multipleJoeys;
    private bool m_grantingJoey = false;
    private bool m_checkingJoeyStatus = false;
    private bool m_gettingBuddies = false;
    private bool m_grantingGems = false;
    private bool m_settingScores = false;
    private bool m_gettingLeaderboards = false;
    private bool m_loggingIn = false;
    private bool m_isLoggedIn = false;

    /// <summary>
    /// Last reachability seen by CheckInternet, compared on each tick to detect a change.
    /// </summary>
    private bool m_internetConnected = false;

    private bool m_gettingJoeyUnlockStatus = false;

    /// <summary>
    /// Cleared after the first Heartbeat that finds an ObjectManager in the menu state, so
    /// auto-login or the no-credentials analytics runs once per instance.
    /// </summary>
    private bool m_autoLogin = true;
    /// <summary>
    /// Counts successful logins since the last Logout; the success toast is shown only when the
    /// count reaches 1.
    /// </summary>
    private int m_loginCount;

    /// <summary>
    /// Keys for the per-item counts in the score metadata dictionary. SetHighScores writes them,
    /// and the "ajHsMd" parsing in leaderBoardReturn and buddiesReturn reads them. Changing one on
    /// only one side breaks that round trip.
    /// </summary>
    private string FENSARIO_REVIVES = "1";
    private string FENSARIO_FANS = "2";
    private string FENSARIO_SPRINGS = "3";
    private string FENSARIO_TRAMPOLINES = "4";
    private string FENSARIO_CANNONS = "5";
    private string FENSARIO_ROCKETS = "6";
    private string FENSARIO_JETPACKS = "7";
    private string FENSARIO_SHIELDS = "8";
    private string FENSARIO_MAGNETS = "9";

    public float TimeOut
    {
        get { return m_timeOutTime; }
    }
    private float m_timeOutTime = 20.0f;

    ///////////////////
    /// FUNCTIONS

    private void Initialize()
    {
        m_loginName = Core.StatManager.GetFensaRioLoginName();
        m_loginPassword = Core.StatManager.GetFensaRioLoginPassword();
    }

    /// <summary>
    /// Connectivity is checked before login state, so a drop detected on this tick also logs out on
    /// this same tick. Auto-login waits until ObjectManager exists and the state is MENU, because
    /// Login and the toasts reach the UI through ObjectManager.
    /// </summary>
    public void Heartbeat()
    {
        CheckInternet();
        CheckLoggedIn();

        if (m_autoLogin)
        {
            if (  (Core.GameManager.ObjectManager != null)
               && (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU)
               )
            {
                // With both a saved name and password, logging in lets loginReturn or loginFail
                // call BootupAnalytics; otherwise it is called here, so bootup analytics is sent
                // on either path.
                if( (m_loginName.Length > 0) &&
                    (m_loginPassword.Length > 0) )
                {
                    Login(m_loginName, m_loginPassword);
                }
                else
                {
                    BootupAnalytics();
                }

                // Cleared even when Login turns the request down, so auto-login is never retried
                // by later ticks.
                m_autoLogin = false;
            }
        }
    }

    /// <summary>
    /// Turns a count of seconds, given as a string, into text naming only the largest nonzero unit,
    /// followed by a trailing space that callers rely on. Worked values: "90061" is 1 day 1 hour 1
    /// minute 1 second and gives "1 day "; "3725" gives "1 hour "; "45" gives "45 seconds ". Zero
    /// or negative input gives an empty string, because no component passes its &gt; 0 test.
    /// </summary>
    private string GetTime(string InSeconds)
    {
        string lReturn = string.Empty;

        TimeSpan time = TimeSpan.FromSeconds(Convert.ToInt32(InSeconds));

        float timeSeconds = time.Seconds;
        float timeMinutes = time.Minutes;
        float timeHours = time.Hours;
        float timeDays = time.Days;

        // The TimeSpan components are already whole numbers, so rounding leaves them unchanged.
        // Each lower unit is printed only when every higher unit is zero.
        int days = Mathf.RoundToInt(timeDays);
        if (days > 0)
        {
            if (days == 1) { lReturn += days.ToString() + " day "; }
            else { lReturn += days.ToString() + " days "; }
        }

        int hours = Mathf.RoundToInt(timeHours);
        if (hours > 0 && days == 0)
        {
            if (hours == 1) { lReturn += hours.ToString() + " hour "; }
            else { lReturn += hours.ToString() + " hours "; }
        }

        int minutes = Mathf.RoundToInt(timeMinutes);
        if (minutes > 0 && hours == 0 && days == 0)
        {
            if (minutes == 1) { lReturn += minutes.ToString() + " minute "; }
            else { lReturn += minutes.ToString() + " minutes "; }
        }

        int seconds = Mathf.RoundToInt(timeSeconds);
        if (seconds > 0 && minutes == 0 && hours == 0 && days == 0)
        {
            if (seconds == 1) { lReturn += seconds.ToString() + " second "; }
            else { lReturn += seconds.ToString() + " seconds "; }
        }

        return lReturn;
    }

    /// <summary>
    /// Clears the request busy flags and the logging-in flag so new requests can be started;
    /// m_isLoggedIn and m_gettingJoeyUnlockStatus are left as they are.
    /// </summary>
    public void Reset()
    {
        Debug.Log("Reset");

        m_gettingBuddies = false;
        m_gettingLeaderboards = false;
        m_grantingGems = false;
        m_grantingJoey = false;
        m_settingScores = false;
        m_checkingJoeyStatus = false;

        m_loggingIn = false;
    }

    /// <summary>
    /// Sends "genuine" or "notgenuine" only where the platform supports the check, then always
    /// sends "bootup". It runs after every login result as well as at credential-less auto-login,
    /// so it can send more than once per run.
    /// </summary>
    private void BootupAnalytics()
    {
        if (Application.genuineCheckAvailable)
        {
            if (Application.genuine)
            {
                Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP, "genuine");

                Core.Instance.Genuine = true;
            }
            else
            {
                Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP, "notgenuine");
            }
        }

        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.APP, "bootup");
    }

    /// <summary>
    /// Acts only when logged in while offline: the login state is dropped and both cached lists are
    /// cleared with it.
    /// </summary>
    private void CheckLoggedIn()
    {
        if ((m_isLoggedIn) && (!m_internetConnected))
        {
            if (m_ajPlayers.Count > 0)
            {
                m_ajPlayers.Clear();
            }
            if (m_ajBuddies.Count > 0)
            {
                m_ajBuddies.Clear();
            }

            m_isLoggedIn = false;
        }
    }

    /// <summary>
    /// Acts only on a change of reachability. The toast appears only on a transition to
    /// unreachable, so starting offline (the field is already false) shows no toast. This path
    /// needs ObjectManager to be non-null.
    /// </summary>
    private void CheckInternet()
    {
        bool lInternetConnected = (Application.internetReachability != NetworkReachability.NotReachable);

        if (m_internetConnected != lInternetConnected)
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                UI_Toast.Toast toast = new UI_Toast.Toast();
                toast.m_locKey = "connectionlost";
                Core.GameManager.ObjectManager.Toast.AddToast(toast, false);
            }

            m_internetConnected = lInternetConnected;
        }
    }

    /// <summary>
    /// Ignored when offline, already logged in, already logging in, or given an empty name; an
    /// empty password is allowed. The credentials are kept in memory now but saved only by
    /// loginReturn.
    /// </summary>
    public void Login(string InUserName, string InPassword)
    {
        if ( (m_internetConnected)
           && (!m_isLoggedIn) && (!m_loggingIn)
           && (InUserName.Length > 0)
           )
        {
            if (Core.GameManager.ObjectManager.TopBar != null)
            {
                Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.LOGGINGIN;
            }

            m_loginName = InUserName;
            m_loginPassword = InPassword;

            MobileConnect.instance.FensaRioLogin(m_loginName, m_loginPassword, loginReturn, loginFail);

            m_loggingIn = true;
        }
    }

    /// <summary>
    /// Ends the local session. Empty credentials are saved, so Heartbeat will not auto-login on the
    /// next start. The player identifiers go back to -1, and the login count is reset so the next
    /// success shows the toast again.
    /// </summary>
    public void Logout()
    {
        Debug.Log("Logout");

        MobileConnect.instance.FensaRioLogout();

        Reset();

        m_isLoggedIn = false;

        m_loginName = string.Empty;
        m_loginPassword = string.Empty;
        Core.StatManager.SaveFensaRioLogin(m_loginName, m_loginPassword);

        Core.GameManager.ObjectManager.TopBar.m_fensaRioName.text = m_loginName;
        Core.GameManager.ObjectManager.TopBar.m_fensaRioPassword.text = m_loginName;
        Core.GameManager.ObjectManager.TopBar.m_fensaRioName.label.text = m_loginName;
        Core.GameManager.ObjectManager.TopBar.m_fensaRioPassword.label.text = m_loginPassword;

        AnalyticsControl.instance.SetPlayerIdentifier(-1);
        MetricsControl.instance.SetPlayerIdentifier(-1);


        m_loginCount = 0;
    }

    /// <summary>
    /// The reply goes to buddiesReturn or getBuddyFail, and both clear m_gettingBuddies.
    /// </summary>
    public void GetBuddies()
    {
        Debug.Log("GetBuddies");

        if ((m_internetConnected) && (!m_gettingBuddies) && (m_isLoggedIn))
        {
            Debug.Log("GetBuddies2");

            m_gettingBuddies = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.BUDDIES;

            //  Connec to AJ servers
            MobileConnect.instance.GetBuddies(buddiesReturn, getBuddyFail);
        }
    }

    /// <summary>
    /// Also refuses while a Joey grant is in flight. The reply goes to joeyStatusCallBack, which
    /// may itself start GrantJoey; GrantJoey does not check m_checkingJoeyStatus, so that call is
    /// not blocked.
    /// </summary>
    public void CheckJoeyStatus()
    {
        Debug.Log("CheckJoeyStatus");

        if ((m_internetConnected) && (m_isLoggedIn) && (!m_grantingJoey) && (!m_checkingJoeyStatus))
        {
            Debug.Log("CheckJoeyStatus2");

            m_checkingJoeyStatus = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.CHECKINGJOEY;

            MobileConnect.instance.GetJoeyUnlockedStatus(joeyStatusCallBack, joeyStatusFailBack);
        }
    }

    /// <summary>
    /// The reply goes to grantJoeyCallBack or grantJoeyFailBack; InMultipleJoeys decides whether a
    /// successful grant costs gems.
    /// </summary>
    public void GrantJoey(bool InMultipleJoeys)
    {
        Debug.Log("GrantJoey");

        if ((m_internetConnected) && (!m_grantingJoey) && (m_isLoggedIn))
        {
            Debug.Log("GrantJoey2");

            m_grantingJoey = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.GRANTINGJOEY;

            m_multipleJoeys = InMultipleJoeys;

            MobileConnect.instance.GrantJoey(grantJoeyCallBack, grantJoeyFailBack);
        }
    }

    /// <summary>
    /// Sends the current local gem count. On success grantGemsCallBack subtracts the amount the
    /// server reports as downloaded.
    /// </summary>
    public void GiveGems()
    {
        Debug.Log("GiveGems");

        if ((m_internetConnected) && (!m_grantingGems) && (m_isLoggedIn))
        {
            Debug.Log("GiveGems2");

            m_grantingGems = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.GEMS;

            MobileConnect.instance.GrantGems(Core.StatManager.GetGems(), grantGemsCallBack, grantGemsFailBack);
        }
    }

    /// <summary>
    /// A call made while an upload is in flight is dropped, not queued. The nine item counts travel
    /// in a dictionary keyed by the FENSARIO_ constants beside the total score.
    /// </summary>
    public void SetHighScores(int InScore,
                              int InRevives, int InFans, int InSprings, int InTrampolines, int InCannons, int InRockets, int InJetpacks, int InShields, int InMagnets)
    {
            Debug.Log("SetHighScores");

        if ((m_internetConnected) && (!m_settingScores) && (m_isLoggedIn))
        {
            Debug.Log("SetHighScores2");

            m_settingScores = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.SCORE;

            Dictionary<string, int> lData = new Dictionary<string, int>();
            lData[FENSARIO_REVIVES] = InRevives;
            lData[FENSARIO_FANS] = InFans;
            lData[FENSARIO_SPRINGS] = InSprings;
            lData[FENSARIO_TRAMPOLINES] = InTrampolines;
            lData[FENSARIO_CANNONS] = InCannons;
            lData[FENSARIO_ROCKETS] = InRockets;
            lData[FENSARIO_JETPACKS] = InJetpacks;
            lData[FENSARIO_SHIELDS] = InShields;
            lData[FENSARIO_MAGNETS] = InMagnets;

            MobileConnect.instance.SetHighScore(InScore, lData, highScoreReturn, highScoreFail);
        }
    }

    /// <summary>
    /// The reply goes to leaderBoardReturn, which rebuilds m_ajPlayers.
    /// </summary>
    public void GetLeaderboard()
    {
            Debug.Log("GetLeaderboard");

        if ((m_internetConnected) && (!m_gettingLeaderboards) && (m_isLoggedIn))
        {
            Debug.Log("GetLeaderboard2");

            m_gettingLeaderboards = true;

            Core.GameManager.ObjectManager.TopBar.m_talkingState = UI_TopBar.ETalking.LEADERBOARD;

            MobileConnect.instance.GetLeaderboard(leaderBoardReturn, leaderboardFail);
        }
    }

    /// <summary>
    /// Makes the same server query as CheckJoeyStatus but with its own flag and callbacks. Those
    /// callbacks only record the transfer flags in StatManager and show no UI; loginReturn starts
    /// this query.
    /// </summary>
    public void GetJoeyUnlockStatus()
    {
        Debug.Log("GetJoeyUnlockedStatus");

        if ((m_internetConnected) && (m_isLoggedIn) && (!m_gettingJoeyUnlockStatus))
        {
            Debug.Log("GetJoeyUnlockedStatus2");

            m_gettingJoeyUnlockStatus = true;

            MobileConnect.instance.GetJoeyUnlockedStatus(SetJoeyUnlockStatusSuccess, SetJoeyUnlockStatusFail);
        }
    }

    /// <summary>
    /// Success needs "s" to be true. The "ajJU" and "ajUJU" flags are only ever set to true here,
    /// never cleared, and the values are cast to bool.
    /// </summary>
    public void SetJoeyUnlockStatusSuccess(object dataObj = null, string binary = "")
    {
        Debug.Log("SetJoeyUnlockStatusSuccess");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ((data.ContainsKey("s")) && ((bool)data["s"]))
        {
            if (data.ContainsKey("ajJU"))
            {
                if ((bool)data["ajJU"])
                {
                    Core.StatManager.SetJoeyTransfered(true);
                }
            }

            if (data.ContainsKey("ajUJU"))
            {
                if ((bool)data["ajUJU"])
                {
                    Core.StatManager.SetJoeyTransferedUser(true);
                }
            }
        }
        else
        {
            // Returns early because the fail handler clears m_gettingJoeyUnlockStatus itself.
            SetJoeyUnlockStatusFail(data);
            return;
        }

        m_gettingJoeyUnlockStatus = false;
    }

    public void SetJoeyUnlockStatusFail(object dataObj = null, string binary = "")
    {
        Debug.Log("SetJoeyUnlockStatusFail");

        //  ERROR CONDITION
        m_gettingJoeyUnlockStatus = false;
    }

    /// <summary>
    /// The account-wide "ajUJU" flag is checked first and takes precedence over the device flag
    /// "ajJU". If "ajJU" is false, the Joey is granted automatically with no gem charge. If neither
    /// key is present, a server error is shown. If "ajJU" is true but "tlS" is absent, only the
    /// stat is recorded and nothing is shown.
    /// </summary>
    public void joeyStatusCallBack(object dataObj = null, string binary = "")
    {
        Debug.Log("joeyStatusCallBack");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ( (!data.ContainsKey("s")) || (!(bool)data["s"]) )
        {
            joeyStatusFailBack(data);
            return;
        }

        //  You already transferred a joey on a different device
        if ((data.ContainsKey("ajUJU")) && ((bool)data["ajUJU"]))
        {
            Core.StatManager.SetJoeyTransferedUser(true);
            Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferredAlreadyAccount();

            Debug.Log("joeyStatusCallBack: ShowJoeyTransferredAlreadyAccount");
        }
        else if (data.ContainsKey("ajJU"))
        {
            if ((bool)data["ajJU"])
            {
                Core.StatManager.SetJoeyTransfered(true);

                //  You already transfered a joey on this device
                if (data.ContainsKey("tlS"))
                {
                    // A positive wait is shown as text; for example "tlS" 7200 gives "You must
                    // wait 2 hours until another Joey can be transferred from this device".
                    int lTimeLeft = Convert.ToInt32(data["tlS"]);

                    //  Joey hasno reset for this device
                    if (lTimeLeft > 0)
                    {
                        string lTimeLeftString = data["tlS"].ToString();

                        string lMessage = string.Empty;
                        lMessage += "You must wait ";
                        lMessage += GetTime(lTimeLeftString);
                        lMessage += "until another Joey can be transferred from this device";

                        Core.GameManager.ObjectManager.TopBar.Error(lMessage, "Please Wait");

                        Debug.Log("joeyStatusCallBack: FENSARIO_TIME_LEFT_SECONDS");
                    }
                    else
                    {
                        Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferredAlreadyDevice();

                        Debug.Log("joeyStatusCallBack: ShowJoeyTransferredAlreadyDevice");
                    }
                }
            }
            else
            {
                Debug.Log("joeyStatusCallBack: GrantJoey");

                //  Automatically grant joey
                GrantJoey(false);
            }
        }
        else
        {
            Debug.Log("joeyStatusCallBack: Error");

            //  ERROR CONDITION
            //  Something went wrong
            Core.GameManager.ObjectManager.TopBar.Error("FensaRio.com server error (Joey)", "error");
        }

        // Cleared after every non-failure branch, including the one that has just started
        // GrantJoey.
        m_checkingJoeyStatus = false;
    }

    /// <summary>
    /// Used both by MobileConnect on a failed request and by joeyStatusCallBack when "s" is missing
    /// or false.
    /// </summary>
    public void joeyStatusFailBack(object dataObj = null, string binary = "")
    {
        Debug.Log("joeyStatusFailBack");

        //  ERROR CONDITION
        m_checkingJoeyStatus = false;
        Core.GameManager.ObjectManager.TopBar.Error("Unable to connect to FensaRio.com servers (Joey Fail)", "error");
    }

    /// <summary>
    /// A grant counts only when "s" and "ajJU" are both true. Both transfer flags are then
    /// recorded, and JoeyCost gems are deducted when GrantJoey was called with InMultipleJoeys
    /// true.
    /// </summary>
    public void grantJoeyCallBack(object dataObj = null, string binary = "")
    {
        Debug.Log("grantJoeyCallBack");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ((!data.ContainsKey("s")) || (!(bool)data["s"]))
        {
            grantJoeyFailBack(data);
            return;
        }

        if ((data.ContainsKey("ajJU")) && ((bool)data["ajJU"]))
        {
            //  Joey transferred, tell user
            Core.StatManager.SetJoeyTransfered(true);
            Core.StatManager.SetJoeyTransferedUser(true);
            Core.GameManager.ObjectManager.TopBar.ShowJoeyTransferred();

            if (m_multipleJoeys)
            {
                Core.StatManager.ExternalAddGems(-Core.StatManager.JoeyCost);
            }
        }
        else
        {
            //  ERROR CONDITION
            Core.GameManager.ObjectManager.TopBar.Error("Joey transfer failed. \n Try again...", "Transfer Failed");
        }

        m_grantingJoey = false;
    }

    /// <summary>
    /// The ?? fallback lets this handler accept null or non-dictionary data from a network failure
    /// as well as the forwarded reply. With "tlS" 180 the message reads "Next Joey transfer
    /// available in 3 minutes ".
    /// </summary>
    public void grantJoeyFailBack(object dataObj = null, string binary = "")
    {
        Debug.Log("grantJoeyFailBack");

        //  ERROR CONDITION
        m_grantingJoey = false;

        Dictionary<String, object> data = (dataObj as Dictionary<String, object>) ?? new Dictionary<String, object>();

        //  You already transfered a joey on this device
        if (data.ContainsKey("tlS"))
        {
            string lMessage = "Next Joey transfer available in ";

            string lTimeLeftString = data["tlS"].ToString();
            lMessage += GetTime(lTimeLeftString);

            Core.GameManager.ObjectManager.TopBar.Error(lMessage, "error");
        }
        else
        {
            Core.GameManager.ObjectManager.TopBar.Error("FensaRio.com Server Error (Joey Fail)", "error");
        }
    }

    // RETURN HELPERS ///////////////////////////

    private void loginReturn(object dataObj = null, string binary = "")
    {
        // m_isLoggedIn is set before GetJoeyUnlockStatus and SetHighScores are called, because
        // both refuse to start while logged out. The credentials are saved to storage only on this
        // success path.
        Debug.Log("loginReturn");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ((data.ContainsKey("s")) && ((bool)data["s"]))
        {
            m_loggingIn = false;

            m_loginCount++;
            Debug.Log("Login count: " + m_loginCount);

            m_isLoggedIn = true;

            if (m_loginCount == 1)
            {
                UI_Toast.Toast toast = new UI_Toast.Toast();
                toast.m_locKey = "successlogin";
                toast.m_spriteL = "icn_notify";
                toast.m_spriteR = "icn_AJ_emblem";
                Core.GameManager.ObjectManager.Toast.AddToast(toast, false);
            }

            AnalyticsControl.instance.SetPlayerIdentifier(Convert.ToInt64(MobileConnect.instance.userId));
            MetricsControl.instance.SetPlayerIdentifier(Convert.ToInt64(MobileConnect.instance.userId));

            BootupAnalytics();
            Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "loginsuccess");

            Core.StatManager.SaveFensaRioLogin(m_loginName, m_loginPassword);

            GetJoeyUnlockStatus();

            // Closes the login panel only when neither Joey transfer flag is recorded in
            // StatManager at this point.
            if ((Core.GameManager.ObjectManager.TopBar != null) && (!Core.StatManager.GetJoeyTransfered()) && (!Core.StatManager.GetJoeyTransferedUser()))
            {
                Core.GameManager.ObjectManager.TopBar.BtnClicked_LoginClose();

                Debug.Log("BtnClicked_LoginClose");
            }

            //  Submit high score
            ObscuredInt lHighestScore = Core.StatManager.GetHighestScore();
            // Uploads only a stored best above zero. highScoreReturn resets the stored best on
            // success, so the same score is not resent at the next login, while a failed upload
            // leaves it to be retried then.
            if (lHighestScore > 0)
            {
                ObscuredInt lHighestRevives = Core.StatManager.GetHighestRevives();
                ObscuredInt lHighestFans = Core.StatManager.GetHighestFans();
                ObscuredInt lHighestSprings = Core.StatManager.GetHighestSprings();
                ObscuredInt lHighestTrampolines = Core.StatManager.GetHighestTrampolines();
                ObscuredInt lHighestCannons = Core.StatManager.GetHighestCannons();
                ObscuredInt lHighestRockets = Core.StatManager.GetHighestRockets();
                ObscuredInt lHighestJetpacks = Core.StatManager.GetHighestJetpacks();
                ObscuredInt lHighestShields = Core.StatManager.GetHighestShields();
                ObscuredInt lHighestMagnets = Core.StatManager.GetHighestMagnets();

                SetHighScores(lHighestScore,
                              lHighestRevives, lHighestFans, lHighestSprings, lHighestTrampolines, lHighestCannons, lHighestRockets, lHighestJetpacks, lHighestShields, lHighestMagnets);

                Debug.Log("Submitted score: " + lHighestScore.ToString());
            }
        }
        else
        {
            loginFail(data);
        }
    }

    /// <summary>
    /// Also reached from loginReturn when "s" is missing or false. During gameplay it moves the
    /// player screen to LEADERBOARD. The attempted credentials stay in memory but are not saved.
    /// </summary>
    private void loginFail(object dataObj = null, string binary = "")
    {
        Debug.Log("loginFail");

        if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY)
        {
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
        }

        m_isLoggedIn = false;
        m_loggingIn = false;

        if (Core.GameManager.ObjectManager.TopBar != null)
        {
            Debug.Log("errorlogin");
            Core.GameManager.ObjectManager.TopBar.Error("errorlogin", "error");
            Core.GameManager.ObjectManager.TopBar.BtnClicked_LoginClose();
        }

        AnalyticsControl.instance.SetPlayerIdentifier(-1L);
        MetricsControl.instance.SetPlayerIdentifier(-1L);

        BootupAnalytics();
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SETTINGS, "loginfailure");
    }

    /// <summary>
    /// The busy flag is cleared before parsing, so every path out leaves it cleared. The previous
    /// list is replaced only when "ajBl" holds a list; otherwise it is kept. Rank is arrival order
    /// starting at 1.
    /// </summary>
    private void buddiesReturn(object dataObj = null, string binary = "")
    {
        Debug.Log("buddiesReturn");

        m_gettingBuddies = false;

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ( (data.ContainsKey("s")) && ((bool)data["s"]) )
        {
            if (data.ContainsKey("ajBl"))
            {
                List<object> ajBlList = data["ajBl"] as List<object>;
                if (ajBlList != null)
                {
                    m_ajBuddies.Clear();

                    foreach (Dictionary<string, object> ajPlayer in ajBlList)
                    {
                        AJBuddy lBuddy = new AJBuddy();
                        if (lBuddy != null)
                        {
                            lBuddy.m_name = (string)ajPlayer["ajBn"];
                            // The score goes through ToString before parsing, so both numeric and
                            // string values work; a boxed 1500 becomes "1500" and then 1500.
                            lBuddy.m_score = int.Parse(ajPlayer["ajHs"].ToString());
                            lBuddy.m_rank = m_ajBuddies.Count + 1;

                            // Each item count is set only when its key is present, and stays 0
                            // otherwise.
                            if (ajPlayer.ContainsKey("ajHsMd"))
                            {
                                Dictionary<String, object> ajPlayerScore = ajPlayer["ajHsMd"] as Dictionary<String, object>;

                                if (ajPlayerScore.ContainsKey(FENSARIO_REVIVES))
                                {
                                    lBuddy.m_revives = int.Parse(ajPlayerScore[FENSARIO_REVIVES].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_FANS))
                                {
                                    lBuddy.m_fans = int.Parse(ajPlayerScore[FENSARIO_FANS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_SPRINGS))
                                {
                                    lBuddy.m_springs = int.Parse(ajPlayerScore[FENSARIO_SPRINGS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_TRAMPOLINES))
                                {
                                    lBuddy.m_trampolines = int.Parse(ajPlayerScore[FENSARIO_TRAMPOLINES].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_CANNONS))
                                {
                                    lBuddy.m_cannons = int.Parse(ajPlayerScore[FENSARIO_CANNONS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_ROCKETS))
                                {
                                    lBuddy.m_rockets = int.Parse(ajPlayerScore[FENSARIO_ROCKETS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_JETPACKS))
                                {
                                    lBuddy.m_jetpacks = int.Parse(ajPlayerScore[FENSARIO_JETPACKS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_SHIELDS))
                                {
                                    lBuddy.m_shields = int.Parse(ajPlayerScore[FENSARIO_SHIELDS].ToString());
                                }

                                if (ajPlayerScore.ContainsKey(FENSARIO_MAGNETS))
                                {
                                    lBuddy.m_magnets = int.Parse(ajPlayerScore[FENSARIO_MAGNETS].ToString());
                                }
                            }
                            else
                            {
                                // A buddy without metadata is still added, with all item counts at
                                // 0.
                                Debug.LogError(lBuddy.m_name + " meta not available");
                            }

                            m_ajBuddies.Add(lBuddy);
                        }
                    }
                }
            }
        }
        else
        {
            getBuddyFail(data);
        }
    }

    /// <summary>
    /// Reached from a failed request or from buddiesReturn when "s" is missing or false.
    /// </summary>
    private void getBuddyFail(object dataObj = null, string binary = "")
    {
        Debug.Log("getBuddyFail");

        m_gettingBuddies = false;

        Core.GameManager.ObjectManager.TopBar.Error("errorbuddies", "error");
    }

    /// <summary>
    /// Needs "s" true plus "tdG", "trG" and "tlS"; anything less goes to the fail handler. Example:
    /// "tdG" 50, "trG" 150 and "tlS" 3600 lower local gems by 50 and report 50 transferred, 150
    /// more available, and "1 hour until transfer reset."
    /// </summary>
    public void grantGemsCallBack(object dataObj = null, string binary = "")
    {
        Debug.Log("grantGemsCallBack");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if (  !(data.ContainsKey("s")) || !((bool)data["s"]) || 
              !(data.ContainsKey("tdG")) || !(data.ContainsKey("trG")) || !(data.ContainsKey("tlS")) )
        {
            //  ERROR CONDITION
            grantGemsFailBack(data);
            return;
        }
        else
        {
            string lTimeToDownload = string.Empty;
            string lTimeLeftString = data["tlS"].ToString();
            lTimeToDownload += GetTime(lTimeLeftString);

            int lTotalDownloaded = Convert.ToInt32(data["tdG"].ToString());
            int lTotalRemaining = Convert.ToInt32(data["trG"].ToString());

            //  Reset so a subsequent reconnect doesnt give more gems
            Core.StatManager.ExternalAddGems(-lTotalDownloaded);
            
            Core.GameManager.ObjectManager.TopBar.Success("successgems");
            // This Error call carries the success text under the title "Success"; the bracketed
            // tags wrap the two counts.
            Core.GameManager.ObjectManager.TopBar.Error("Transferred [2d87e3]" + lTotalDownloaded + "[-] Gems.\n" +
                                                        "[ffea00]" + lTotalRemaining + "[-] more Gems can be transferred. \n" +
                                                        lTimeToDownload + "until transfer reset.", "Success");
        }

        m_grantingGems = false;
    }

    /// <summary>
    /// The ?? fallback accepts null or non-dictionary data. The wait message is shown only when
    /// "tdG" is exactly 0 and "tlS" is present; "tdG" defaults to -1, so a missing key never gives
    /// the wait message. With "tdG" 0 and "tlS" 86400 the message is "Next Gem transfer available
    /// in 1 day ".
    /// </summary>
    public void grantGemsFailBack(object dataObj = null, string binary = "")
    {
        Debug.Log("grantGemsFailBack");

        //  ERROR CONDITION
        Dictionary<String, object> data = (dataObj as Dictionary<String, object>) ?? new Dictionary<String, object>();

        int lTotalDownloaded = -1;
        if (data.ContainsKey("tdG"))
        {
            lTotalDownloaded = Convert.ToInt32(data["tdG"].ToString());
        }

        string lTimeToDownloadString = string.Empty;
        if (data.ContainsKey("tlS"))
        {
            lTimeToDownloadString = data["tlS"].ToString();
        }

        if (lTotalDownloaded == 0 && data.ContainsKey("tlS"))
        {
            string lMessage = "Next Gem transfer available in ";
            lMessage += GetTime(lTimeToDownloadString);
            Core.GameManager.ObjectManager.TopBar.Error(lMessage, "Please Wait");
        }
        else
        {
            Core.GameManager.ObjectManager.TopBar.Error("Unable to access Gem information.", "error");
        }

        m_grantingGems = false;
    }

    /// <summary>
    /// The busy flag is cleared first, so it is cleared on both paths. Only a successful reply
    /// resets the stored best score.
    /// </summary>
    private void highScoreReturn(object dataObj = null, string binary = "")
    {
        Debug.Log("highScoreReturn");
        
        m_settingScores = false;

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ( (data.ContainsKey("s")) && ((bool)data["s"]) )
        {
            //  NO SUBMIT FEEDBACK NECESSARY
        }
        else
        {
            highScoreFail(data);
            return;
        }

        Core.StatManager.ResetHighestScore();
    }

    /// <summary>
    /// The stored best score is kept, so loginReturn will submit it again at the next login.
    /// </summary>
    private void highScoreFail(object dataObj = null, string binary = "")
    {
        Debug.Log("highScoreFail");

        m_settingScores = false;

        Core.GameManager.ObjectManager.TopBar.Error("Unable to submit new score", "Failed");
    }

    /// <summary>
    /// The list is cleared only when "ajLb" is present. Per row, a missing name becomes empty, a
    /// missing or null score becomes 0, and rank is the 1-based position in the reply.
    /// </summary>
    private void leaderBoardReturn(object dataObj = null, string binary = "")
    {
        Debug.Log("leaderBoardReturn");

        Dictionary<String, object> data = (Dictionary<String, object>)dataObj;

        if ( (data.ContainsKey("s")) && ((bool)data["s"]) )
        {
            if (data.ContainsKey("ajLb"))
            {
                m_ajPlayers.Clear();

                List<object> ajPlayersList = data["ajLb"] as List<object>;
                foreach (object ajObj in ajPlayersList)
                {
                    Dictionary<string, object> ajPlayer = ajObj as Dictionary<string, object>;

                    AJPlayer lPlayer = new AJPlayer();
                    if (lPlayer != null)
                    {
                        string lName = string.Empty;
                        if (ajPlayer.ContainsKey("ajUsr"))
                        {
                            lName = (string)ajPlayer["ajUsr"];
                        }
                        lPlayer.m_name = lName;

                        int lScore = 0;
                        if (ajPlayer.ContainsKey("ajHs"))
                        {
                            System.Object ajHs = ajPlayer["ajHs"];
                            if (ajHs != null)
                            {
                                lScore = int.Parse(ajHs.ToString());
                            }
                        }
                        lPlayer.m_score = lScore;
                        lPlayer.m_rank = m_ajPlayers.Count + 1;

                        if (ajPlayer.ContainsKey("ajHsMd"))
                        {
                            // Each item count is set only when its key is present in "ajHsMd", and
                            // stays 0 otherwise.
                            Dictionary<String, object> ajPlayerScore = ajPlayer["ajHsMd"] as Dictionary<String, object>;

                            if (ajPlayerScore.ContainsKey(FENSARIO_REVIVES))
                            {
                                lPlayer.m_revives = int.Parse(ajPlayerScore[FENSARIO_REVIVES].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_FANS))
                            {
                                lPlayer.m_fans = int.Parse(ajPlayerScore[FENSARIO_FANS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_SPRINGS))
                            {
                                lPlayer.m_springs = int.Parse(ajPlayerScore[FENSARIO_SPRINGS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_TRAMPOLINES))
                            {
                                lPlayer.m_trampolines = int.Parse(ajPlayerScore[FENSARIO_TRAMPOLINES].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_CANNONS))
                            {
                                lPlayer.m_cannons = int.Parse(ajPlayerScore[FENSARIO_CANNONS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_ROCKETS))
                            {
                                lPlayer.m_rockets = int.Parse(ajPlayerScore[FENSARIO_ROCKETS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_JETPACKS))
                            {
                                lPlayer.m_jetpacks = int.Parse(ajPlayerScore[FENSARIO_JETPACKS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_SHIELDS))
                            {
                                lPlayer.m_shields = int.Parse(ajPlayerScore[FENSARIO_SHIELDS].ToString());
                            }

                            if (ajPlayerScore.ContainsKey(FENSARIO_MAGNETS))
                            {
                                lPlayer.m_magnets = int.Parse(ajPlayerScore[FENSARIO_MAGNETS].ToString());
                            }
                        }
                        m_ajPlayers.Add(lPlayer);
                    }

                    if ((!data.ContainsKey("s")) || (!(bool)data["s"]))
                    {
                        leaderboardFail(data);
                        return;
                    }
                }
            }
        }
        else
        {
            leaderboardFail(data);
            return;
        }

        m_gettingLeaderboards = false;
    }

    /// <summary>
    /// Reached from a failed request or from leaderBoardReturn when "s" is missing or false; it
    /// clears the flag before showing the error.
    /// </summary>
    private void leaderboardFail(object dataObj = null, string binary = "")
    {
        m_gettingLeaderboards = false;

        Debug.Log("leaderboardFail");

        Core.GameManager.ObjectManager.TopBar.Error("Unable to access leaderboard information", "error");
    }

    /// <summary>
    /// One leaderboard row built by leaderBoardReturn; m_rank is its 1-based position in the reply,
    /// and the item counts are 0 when their metadata is absent.
    /// </summary>
    [Serializable]
    public class AJPlayer
    {
        public string m_name;
        public int m_score;
        public int m_rank;

        public int m_revives;
        public int m_fans;
        public int m_springs;
        public int m_trampolines;
        public int m_cannons;
        public int m_rockets;
        public int m_jetpacks;
        public int m_shields;
        public int m_magnets;
    }

    /// <summary>
    /// One buddy row built by buddiesReturn, with the same fields and defaults as AJPlayer.
    /// </summary>
    [Serializable]
    public class AJBuddy
    {
        public string m_name;
        public int m_score;
        public int m_rank;

        public int m_revives;
        public int m_fans;
        public int m_springs;
        public int m_trampolines;
        public int m_cannons;
        public int m_rockets;
        public int m_jetpacks;
        public int m_shields;
        public int m_magnets;
    }
}
