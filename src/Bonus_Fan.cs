/*
 * Fan that spins its blades every frame, starts a fan loop sound once it is visible, and on first
 * contact resets the player's momentum and applies a fan jump. Despawning fades the loop out and
 * clears the reference, so the next spawn can start it again.
 */
using UnityEngine;

public class Bonus_Fan : Bonus
{
    public Transform m_blades;
    public string m_bladesRotator;

    private float m_bladeSpeed = 750f;

    private bool m_audioPlayed = false;
    private AudioObject m_movingAudio = null;

    public override void Initialize()
    {
        base.Initialize();
        m_blades = gameObject.transform.FindChildByName(m_bladesRotator, false);
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        // At 750 degrees per second around the local up axis, the blades make a little over two
        // turns each second.
        m_blades.Rotate(Vector3.up * Time.deltaTime * m_bladeSpeed);

        // The fan loop starts the first time the fan is seen after each spawn; despawning clears
        // the reference.
        if (m_movingAudio == null)
        {
            if (SharedData.IsVisible(m_renderers))
            {
                m_movingAudio = SharedData.PlayAudio("Fan");
            }
        }
    }

    public override void CollidingEnter()
    {
        base.CollidingEnter();

        // The fan acts in CollidingEnter rather than LandOn, so it launches the player whether or
        // not they are falling.
        if (Core.GameManager.ObjectManager.Player.Invincible && !Core.GameManager.ObjectManager.Player.CanJumpFlag) { return; }

        Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
        Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.FAN, m_jumpMultiplier, m_jumpAccelMultiplier, true);
        Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

        Core.GameManager.ObjectManager.Player.AddFans();
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (m_movingAudio != null) { m_movingAudio.FadeOut(1f); }
        m_movingAudio = null;
    }
}
