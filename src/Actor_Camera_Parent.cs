/*
 * Eases a camera rig and the player model each frame, following the local state read from
 * Core.StatManager. Initialize applies the menu shader and sets the state to MENU only if none is
 * set yet. After that, Heartbeat does the work. It moves the rig toward a target for the current
 * state and advances the transition states. It then picks menu or gameplay shaders for the
 * player's renderers and turns the player toward m_euler. In the menu, a drag changes m_euler, but
 * only after TouchKangaroo has armed rotation. Gameplay resets m_euler to SharedData.Zero.
 */
using System;
using UnityEngine;

public class Actor_Camera_Parent : Actor
{
    /// <summary>
    /// Remembers the shader last applied, so SwitchShader runs only when the quality changes.
    /// Starting at UNASSIGNED makes the first MenuShader call always switch.
    /// </summary>
    private enum EShader
    {
        UNASSIGNED = 0,
        HQ,
        MQ,
        LQ,
        NONE
    }

    public Shader m_shaderHQ;
    public Shader m_shaderMQ;
    public Shader m_shaderLQ;
    public Shader m_shaderNone;
    public Transform m_introCameraTransform;

    public Vector3 m_menuCameraPosition = new Vector3(0f, 0f, 0f);
    public Vector3 m_gameCameraPosition = new Vector3(0f, 4f, -10f);
    public Vector3 m_menuHeadCameraPosition = new Vector3(0f, 0f, 0f);
    public Vector3 m_menuFeetCameraPosition = new Vector3(0f, 0f, 0f);

    private float m_transTimer;
    private bool m_enabledPlayerRotation;

    private Vector3 m_headCameraPosition;
    private bool   m_headCameraPositionSet;

    private Vector3 m_feetCameraPosition;
    private bool   m_feetCameraPositionSet;

    private Vector3 m_regularCameraPosition;
    private bool   m_regularCameraPositionSet;

    /// <summary>
    /// The target rotation that Heartbeat eases the player toward every frame. It starts at a yaw
    /// of 270, menu drags change its y, and gameplay overwrites it.
    /// </summary>
    private Vector3 m_euler = new Vector3(0f, 270f, 0f);
    private Vector2 m_fingerPosition0;
    private EShader m_shaderQuality = EShader.UNASSIGNED;
    /// <summary>
    /// Scales Time.deltaTime in every Lerp. At 3 and 60 fps, each frame covers 0.05 of the
    /// remaining gap, so motion slows as it nears the target.
    /// </summary>
    private float   m_transSpeed    = 3f;
    private float   m_transTime     = 1f;
    /// <summary>
    /// Time since TouchKangaroo. A release before 0.2 seconds counts as a tap, not a drag.
    /// </summary>
    private float m_touchTimer;

    public override void Initialize()
    {
        base.Initialize();

        MenuShader();

        // Only a missing state is replaced, so an existing state survives re-initialization.
        if (Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.UNASSIGNED)
            SetNextState(StatManager.ELocalStateManager.MENU);
    }

    void MenuShader()
    {
        // Low quality uses the none shader in the menu too, so GameplayShader then changes
        // nothing.
        if (Core.LowQuality)
        {
            if (m_shaderQuality != EShader.NONE)
            {
                m_shaderQuality = EShader.NONE;
                SwitchShader(m_shaderNone);
            }
        }
        else
        {
            if (m_shaderQuality != EShader.MQ)
            {
                m_shaderQuality = EShader.MQ;
                SwitchShader(m_shaderMQ);
            }
        }
    }

