/*
 * Decorative actor set up from a DataHolder_POI entry: SetPointOfInterest must run before
 * Initialize, which applies the entry's scale to the spawned model. While visible, Heartbeat
 * starts its looping sound once, spins it by rotator times rotation speed when the game is not
 * paused, and on the first frame with a Moveable gives it the entry's move speed with unlimited
 * movement. Off screen below y 0 it despawns, and OnDespawned fades its sound out over 0.15
 * seconds.
 */
using UnityEngine;

public class PointOfInterest : Actor
{
    private DataHolder_POI.PointOfInterestInfo m_pointOfInterestInfo;
    private bool m_moveSpeedSet;

    public string m_audioLoop;
    private AudioObject m_audioObject;
    
    public void SetPointOfInterest(DataHolder_POI.PointOfInterestInfo InPOI)
    {
        m_pointOfInterestInfo = InPOI;
    }

    public override void Initialize()
    {
        base.Initialize();

        m_spawnedModel.transform.localScale = m_pointOfInterestInfo.m_scale;
    }
    
    public override void Heartbeat()
    {
        base.Heartbeat();

        bool onScreen = SharedData.IsVisible(m_renderers);
        
        if (!onScreen)
        {
            if (gameObject.transform.position.y < 0f)
            {
                Despawn();
            }

            // Off screen above y 0 it only waits, with no sound, rotation or speed setup.
            return;
        }

        if (m_audioObject == null && m_audioLoop.Length > 0)
        {
            m_audioObject = SharedData.PlayAudio(m_audioLoop);
        }

        if (m_pointOfInterestInfo != null)
        {
            if (m_pointOfInterestInfo.m_rotationSpeed != 0f && !Core.GameManager.GetPaused())
            {
                gameObject.transform.Rotate(m_pointOfInterestInfo.m_rotator * m_pointOfInterestInfo.m_rotationSpeed * Time.deltaTime);
            }

            // Applied once per spawn; OnSpawned clears the flag.
            if (!m_moveSpeedSet && Moveable != null)
            {
                Moveable.SetMoveSpeed(m_pointOfInterestInfo.m_moveSpeed);
                Moveable.SetLimitMovement(false);
                m_moveSpeedSet = true;
            }
        }
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
        m_moveSpeedSet = false;
        m_audioObject = null;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
        
        if (m_audioObject != null)
        {
            m_audioObject.stopAfterFadeOut = true;
            m_audioObject.FadeOut(0.15f);
            m_audioObject = null;
        }
    }

    public override void Despawn()
    {
        base.Despawn();
        
        SharedData.Despawn(gameObject.transform, "POI");
    }
}
