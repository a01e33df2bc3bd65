/*
 * Spring pad that loops an idle animation. When the player lands on it while falling, it plays its
 * jump animation once, blends back to idle, and launches the player with a spring jump.
 */
using UnityEngine;

public class Bonus_Spring : Bonus
{
    public string m_animIdle;
    public string m_animJump;

    public override void Initialize()
    {
        base.Initialize();

        AnimComponent[m_animIdle].wrapMode = WrapMode.Loop;
        AnimComponent[m_animJump].wrapMode = WrapMode.Once;
        AnimComponent.Play(m_animIdle);
    }

    public override void Heartbeat()
    {
        base.Heartbeat();
    }

    public override void LandOn()
    {
        base.LandOn();

        AnimComponent.Play(m_animJump);
        // CrossFadeQueued starts the blend to idle after the jump clip ends, which works because
        // that clip is set to play once.
        AnimComponent.CrossFadeQueued(m_animIdle);

        Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
        Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.SPRING, m_jumpMultiplier, m_jumpAccelMultiplier, true);
        Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

        Core.GameManager.ObjectManager.Player.AddSprings();
    }
}
