/*
 * Platform that a player uses, breaking or staying, and returns to the "Platforms" group.
 * UsePlatform plays the jump sound and effect; the first use of a BREAKABLE platform also spawns
 * the destruct effect and despawns it. Heartbeat despawns it once it is off screen with its
 * Moveable below y 0. OnDespawned despawns attached bonuses and monkeys, destroys the Moveable and
 * passes the platform to the LevelManager's ResetPlatform, and OnSpawned clears the used flag and
 * rebuilds the renderer list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Platform : CollidingActor
{
    public enum EPlatformType
    {
        UNBREAKABLE,
        /// <summary>
        /// DEFAULT is another name for UNBREAKABLE (0), so BREAKABLE is 1.
        /// </summary>
        DEFAULT = UNBREAKABLE,
        BREAKABLE,
        MAX
    }

    public enum ESize
    {
        SMALL,
        MEDIUM,
        LARGE,
        MAX
    }
    
    public string m_audioJump;

    public ESize m_size;
    public EPlatformType m_type;
    
    public FX m_fxJump;
    public FX m_fxDestruct;

    public float m_moveSpeed;
    private Actor m_attachment;
    /// <summary>
    /// Set on the first use, so break and despawn happen only once per spawn.
    /// </summary>
    private bool m_jumpedOn;
    private bool m_onScreen;

    public Actor Attachment
    {
        get { return m_attachment; }
    }

    public bool OnScreen
    {
        get { return m_onScreen; }
    }
    
    public override void Heartbeat()
    {
        base.Heartbeat();

        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        CheckOnScreen();

        // Off-screen platforms above y 0 are kept, and only those that have dropped below it are
        // despawned.
        if (!m_onScreen)
        {
            if (Moveable.Position.y < 0f)
            {
                Despawn();
            }
        }
    }

    private void CheckOnScreen()
    {
        bool onScreen = false;

        // Any non-null visible renderer counts; an empty array leaves the platform off screen.
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            if (m_renderers[i] != null &&  m_renderers[i].isVisible == true)
            {
                onScreen = true;
                break;
            }
        }

        m_onScreen = onScreen;
    }

    public void Hide()
    {
        for (int i = 0; i < m_renderers.Length; ++i)
        {
            m_renderers[i].enabled = false;
        }
    }

    public void UsePlatform()
    {
        if (m_audioJump.Length > 0)
        {
            SharedData.PlayAudio(m_audioJump);
        }

        if (m_fxJump != null)
        {
            SharedData.SpawnFX(m_fxJump, gameObject, 1f);
        }

        // The destruct effect plays only as the platform breaks: a breakable one's first use.
        if (m_fxDestruct != null && !m_jumpedOn && m_type == EPlatformType.BREAKABLE)
        {
            SharedData.SpawnFX(m_fxDestruct, gameObject, 1f);        
        }
        
        bool despawn = false;
        
        // use platform
        if (!m_jumpedOn)
        {
            // An UNBREAKABLE platform only marks itself used and stays.
            switch (m_type)
            {
                case EPlatformType.BREAKABLE:
                {
                    despawn = true;
                    break;
                }
                case EPlatformType.UNBREAKABLE:
                {
                    break;
                }
            }

            m_jumpedOn = true;
        }

        // check to despawn platform
        if (despawn)
        {
            Despawn();
        }
    }

    public void SetAttachment(Actor InAttachment)
    {
        m_attachment = InAttachment;
        // Rebuilt so the attachment's renderers also count toward visibility.
        m_renderers = gameObject.GetComponentsInChildren<Renderer>();
    }

    public void NullAttachment()
    {
        m_attachment = null;
    }

    private void RemoveAttachment()
    {
        // Each child actor that is spawned or carries a Bonus or Monkey component is despawned
        // along with the platform.
        List<Actor> children = SharedData.GetAllChildActors(gameObject.transform, false);

        foreach (Actor child in children)
        {
            Bonus bonus = child.GetComponent<Bonus>();
            Monkey monkey = child.GetComponent<Monkey>();

            if (child.Spawned || bonus != null || monkey != null)
            {
                child.Despawn();
            }
        }

        m_attachment = null;
    }
    
    public override void Despawn()
    {
        base.Despawn();

        SharedData.Despawn(gameObject.transform, "Platforms");
    }
    
    public override void OnDespawned()
    {
        base.OnDespawned();
        RemoveAttachment();

        // The Moveable is destroyed, so a later spawn needs a new one added.
        if (Moveable != null)
        {
            Destroy(Moveable);        
        }
        
        Core.GameManager.ObjectManager.LevelManager.ResetPlatform(this);
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
        m_jumpedOn = false;
        m_renderers = gameObject.GetComponentsInChildren<Renderer>();
    }
}
