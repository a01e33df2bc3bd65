/*
 * Base for pickups and jump props that react when the player's collision rectangle overlaps their
 * own. Each Heartbeat it compares the two rectangles and turns the result into enter, stay and
 * exit calls, using m_colliding so that enter and exit each fire once per contact. Enter and stay
 * both go through Landing, which calls LandOn at most once per contact and only while the player
 * is falling; exit re-arms it. Spawning and despawning keep the level manager's on-screen bonus
 * list in step with the pooled instance.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Bonus : CollidingActor
{
    public enum EType
    {
        SPRING,
        FAN,
        TRAMPOLINE,
        CANNON,
        ROCKET
    }

    private bool m_colliding = false;
    private bool m_landing = false;

    public int m_id;
    public int m_jumpMultiplier;
    public float m_jumpAccelMultiplier = 1f;

    public Bonus.EType m_type;

    public Platform m_platformParent;
    public Vector3 m_posOffset;
    public Vector3 m_rotOffset;

    public override void Heartbeat()
    {
        base.Heartbeat();

        // While the player's health is zero or below, no callbacks run and m_colliding keeps
        // whatever value it had.
        if (Core.GameManager.ObjectManager.Player.Health <= 0f) { return; }

        bool isColliding = SharedData.IntersectRect(Core.GameManager.ObjectManager.Player.CollisionRect, CollisionRect);

        if (isColliding)
        {
            if (!m_colliding)
            {
                CollidingEnter();
                m_colliding = true;
            }

            CollidingStay();
        }
        else
        {
            if (m_colliding)
            {
                CollidingExit();
                m_colliding = false;
            }
        }
    }

    private void Landing()
    {
        if (!m_landing && Core.GameManager.ObjectManager.Player.Falling)
        {
            LandOn();
            m_landing = true;
        }
    }

    public virtual void CollidingStay() { Landing(); }

    public virtual void CollidingEnter() { Landing(); }

    public virtual void CollidingExit() { m_landing = false; }

    public virtual void LandOn() { }

    public virtual void Fall() { }

    public override void OnSpawned()
    {
        base.OnSpawned();

        Core.GameManager.ObjectManager.LevelManager.BonusesOnScreen.Add(this);
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (Moveable != null) { UnityEngine.Object.Destroy(Moveable); }
        // Clearing both flags means a reused pooled instance starts its next contact with a fresh
        // enter and can land again.
        m_colliding = false;
        m_landing = false;

        Core.GameManager.ObjectManager.LevelManager.BonusesOnScreen.Remove(this);
    }

    public override void Despawn()
    {
        base.Despawn();

        SharedData.Despawn(gameObject.transform, "Pickups");
    }
}
