/*
 * Holder that carries a Bonus_Gem from a monkey's hand to the player. InitGem stores the gem's
 * nonzero width and height and sets both to zero; Throw restores them and marks the holder thrown,
 * after which Heartbeat keeps sending the gem toward the player. The gem is despawned when the
 * 7-second lifetime ends or it leaves view, and the holder destroys itself once the gem is gone or
 * inactive.
 */
using UnityEngine;

public class Monkey_Gem : CollidingActor
{
    private float m_lifetime = 7f;

    public float m_throwSpeed = 5f;
    public Bonus_Gem m_gemAttached;
    
    private float m_priorWidth;
    private float m_priorHeight;
    
    private bool m_renderersSet;
    private bool m_thrown;

    public override void Initialize()
    {
        base.Initialize();
    }
    
    public override void Heartbeat()
    {
        base.Heartbeat();

        // Gathered on the first Heartbeat after a gem is attached, so the list includes the gem's
        // model parented below.
        if (m_renderersSet == false && m_gemAttached != null)
        {
            m_renderers = gameObject.GetComponentsInChildren<Renderer>();
            m_renderersSet = true;
        }

        if (m_thrown && !m_gemAttached.MovingToPlayer)
        {
            m_gemAttached.MoveToPlayer(true, m_throwSpeed);
        }

        if (m_lifetime > 0f)
        {
            m_lifetime -= Time.deltaTime;
            if (m_lifetime <= 0.0f || SharedData.IsVisible(m_renderers) == false)
            {
                m_gemAttached.Despawn();
            }
        }

        if (m_gemAttached == null || m_gemAttached.gameObject.activeInHierarchy == false)
        {
            Destroy(gameObject);
        }
    }

    public void InitGem()
    {
        // A zero size keeps the earlier stored value.
        if (m_gemAttached.m_width != 0f)
        {
            m_priorWidth = m_gemAttached.m_width;
        }

        if (m_gemAttached.m_height != 0f)
        {
            m_priorHeight = m_gemAttached.m_height;
        }

        m_gemAttached.SetWidth(0f);
        m_gemAttached.SetHeight(0f);
    }

    public override void OnSpawned()
    {
        base.OnSpawned();
        m_thrown = false;
    }

    public void Throw()
    {
        m_gemAttached.SetWidth(m_priorWidth);
        m_gemAttached.SetHeight(m_priorHeight);
        m_thrown = true;
    }
}