    void GameplayShader()
    {
        if (m_shaderQuality != EShader.NONE)
        {
            m_shaderQuality = EShader.NONE;
            SwitchShader(m_shaderNone);
        }
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        StatManager.ELocalStateManager state = Core.StatManager.LocalStateManager;
        switch (state)
        {
            // The state moves to GAMEPLAY in the same frame, so the camera's remaining approach
            // happens in the GAMEPLAY case on later frames.
            case StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY:
                MoveCameras(m_gameCameraPosition, SharedData.Identity, false);
                SetNextState(StatManager.ELocalStateManager.GAMEPLAY);
                HandleGameCameraRotation();
                Core.GameManager.ObjectManager.Player.StartGame();
                break;

             case StatManager.ELocalStateManager.TRANS_TO_MENU:
                MoveCameras(SharedData.VectorAdd(m_introCameraTransform.position, m_menuCameraPosition), m_introCameraTransform.rotation, true);
                SetNextState(StatManager.ELocalStateManager.MENU);
                break;

            case StatManager.ELocalStateManager.GAMEPLAY:
                MoveCameras(m_gameCameraPosition, SharedData.Identity, false);
                ResetTimer();
                HandleGameCameraRotation();
                Core.GameManager.ObjectManager.Player.StartGame();
                break;

            case StatManager.ELocalStateManager.MENU:
                
                if(!SharedData.AudioIsPlaying("Music Menu"))
                    Core.GameManager.ObjectManager.Player.MusicMenu();

                Vector3 pos = m_introCameraTransform.position;

                // Each clothing location computes its target once and caches it behind its Set
                // flag. If the intro camera transform moves later, those cached targets do not
                // follow it.
                if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Head)
                {
                    if(!m_headCameraPositionSet)
                    {
                        // The offset is applied along the intro camera's own axes, and x runs
                        // along Vector3.left. An offset of (1, 0, 2) gives the intro position plus
                        // 2 forward plus 1 to the camera's left.
                        pos += m_introCameraTransform.TransformDirection(Vector3.forward) 		* m_menuHeadCameraPosition.z;
                        pos += m_introCameraTransform.TransformDirection(Vector3.up) 			* m_menuHeadCameraPosition.y;
                        pos += m_introCameraTransform.TransformDirection(Vector3.left) 			* m_menuHeadCameraPosition.x;

                        m_headCameraPosition 		=   pos;

                        m_headCameraPositionSet 	= 	true;
                    }

                    MoveCameras(m_headCameraPosition, m_introCameraTransform.rotation, true);
                }
                else if(Core.GameManager.ObjectManager.Menu.CurrentClothingLocation == AnimalAccessoryAttachPoint.Feet)
                {
                    if(!m_feetCameraPositionSet)
                    {
                        pos += m_introCameraTransform.TransformDirection(Vector3.forward) 		* m_menuFeetCameraPosition.z;
                        pos += m_introCameraTransform.TransformDirection(Vector3.up) 			* m_menuFeetCameraPosition.y;
                        pos += m_introCameraTransform.TransformDirection(Vector3.left) 			* m_menuFeetCameraPosition.x;

                        m_feetCameraPosition 		=   pos;

                        m_feetCameraPositionSet 	= 	true;
                    }

                    MoveCameras(m_feetCameraPosition, m_introCameraTransform.rotation, true);
                }
                else
                {
                    if(!m_regularCameraPositionSet)
                    {
                        pos += m_introCameraTransform.TransformDirection(Vector3.forward) 		* m_menuCameraPosition.z;
                        pos += m_introCameraTransform.TransformDirection(Vector3.up) 			* m_menuCameraPosition.y;
                        pos += m_introCameraTransform.TransformDirection(Vector3.left) 			* m_menuCameraPosition.x;

                        m_regularCameraPosition 		=   pos;

                        m_regularCameraPositionSet 	= 	true;
                    }

                    MoveCameras(m_regularCameraPosition, m_introCameraTransform.rotation, true);
                }

                HandleMenuCameraRotation();
                ResetTimer();
                break;
        }

        // The shader is chosen after the state step each frame, so a state changed above already
        // decides it here.
        if(state == StatManager.ELocalStateManager.MENU || state == StatManager.ELocalStateManager.TRANS_TO_MENU)
            MenuShader();
        else
            GameplayShader();

        // Lerping by deltaTime times m_transSpeed gives a smooth turn toward m_euler in both menu
        // and gameplay.
        Quaternion euler    =   Quaternion.Euler(m_euler);
        Quaternion rot      =   Core.GameManager.ObjectManager.Player.transform.rotation;
        rot                 =   Quaternion.Lerp(rot, euler, Time.deltaTime * m_transSpeed);

