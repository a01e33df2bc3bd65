/*
 * Registers itself with Core as the global game manager during Awake, then drives Core's per-frame
 * heartbeat from Update and LateUpdate. A single pause flag is applied by setting animation speeds
 * to 0 or 1, and LateUpdate skips the late heartbeat while that flag is set. Unity's
 * application-pause callback goes through AppPausing, which keeps the game paused if certain
 * top-bar panels are open and otherwise resumes through the HUD during gameplay. A screenshot
 * coroutine subscribes to the screenshot manager's save event, plays a flash sound, waits, saves
 * and then unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

using UnityEngine;

using Boomlagoon.JSON;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public ObjectManager ObjectManager;

    /// <summary>
    /// Read by GetPaused and checked in LateUpdate; it changes only through SetPaused.
    /// </summary>
    private bool m_paused = false;
    /// <summary>
    /// Set in Awake; in the editor both this flag and m_isAndroid are true.
    /// </summary>
    private bool m_isIOS = false;
    private bool m_isAndroid = false;

    public bool TakingPicture = false;

    private bool m_awakeCalled = false;


    #region Constructors   

    public GameManager()
    {
        
    }

    #endregion


    // ==================================================================================================================== //
    // ===== PROPERTY FUNCTION ============================================================================================ //
    // ==================================================================================================================== //

    #region PROPERTY FUNCTION
    
    // IsIOS ================================================================================================================ //
    public bool IsIOS 
    {
        get { return m_isIOS; }
    }//-- end IsIOS Property


    // IsAndroid ============================================================================================================ //
    public bool IsAndroid
    {
        get { return m_isAndroid; }
    }//-- end IsAndroid Property

    #endregion//-- end Property Functions



    // ==================================================================================================================== //
    // ===== PUBLIC FUNCTION ============================================================================================== //
    // ==================================================================================================================== //

    #region PUBLIC FUNCTION

    // SetPaused ============================================================================================================ //
    public void SetPaused(bool InPaused)
    {
        // The flag is stored before the null checks, so the pause state is recorded even when no
        // player exists yet.
        m_paused = InPaused;

        // The player's animations are touched only when the object manager, the player and its
        // animation component all exist; otherwise only the flag changes.
        if (Core.GameManager.ObjectManager != null &&
            Core.GameManager.ObjectManager.Player != null && 
            Core.GameManager.ObjectManager.Player.AnimComponent != null)
        {
            // Iterating an Animation yields its AnimationStates; speed 0 freezes each clip in
            // place and speed 1 restores normal playback.
            foreach (AnimationState anim in Core.GameManager.ObjectManager.Player.AnimComponent)
            {
                if (InPaused) 
                {
                    anim.speed = 0.0f;
                }
                else 
                {
                    anim.speed = 1.0f;
                }
            }
            // During gameplay every Animation in the scene is also frozen or restored.
            // FindObjectsOfType searches the scene on every call, and the player's own states are
            // set a second time to the same value.
            if (Core.GameManager.ObjectManager.Player.InGamePlay)
            {
                if (InPaused)
                {
                    foreach (Animation item in UnityEngine.Object.FindObjectsOfType(typeof(Animation)) as Animation[])
                    {
                        foreach (AnimationState anim in item)
                        {
                            anim.speed = 0.0f;
                        }

                    }
                }
                else
                {
                    foreach (Animation item in UnityEngine.Object.FindObjectsOfType(typeof(Animation)) as Animation[])
                    {
                        foreach (AnimationState anim in item)
                        {
                            anim.speed = 1.0f;
                        }

                    }
                }
            }
        }
    }//-- end SetPaused Method


    // GetPaused ============================================================================================================ //
    public bool GetPaused()
    {
        return (m_paused);
    }//-- end GetPaused Method


    // Awake ================================================================================================================ //
    public virtual void Awake()
    {
        // The editor counts as both platforms, so code that depends on either IsIOS or IsAndroid
        // runs when testing in the editor.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.isEditor) {
            m_isIOS = true;
        }

        if (Application.platform == RuntimePlatform.Android || Application.isEditor)
        {
            m_isAndroid = true;
        }

        // Core is created and handed this instance before BeginInitialization runs.
        Core.VerifyCreation();
        Core.GameManager = this;

        // Keeps the device screen from dimming or locking while the game runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Debug.Log("Game Manager Initialized in " + Application.loadedLevelName);

        Core.BeginInitialization();

        SharedData.SetLoadComplete();

        // The Ambience category is given the same stored value as SFX, so changing the SFX setting
        // affects both.
        AudioController.SetCategoryVolume("SFX", Core.StatManager.GetAudioSfx());
        AudioController.SetCategoryVolume("Ambience", Core.StatManager.GetAudioSfx());
        AudioController.SetCategoryVolume("Music", Core.StatManager.GetAudioMusic());
    }//-- end Awake Method


    // Update =============================================================================================================== //
    public virtual void Update()
    {
        // The heartbeat runs every frame even while paused; only the late heartbeat is gated by
        // m_paused.
        Core.Heartbeat();
    }//-- end Update Method


    // LateUpdate =========================================================================================================== //
    public virtual void LateUpdate()
    {
        // Escape is checked before the pause gate, so quitting works while paused. On Android this
        // key is the back button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if( m_paused )
            return;
            
        Core.LateHeartbeat();

    }//-- end LateUpdate Method


    // OnApplicationPause =================================================================================================== //
    public virtual void OnApplicationPause(bool InPaused) 
    {
        // Unity passes true when the app goes to the background and false when it returns.
        AppPausing(InPaused);
    }//-- end OnApplicationPause Method

    // AppPausing =========================================================================================================== //
    private void AppPausing(bool InPaused)
    {
        // On return, if the options panel or the login popup is open, the game stays paused. For
        // example, coming back with options open turns false into true, and SetPaused(true) runs.
        // The initialization check keeps this from reaching the top bar before setup is complete.
        if (!InPaused && Core.HasBeenFullyInitialized && Core.GameManager.ObjectManager.TopBar != null)
        {
            if (Core.GameManager.ObjectManager.TopBar.m_options.activeInHierarchy || Core.GameManager.ObjectManager.TopBar.m_popupLogin.activeInHierarchy)
            {
                // put the game in paused mode
                InPaused = true;
            }
        }
       
        if( InPaused )
        {
            SetPaused(InPaused);

        }
        else
        {
            // Resuming during gameplay is left to HUD.ResumeGameplay instead of calling SetPaused
            // directly; any other state is unpaused here.
            if( Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY )
                Core.GameManager.ObjectManager.HUD.ResumeGameplay();
            else
                Core.GameManager.SetPaused(InPaused);
        }

    }//-- end AppPausing Method


    // OnApplicationQuit ==================================================================================================== //
    public virtual void OnApplicationQuit()
    {
        Core.OnApplicationQuit();
    }//-- end OnApplicationQuit Method


    // Screenshot =========================================================================================================== //
    public IEnumerator Screenshot() 
    {
        // The handler is attached before saving so the confirmation can fire when the save
        // finishes. The later removal works even with a new delegate instance, because delegates
        // compare by target and method.
        ScreenshotManager.ScreenshotFinishedSaving += new System.Action(ScreenshotFinishedSaving);
        Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.PORTRAIT, "take");
     
		string imageName = "AJJump.png" ;
		string albumName = "Critter Hop";
		SharedData.PlayAudio("Camera Flash");
		// Waits half a second after the flash sound before the capture starts.
		yield return new WaitForSeconds(.5f);
        ObjectManager.TopBar.m_talkingState =  UI_TopBar.ETalking.PHOTO;
 		// Yielding the nested coroutine suspends this one until Save completes, so the handler is
 		// removed only afterwards.
 		yield return StartCoroutine( ScreenshotManager.Save(imageName, albumName, false) );        
        ScreenshotManager.ScreenshotFinishedSaving -= new System.Action(ScreenshotFinishedSaving);

    }//-- end Screenshot Method


    #endregion//-- end Public Functions



    // ==================================================================================================================== //
    // ===== EVENT FUNCTION =============================================================================================== //
    // ==================================================================================================================== //

    #region EVENT FUNCTION

    // ScreenshotFinishedSaving ============================================================================================= //
    public void ScreenshotFinishedSaving()
    {
        // The top bar's Error dialog is used to show the success message and its title.
        Core.GameManager.ObjectManager.TopBar.Error("Photo saved to album.", "Photo Saved");
    }//-- end ScreenshotFinishedSaving Method

    #endregion//-- end Event Functions



}//-- end of class GameManager
