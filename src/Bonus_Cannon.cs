/*
 * Cannon that captures the player, swings its barrel up over a fixed delay and then fires the
 * player upward. On enter it drops any bonus the player was riding, parents the player to the
 * cannon and deactivates it. Heartbeat then turns the rotator toward m_lerpTo while m_lerpTimer
 * counts down, and when it reaches zero it spawns the shoot effect, releases the player and
 * applies a cannon jump. OnSpawned resets the barrel angle, the attachment flag and the timer so a
 * pooled cannon can fire again.
 */
using UnityEngine;

public class Bonus_Cannon : Bonus
{
    public Transform m_rotator;
    public string m_rotatorName;

    public GameObject m_prefabShootFX;

    private bool m_playerAttached = false;

    /// <summary>
    /// m_lerpTimer counts down from m_lerpTime, so with both at 1.5 the cannon fires about 1.5
    /// seconds after the player is captured.
    /// </summary>
    private float m_lerpTimer = 1.5f;
    private float m_lerpTime = 1.5f;
    private Vector3 m_lerpTo = new Vector3(0.0f, 0.0f, 0.0f);
    private Vector3 m_lerpFrom = new Vector3(270f, 0.0f, 0.0f);

    public override void Awake()
    {
        base.Awake();

        m_rotator = m_spawnedModel.transform.FindChildByName(m_rotatorName, true);
        m_rotator.localEulerAngles = m_lerpFrom;
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (m_playerAttached && m_lerpTimer > 0f)
        {
            Quaternion lerpToEuler = Quaternion.Euler(m_lerpTo);
            // The interpolation factor is the frame time rather than the elapsed fraction, so the
            // barrel eases toward the target each frame and may not reach it exactly when the
            // timer runs out.
            m_rotator.rotation = Quaternion.Lerp(m_rotator.rotation, lerpToEuler, Time.deltaTime);

            m_lerpTimer -= Time.deltaTime;
            // After this point the timer stays at or below zero, so the outer check blocks any
            // second shot until OnSpawned resets it.
            if (m_lerpTimer <= 0f)
            {
                GameObject spawned = (GameObject)SharedData.Instance(m_prefabShootFX);
                spawned.transform.parent = gameObject.transform;
                spawned.transform.SetLayer(gameObject.layer);
                spawned.transform.localPosition = SharedData.Zero;
                spawned.transform.localRotation = SharedData.Identity;

                // The player is detached first, then lined up with the cannon's horizontal
                // position and given a level rotation before it is reactivated and launched.
                Core.GameManager.ObjectManager.Player.transform.parent = null;
                Core.GameManager.ObjectManager.Player.UpdateX(gameObject.transform.position.x);
                Core.GameManager.ObjectManager.Player.transform.rotation = SharedData.Identity;
                Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
                Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.CANNON, m_jumpMultiplier, m_jumpAccelMultiplier, true);

                AudioController.Play("Bonus Cannon - Fire");

                Core.GameManager.ObjectManager.Player.AddCannons();
            }
        }
    }

    public override void CollidingEnter()
    {
        base.CollidingEnter();

        // An invincible player who cannot jump passes through without being captured.
        if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag) { return; }
        // Only one bonus carries the player at a time, so whatever bonus is already attached is
        // made to fall before the cannon takes over.
        if (Core.GameManager.ObjectManager.Player.AttachedBonus != null)
        {
            Core.GameManager.ObjectManager.Player.AttachedBonus.Fall();
            Core.GameManager.ObjectManager.Player.AttachedBonus = null;
        }
        Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
        Core.GameManager.ObjectManager.Player.SetActivePlayer(false, false);
        // Parenting the player at zero local offset and identity rotation keeps it inside the
        // barrel while the barrel turns.
        Core.GameManager.ObjectManager.Player.transform.parent = gameObject.transform;
        Core.GameManager.ObjectManager.Player.transform.localPosition = SharedData.Zero;
        Core.GameManager.ObjectManager.Player.transform.localRotation = SharedData.Identity;
        m_playerAttached = true;
        Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

        AudioController.Play("Bonus Cannon - Servo");
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        m_rotator.localEulerAngles = m_lerpFrom;
        m_playerAttached = false;
        m_lerpTimer = m_lerpTime;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        m_rotator.localEulerAngles = m_lerpFrom;
    }

    public override void Fall()
    {
        base.Fall();

        Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
        Despawn();
        Core.GameManager.ObjectManager.Player.AttachedBonus = null;
    }
}