        Core.GameManager.ObjectManager.Player.transform.rotation = rot;
    }

    private void SwitchShader(Shader InShader)
    {
        // The shader is set on sharedMaterial, so every object using the same material asset
        // changes too.
        Renderer[] renderers = Core.GameManager.ObjectManager.Player.gameObject.GetComponentsInChildren<Renderer>();
        for(int Q = 0; Q < renderers.Length; ++Q)
        {
            bool hq = renderers[Q].sharedMaterial.shader.Equals(m_shaderHQ);
            bool mq = renderers[Q].sharedMaterial.shader.Equals(m_shaderMQ);
            bool lq = renderers[Q].sharedMaterial.shader.Equals(m_shaderLQ);
            bool none = renderers[Q].sharedMaterial.shader.Equals(m_shaderNone);
            
            // Only renderers already using one of the four configured shaders are changed; other
            // materials on the player are left alone.
            if(hq || mq || lq || none)
            {
                if (renderers[Q].sharedMaterial.shader != InShader)
                    renderers[Q].sharedMaterial.shader = InShader;
            }
        }

        Debug.LogWarning("SwitchingShader");
    }

    public void TouchKangaroo()
    {
        m_enabledPlayerRotation     =   true;
        // Stores the start point for the drag deltas and restarts the tap timer.
        m_fingerPosition0           =   Input.mousePosition;

        m_touchTimer = 0f;
    }

    private void HandleMenuCameraRotation()
    {
        // On release, a short touch plays the touched animation. Rotation is disarmed in every
        // case, so a new drag needs another TouchKangaroo.
        if (Input.GetMouseButtonUp(0))
        {
            if (m_enabledPlayerRotation)
            {
                if(m_touchTimer < 0.2f)
                    Core.GameManager.ObjectManager.Player.PlayAnimTouched();
            }
                        
            m_enabledPlayerRotation = false;

            Core.GameManager.ObjectManager.Player.Rotate = false;
        }

        if (m_enabledPlayerRotation)
        {
            m_touchTimer += Time.deltaTime;
            
            if (Input.GetMouseButton(0))
            {
                Vector2     now          =   Input.mousePosition;
                Vector2     d            =   now - m_fingerPosition0;
                float       dxAbs        =   Mathf.Abs(d.x);
                float       speed        =   -15f;

                // Yaw changes in proportion to the horizontal pixel movement since the last frame.
                // For example, 20 px to the right at a deltaTime of 0.0167 gives about -5 degrees.
                m_euler.y               +=  d.x * Time.deltaTime * speed;
                m_fingerPosition0       =   Input.mousePosition;

                // Rotate is set only when a single frame moves more than 10 px. Slower drags still
                // turn the model without setting it.
                if (dxAbs > 10f)
                    Core.GameManager.ObjectManager.Player.Rotate = true;

            }
            else
            {
                // If the button is no longer held and no release event was seen, rotation is
                // stopped here as well.
                m_enabledPlayerRotation     = false;
                Core.GameManager.ObjectManager.Player.Rotate = false;
            }
        }
    }

    private void MoveCameras(Vector3 InPosition, Quaternion InRotation, bool IsMenu)
    {
        // Both position and rotation move only while the rig is more than 0.01 from the target
        // position. Once it is close, rotation stops easing too, even if it has not reached quat.
        float distance = Vector3.Distance(gameObject.transform.localPosition, InPosition);
        if (distance > 0.01f)
        {
            //Position
            gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, InPosition, Time.deltaTime * m_transSpeed);

            //Rotation
            Quaternion quat = InRotation;
            if (IsMenu)
            {
                Vector3 euler = InRotation.eulerAngles;

                // In the menu, the rig is turned 180 degrees in yaw relative to the intro camera's
                // rotation.
                euler.y += 180f;

                quat = Quaternion.Euler(euler);
            }
            gameObject.transform.localRotation = Quaternion.Lerp(gameObject.transform.localRotation, quat, Time.deltaTime * m_transSpeed);
        }
    }

    private void HandleGameCameraRotation()
    {
        m_euler 				= 	SharedData.Zero;
    }

    private void ResetTimer()
    {
        if (m_transTimer != m_transTime)
        {
            // The check only skips a write when the timer already equals m_transTime.
            m_transTimer = m_transTime;   
        }
    }

    private void SetNextState(StatManager.ELocalStateManager InState)
    {
        // The new state is read by Heartbeat on the next frame.
        Core.StatManager.SetState(InState);
    }
}
