using UnityEngine;

public class Powerup_Jetpack : Powerup
{
    public int m_multiplier = 20;
    public float m_accelMultiplier = 2;

    public override void Heartbeat()
    {
        base.Heartbeat();

        // Players jetpack powers are used on the player. Check if player is falling (Removes jetpack).
        if (!m_used)
        {
            return;
        }

        // Falling ends the jetpack. This runs on every falling frame while the boost exists.
        if (Core.GameManager.ObjectManager.Player.Falling)
        {
            SharedData.StopAudio("rocketPackLp", 0.25f);
            SharedData.PlayAudio("rocketPackStop");

            Core.GameManager.ObjectManager.Player.ResetJetpack();
        }
    }

    public override void Use()
    {
        base.Use();

        // Player sets the jumping type, multiplier, acceleration multiplier & falling flag.
        Core.GameManager.ObjectManager.Player.SetJump(Actor_Player.Jump.JETPACK, m_multiplier, m_accelMultiplier, true);
        // SetJump must come before AddJetpacks. The final true is the falling flag named in the
        // comment above.
        Core.GameManager.ObjectManager.Player.AddJetpacks();

        // The start sound and the loop are started together; Heartbeat stops the loop.
        SharedData.PlayAudio("rocketPackStart");
        SharedData.PlayAudio("rocketPackLp");
    }
}
