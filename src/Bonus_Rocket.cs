/*
 * Rocket that the player rides. On first contact it replaces any bonus the player already carries,
 * parents itself to the player, spawns launch and loop effects at its effect anchor, applies a
 * rocket jump and registers itself as the player's attached bonus. While attached, Heartbeat tilts
 * the rocket from the device's sideways acceleration. Fall is the way off: it reactivates the
 * player at the rocket's position, despawns the rocket, destroys both effects and swaps the loop
 * sound for a stop sound. OnSpawned rewinds the animations and rotations so a pooled rocket starts
 * upright.
 */
using UnityEngine;
using System;

public class Bonus_Rocket : Bonus
{
    public GameObject m_prefabLoopFX;
    public GameObject m_prefabLaunchFX;

    private GameObject m_spawnedLoopFX;
    private GameObject m_spawnedLaunchFX;

    private bool m_playerAttached = false;

    private Transform m_fxAttach;

    public string m_animIdle;
    public string m_animMove;

    private Vector3 m_desiredEuler;

    public override void Initialize()
    {
        base.Initialize();

        // The child named fx_attach is optional; CollidingEnter falls back to the rocket's own
        // transform when it is missing.
        m_fxAttach = gameObject.transform.FindChildByName("fx_attach", false);
        AnimComponent.Play(m_animIdle);
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (m_playerAttached)
        {
            float horizontalTilt = Input.acceleration.x;

            // Tilt maps to roll: an acceleration x of 0.5 gives a target of -22.5 degrees around
            // z, and the rotation eases toward that target by five times the frame time each
            // frame.
            m_desiredEuler.z = -horizontalTilt * 45f;
            Quaternion lerpToEuler = Quaternion.Euler(m_desiredEuler);
            gameObject.transform.rotation = Quaternion.Lerp(gameObject.transform.rotation, lerpToEuler, Time.deltaTime * 5f);
        }
    }

    public override void CollidingEnter()
    {
        base.CollidingEnter();

        if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag) { return; }

        // m_playerAttached makes the attach sequence run once per spawn, so later contacts during
        // the same ride do nothing.
        if (!m_playerAttached)
        {
            if (Core.GameManager.ObjectManager.Player.AttachedBonus != null)
            {
                Core.GameManager.ObjectManager.Player.AttachedBonus.Fall();
                Core.GameManager.ObjectManager.Player.AttachedBonus = null;
            }

            // Unlike the cannon, which carries the player, here the player carries the rocket from
            // this point on.
            gameObject.transform.parent = Core.GameManager.ObjectManager.Player.transform;
            gameObject.transform.localPosition = SharedData.Zero;

            Core.GameManager.ObjectManager.Player.SetActivePlayer(false, true);

            Transform fxAttach = gameObject.transform;
            if (m_fxAttach != null) { fxAttach = m_fxAttach; }
            
            m_spawnedLaunchFX = (GameObject)SharedData.Instance(m_prefabLaunchFX);
            m_spawnedLaunchFX.transform.parent = fxAttach;
            m_spawnedLaunchFX.transform.SetLayer(gameObject.layer);
            m_spawnedLaunchFX.transform.localPosition = SharedData.Zero;
            m_spawnedLaunchFX.transform.localRotation = SharedData.Identity;

            m_spawnedLoopFX = (GameObject)SharedData.Instance(m_prefabLoopFX);
            m_spawnedLoopFX.transform.parent = fxAttach;
            m_spawnedLoopFX.transform.SetLayer(gameObject.layer);
            m_spawnedLoopFX.transform.localPosition = SharedData.Zero;
            // The loop effect takes the prefab's own rotation as its local rotation, while the
            // launch effect is aligned with the anchor.
            m_spawnedLoopFX.transform.localRotation = m_prefabLoopFX.transform.rotation;
            
            Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
            Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.ROCKET, m_jumpMultiplier, m_jumpAccelMultiplier, true);
            Core.GameManager.ObjectManager.Player.AttachedBonus = this;
            m_platformParent.NullAttachment();

            AnimComponent.Play(m_animMove);

            Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

            Core.GameManager.ObjectManager.Player.AddRockets();

            SharedData.PlayAudio("rocketShipStart");
            SharedData.PlayAudio("rocketShipLp");

            m_playerAttached = true;
        }
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        if(AnimComponent != null)
        {
            AnimComponent[m_animIdle].time = 0f;
            AnimComponent[m_animMove].time = 0f;
            AnimComponent.Play(m_animIdle);
        }

        m_desiredEuler = SharedData.Zero;
        gameObject.transform.rotation = SharedData.Identity;
        m_spawnedModel.transform.rotation = SharedData.Identity;

        m_playerAttached = false;
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        m_playerAttached = false;
    }

    public override void Fall()
    {
        base.Fall();

        // The player is placed at the rocket's x and y before the rocket despawns, so the player
        // continues from where the ride ended.
        Core.GameManager.ObjectManager.Player.SetActivePlayer(true, true);
        Core.GameManager.ObjectManager.Player.UpdateX(gameObject.transform.position.x);
        Core.GameManager.ObjectManager.Player.UpdateY(gameObject.transform.position.y);

        Despawn();
        Core.GameManager.ObjectManager.Player.AttachedBonus = null;
        // Both effects are parented under the rocket's anchor, so they are destroyed here
        // explicitly along with the rocket's exit.
        UnityEngine.Object.Destroy(m_spawnedLoopFX);
        UnityEngine.Object.Destroy(m_spawnedLaunchFX);

        SharedData.StopAudio("rocketShipLp", 0.25f);
        SharedData.PlayAudio("rocketShipStop");
    }
}
