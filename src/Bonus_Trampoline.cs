/*
 * Trampoline that works like the spring pad and reacts only when the player lands on it while
 * falling. It applies the trampoline jump type and reports a trampoline use to the player.
 */
using UnityEngine;

public class Bonus_Trampoline : Bonus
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

    public override void LandOn()
    {
        base.LandOn();

        AnimComponent.Play(m_animJump);
        AnimComponent.CrossFadeQueued(m_animIdle);

        // The order matches the other launching bonuses: reset momentum, set the jump, then report
        // the bonus as used.
        Core.GameManager.ObjectManager.Player.ExternalResetMomentum();
        Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.TRAMPOLINE, m_jumpMultiplier, m_jumpAccelMultiplier, true);
        Core.GameManager.ObjectManager.LevelManager.BonusUsed(m_id);

        Core.GameManager.ObjectManager.Player.AddTrampolines();
    }
}
