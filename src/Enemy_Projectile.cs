/*
 * Projectile that moves in one of four directions through its Moveable coordinates. It damages a
 * non-invincible player on contact and then despawns, or despawns by itself when its three-second
 * life runs out. The shooter adds its Moveable and Despawn removes it, so each flight gets a fresh
 * one.
 */
using UnityEngine;
using System;

public class Enemy_Projectile : CollidingActor
{
    public enum EDirection
    {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    private EDirection m_direction;

    public float m_damage = 100f;
    public float m_projectileSpeed = 3f;
    private Vector3 m_dir;

    private float m_lifeTime = 3f;

    public GameObject m_fxEndEvent;

    public override void OnSpawned()
    {
        base.OnSpawned();

        // The lifetime is restored here because a pooled projectile would otherwise keep the value
        // left over from its previous flight.
        m_lifeTime = 3f;
    }

    public void SetDirection(EDirection InDirection)
    {
        m_direction = InDirection;
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // A projectile with no direction does not move, check for hits or age.
        if (m_direction == EDirection.NONE) { return; }

        switch(m_direction)
        {
            case EDirection.UP:
            {
                // At the default speed of 3, a projectile travels about 3 units per second, or
                // about 9 units over its lifetime.
                Moveable.CoordY += m_projectileSpeed * Time.deltaTime;
                break;
            }
            case EDirection.DOWN:
            {
                Moveable.CoordY -= m_projectileSpeed * Time.deltaTime;
                break;
            }
            case EDirection.LEFT:
            {
                Moveable.CoordX -= m_projectileSpeed * Time.deltaTime;
                break;
            }
            case EDirection.RIGHT:
            {
                Moveable.CoordX += m_projectileSpeed * Time.deltaTime;
                break;
            }
        }

        bool inv = Core.GameManager.ObjectManager.Player.Invincible;
        bool overlap = !inv && SharedData.IntersectRect(Core.GameManager.ObjectManager.Player.CollisionRect, CollisionRect);
        // A hit ends the projectile immediately with its sound and end effect, and the lifetime is
        // not counted down on that frame.
        if (overlap)
        {
            Core.GameManager.ObjectManager.Player.SustainDamage(m_damage, Actor_Player.EDamageType.PROJECTILE);

            SharedData.PlayAudio("Phantom Projectile Hit");
            SharedData.Instance(m_fxEndEvent, gameObject.transform.position, SharedData.Identity);

            Despawn();
        }
        else if(m_lifeTime > 0f)
        {
            m_lifeTime -= Time.deltaTime;
            if(m_lifeTime <= 0f)
            {
                Despawn();
            }
        }
    }

    public override void Despawn()
    {
        base.Despawn();

        // The Moveable is looked up and destroyed here so the next shooter can attach a new one.
        Moveable moveable = gameObject.GetComponent<Moveable>();
        if(moveable != null)
        {
            UnityEngine.Object.Destroy(moveable);
        }

        SharedData.Despawn(gameObject.transform, "Enemies");
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
    }
}
