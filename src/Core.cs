/*
 * Keeps one process-wide Core that creates, owns and ticks the game's managers. Every static
 * accessor goes through Instance, which creates the Core lazily. The managers stay null until
 * Initialize runs, through BeginInitialization or on the first Heartbeat or LateHeartbeat. After
 * that, Heartbeat ticks them in a fixed order and OnApplicationQuit saves stats. DestroyInstance
 * drops the managers and the instance, so the next access starts a fresh, uninitialized Core. The
 * GameManager is never created here and has to be assigned through the GameManager setter.
 */
using UnityEngine;

// ---------------------------------------------------------------------------------------------------------------------

public class Core
{
	// ------------------------------------------------------------------------------------------------------------------

	public Core()
	{
		// m_instance is only assigned after a constructor returns, in VerifyCreation, so this
		// fires when a Core is built while another is registered; it logs and still constructs.
		if (m_instance != null)
		{
			Debug.LogError("Cannot have two instances of the Core.");
		}
	}
        
	// ------------------------------------------------------------------------------------------------------------------

	private static Core m_instance = null;
	/// <summary>
	/// Read by MobileConnect.SendData on every request to choose between the dev and prod gateway
	/// URLs.
	/// </summary>
	public static bool DevMode = false;

	/// <summary>
	/// Initialize sets this to true before it is used to pick the quality level.
	/// </summary>
	public static bool LowQuality = false;

	private bool m_genuine;

	public bool Genuine
	{
		get { return m_genuine; }
		set { m_genuine = value; }
	}

	// ------------------------------------------------------------------------------------------------------------------
	
	private void Initialize()
	{
        // Applied on every call, including calls made after the one-time setup has run.
        Application.targetFrameRate = 60;

        // Guards the one-time setup, so repeated calls from BeginInitialization and both
        // heartbeats never recreate managers.
        if (!m_hasBeenInitialized)
        {
            // Quality
            LowQuality = true;

            if (LowQuality)
            {
                // Quality level index into the project's quality settings list; with LowQuality
                // set to true just above, level 1 is the one applied.
                QualitySettings.SetQualityLevel(1);
            }
            else
            {
                QualitySettings.SetQualityLevel(0);
            }

            Debug.Log("Quality Level: " + QualitySettings.GetQualityLevel());

            Debug.Log("********** Low Quality: " + Core.LowQuality + " **********");

            // MobileConnect.init creates the callback tables that its SendData and WaitForRequest
            // use.
            FENSANORMonoSingleton<MobileConnect>.instance.init();
            FENSANORMonoSingleton<AnalyticsControl>.instance.Init();
            FENSANORMonoSingleton<MetricsControl>.instance.Init();

            // Creation order here differs from the tick order in HeartbeatInternal; StatManager is
            // created but never ticked there.
            m_statManager = new StatManager();
            m_analyticsManager = new AnalyticsManager();
            m_fensaRioManager = new FensaRioManager();
            m_uiManager = new UIManager();
            m_actorManager = new ActorManager();
            // Volumes come from StatManager's static getters once it exists; Ambience takes the
            // SFX value.
            AudioController.SetCategoryVolume ("SFX",StatManager.GetAudioSfx());
			AudioController.SetCategoryVolume ("Ambience",StatManager.GetAudioSfx());
			AudioController.SetCategoryVolume ("Music",StatManager.GetAudioMusic());
		}

        // Set outside the guard; from now on HeartbeatInternal ticks the managers instead of
        // calling Initialize.
        m_hasBeenInitialized = true;
    }

    // ------------------------------------------------------------------------------------------------------------------

	public static void VerifyCreation()
    {
        // Lazy creation; the new Core is uninitialized and all its managers are null.
        if (m_instance == null)
        {
            m_instance = new Core();
        }
    }

    // ------------------------------------------------------------------------------------------------------------------

	public static void BeginInitialization()
	{
		// Uses m_instance directly, so Instance or VerifyCreation must have run first.
		m_instance.Initialize();
	}

    // ------------------------------------------------------------------------------------------------------------------

