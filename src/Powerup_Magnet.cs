/*
 * Magnet powerup that, once used and while the player lives, adds a magnet to the player and
 * starts its loop sound on the first Heartbeat, counts Lifetime down to reset the player's magnet,
 * and pulls on-screen gems within m_range toward the player. OnDestroy calls MoveToPlayer with
 * false on gems still moving and, if the magnet started, plays the stop sound and fades the loop.
 */
using UnityEngine;

public class Powerup_Magnet : Powerup
{
    public float Lifetime;

    private bool m_isUsed;
    
    public float m_suckSpeed = 5f;
    public float m_range = 2f;

    public override void Heartbeat()
    {
        base.Heartbeat();
        
        if (!m_used || Core.GameManager.ObjectManager.Player.Alive == false)
        {
            return;
        }

        if (m_isUsed == false)
        {
            Core.GameManager.ObjectManager.Player.AddMagnets();
            SharedData.PlayAudio("Boost Magnet Loop");
            m_isUsed = true;
        }

        // A Lifetime of 0 or less from the start never triggers ResetMagnet here.
        if (Lifetime > 0)
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime <= 0f)
            {
                Core.GameManager.ObjectManager.Player.ResetMagnet();
            }
        }
        
        for (int i = 0; i < Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Count; ++i)
        {
            Bonus_Gem gem = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen[i];
            float dist = Vector3.Distance(gameObject.transform.position, gem.transform.position);

            // Gems already moving are skipped, so the pull is applied once per gem.
            if (dist <= m_range && !gem.MovingToPlayer)
            {
                gem.MoveToPlayer(true, m_suckSpeed);
            }
        }
    }

    public override void Use()
    {
        base.Use();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        for (int i = 0; i < Core.GameManager.ObjectManager.LevelManager.GemsOnScreen.Count; ++i)
        {
            Bonus_Gem gem = Core.GameManager.ObjectManager.LevelManager.GemsOnScreen[i];
            if (gem.MovingToPlayer)
            {
                gem.MoveToPlayer(false, 5f);
            }
        }

        if (m_isUsed)
        {
            SharedData.PlayAudio("boost magnet stop");
            SharedData.StopAudio("Boost Magnet Loop", 0.25f);
        }
    }
}
