/*
 * Shield powerup that, on the first Heartbeat after Use with the player alive, adds a shield and
 * plays the sound chosen by the shop item's index, then counts Lifetime down and resets the
 * player's shield at zero.
 */
using UnityEngine;

public class Powerup_Shield : Powerup
{
    public float Lifetime;

    private bool m_isUsed;

    public override void Heartbeat()
    {
        base.Heartbeat();

        if (!m_used || Core.GameManager.ObjectManager.Player.Alive == false)
        {
            return;
        }

        if (m_isUsed == false)
        {
            // Player will begin to ignore punishment for lifetime seconds.
            Core.GameManager.ObjectManager.Player.AddShields();
            SharedData.PlayAudio("Boost Shield " + ShopData.m_index.ToString());
            m_isUsed = true;
        }

        if (Lifetime > 0)
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime <= 0f)
            {
                Core.GameManager.ObjectManager.Player.ResetShield();
            }
        }
    }
}