    public static void DestroyInstance()
    {
        // A second call does nothing because m_instance is already null.
        if(m_instance != null)
        {
            m_instance.ReleaseManagers();
            m_instance = null;
        }
    }

    // ------------------------------------------------------------------------------------------------------------------

    public static Core Instance
    {
        get
        {
            // Reading any static accessor after DestroyInstance creates a new Core, whose managers
            // stay null until it initializes again.
            VerifyCreation();
            return m_instance;
        }
    }

	// ------------------------------------------------------------------------------------------------------------------

	public static bool HasBeenFullyInitialized
	{
		get { return Instance.m_hasBeenInitialized; }
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static UIManager UIManager
	{
		get
		{
			return Instance.m_uiManager;
		}
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static ActorManager ActorManager
	{
		get
		{
			return Instance.m_actorManager;
		}
	}

    // ------------------------------------------------------------------------------------------------------------------

    public static StatManager		StatManager
    {
        get
        {
            return Instance.m_statManager;
        }
    }

	// ------------------------------------------------------------------------------------------------------------------

	public static AnalyticsManager AnalyticsManager
	{
		get
		{
			return Instance.m_analyticsManager;
		}
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static FensaRioManager FensaRioManager
	{
		get
		{
			return Instance.m_fensaRioManager;
		}
	}

    // ------------------------------------------------------------------------------------------------------------------

    public static GameManager GameManager
    {
        get
        {
            return Instance.m_gameManager;
        }
        set
        {
            Instance.m_gameManager = value;
        }
    }

	// ------------------------------------------------------------------------------------------------------------------
	
	public static T GetGameManager<T>() where T : GameManager
	{
		// The is-test is false for null, so this returns null both when no GameManager is set and
		// when it is a different subtype.
		if(GameManager is T)
		{
			return GameManager as T;
		}
		
		return null;
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static void Heartbeat()
	{
		Instance.HeartbeatInternal();
	}

	// ------------------------------------------------------------------------------------------------------------------

	protected void HeartbeatInternal()
	{
		// The first heartbeat only initializes; the managers are first ticked on the following
		// call.
		if (!m_hasBeenInitialized)
		{
			Initialize();
		}
		else
		{
			// Fixed tick order: FensaRio, analytics, UI, then actors.
			m_fensaRioManager.Heartbeat();
			m_analyticsManager.Heartbeat();
			m_uiManager.Heartbeat();
			m_actorManager.Heartbeat();
		}
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static void LateHeartbeat()
	{
		Instance.LateHeartbeatInternal();
	}

	// ------------------------------------------------------------------------------------------------------------------

	protected void LateHeartbeatInternal()
	{
		// Only covers initialization; once initialized, LateHeartbeat ticks nothing.
		if (!m_hasBeenInitialized)
		{
			Initialize();
		}
	}

	// ------------------------------------------------------------------------------------------------------------------

	public static void OnApplicationQuit()
	{
		Instance.OnApplicationQuitInternal();
	}

	// ------------------------------------------------------------------------------------------------------------------

	protected void OnApplicationQuitInternal()
	{
		// m_statManager is null until Initialize has run and after ReleaseManagers.
		m_statManager.SaveAll();
	}

	// ------------------------------------------------------------------------------------------------------------------

	protected void ReleaseManagers()
	{
		// Only the five managers are dropped; m_gameManager and m_hasBeenInitialized keep their
		// values, and DestroyInstance then discards the whole Core.
		Debug.LogError("ReleaseManagers");

		m_statManager = null;
		m_analyticsManager = null;
		m_fensaRioManager = null;
		m_uiManager = null;
		m_actorManager = null;
	}
	
	// ------------------------------------------------------------------------------------------------------------------

	private GameManager				m_gameManager;
    private ActorManager			m_actorManager;
    private StatManager				m_statManager;
    private AnalyticsManager		m_analyticsManager;
    private FensaRioManager		m_fensaRioManager;
    private UIManager				m_uiManager;

    /// <summary>
    /// Never reset on this instance; only a new Core starts uninitialized.
    /// </summary>
    private bool                    m_hasBeenInitialized = false;

    // ------------------------------------------------------------------------------------------------------------------
} // Core

// ---------------------------------------------------------------------------------------------------------------------
