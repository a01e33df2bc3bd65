/*
 * Effect actor that despawns itself after a countdown: OnSpawned sets the delay to the particle
 * system's duration, or 3 seconds without one, and each Heartbeat subtracts frame time until
 * Despawn runs.
 */
using UnityEngine;

public class FX_Portal : Actor
{
    public ParticleSystem m_ParticleSystem;
    private float m_delayToDeath;

    public override void OnSpawned()
    {
        base.OnSpawned();
        if (m_ParticleSystem != null)
        {
            m_delayToDeath = m_ParticleSystem.duration;
        }
        else
        {
            m_delayToDeath = 3.0f; // Default delay if no particle system is assigned
        }
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // Once the delay has gone negative, the countdown stops.
        if (m_delayToDeath >= 0f)
        {
            m_delayToDeath -= Time.deltaTime;
            if (m_delayToDeath <= 0f)
            {
                Despawn();
            }
        }
    }
    
    public override void Despawn()
    {
        base.Despawn();
        
        SharedData.Despawn(gameObject.transform, "Enemies");
    }
}
