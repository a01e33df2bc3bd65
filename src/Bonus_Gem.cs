/*
 * Collectible gem that adds its value to the level's gem count and the stat manager when the
 * player touches it, then despawns. MoveToPlayer can pull a gem toward the player: it detaches the
 * gem from its platform, then moves it forward along its facing while re-aiming at the player
 * every frame. Spawning and despawning register the gem in the level's on-screen gem list and
 * restore its collision size.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System.Collections.Generic;

public class Bonus_Gem : Bonus
{
    public enum EType
    {
        RED,
        BLUE,
        GREEN,
        PURPLE,
        GOLD
    }

    public GameObject m_fx;
    public GameObject m_fxTrail;
    public GameObject m_fxPickedUp;
    public string m_audio;
    public int m_value;

    private bool m_isMovingToPlayer = false;
    public bool MovingToPlayer
    {
        get
        {
            return m_isMovingToPlayer;
        }
    }

    private float m_suckSpeed = 5f;

    private float m_initWidth;
    private float m_initHeight;

    public override void Initialize()
    {
        base.Initialize();

        // The starting collision size is fixed at one by one instead of being read from the width
        // and height fields, and OnDespawned restores it.
        m_initWidth = 1f;
        m_initHeight = 1f;

        m_isMovingToPlayer = false;
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (m_isMovingToPlayer)
        {
            // Moving along local forward and then turning with LookAt steers the gem toward the
            // player; at the default speed of 5 it covers about 5 units per second.
            gameObject.transform.Translate(Vector3.forward * Time.deltaTime * m_suckSpeed);
            gameObject.transform.LookAt(Core.GameManager.ObjectManager.Player.transform.position);
        }

        m_spawnedModel.transform.Rotate(Vector3.up * Time.deltaTime * 150f);
    }

    public void MoveToPlayer(bool InMoveToPlayer, float InSuckSpeed = 5f)
    {
        if (InMoveToPlayer)
        {
            // Detaching from both the platform and the parent transform lets the gem move freely
            // in world space.
            if (m_platformParent != null)
            {
                m_platformParent.NullAttachment();
                m_platformParent = null;
            }

            if (gameObject.transform.parent != null)
            {
                gameObject.transform.parent = null;
            }
        }
        else
        {
            // Passing false despawns the gem instead of leaving it where it is.
            Despawn();
        }

        m_suckSpeed = InSuckSpeed;

        m_isMovingToPlayer = InMoveToPlayer;
    }

    public override void CollidingEnter()
    {
        base.CollidingEnter();

        SharedData.PlayAudio(m_audio);

        Core.GameManager.ObjectManager.LevelManager.GemsGained += m_value;
        Core.StatManager.ExternalAddGems(m_value);

        Despawn();
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        m_isMovingToPlayer = false;

        Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Add(this);
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Remove(this);

        SetWidth(m_initWidth);
        SetHeight(m_initHeight);
    }
}
