/*
 * Enemy that appears through a portal effect when it first becomes visible, damages the player
 * once per overlap, and can fire projectiles sideways on a repeating timer. Heartbeat despawns it
 * once it is off-screen below y zero and waits while a spawn-in clip plays. After that it handles,
 * in order, the portal, the idle sound, the shoot indicator, the contact check and the shot
 * countdown. SetCanShoot arms the timer and picks a random first direction, and each shot flips
 * that direction, so shots alternate sides. Animations are picked at random from lists on the
 * shared enemy data holder.
 */
using UnityEngine;
using System;

public class Enemy : CollidingActor
{
    /// <summary>
    /// Contact damage is fixed at 100 for each new overlap.
    /// </summary>
    private float m_damage = 100f;

    private float m_shootTimer;
    private float m_shootTime;
    private float m_projectileSpeed;
    private bool m_shootRight;

    private Rect m_rect;

    public GameObject m_projectile;

    public GameObject m_canShootNotification;
    private bool m_attack;

    public GameObject m_portalIn;
    private Transform m_spawnedPortalIn;
    private bool m_portingIn;

    private AudioObject m_audioIdle;
    private AudioObject m_movingAudio;

    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// Passing false leaves the current timer values unchanged; OnDespawned is what zeroes them.
    /// </summary>
    public void SetCanShoot(bool InCanShoot, float InShootTimer, float InProjectileSpeed)
    {
        if (InCanShoot)
        {
            m_shootTime = InShootTimer;
            m_shootTimer = m_shootTime;
            m_projectileSpeed = InProjectileSpeed;

            // A roll of 50 or less starts shooting to the right; anything higher starts to the
            // left.
            float dirRoll = SharedData.Randomize(100f);
            m_shootRight = dirRoll <= 50f;

            PlayLook();
        }
    }

    private void PortalIn()
    {
        // The portal effect is spawned at the enemy, briefly parented to it to zero its local
        // offset, then unparented; Heartbeat keeps moving it to the enemy's position afterward.
        Transform portaledIn = SharedData.Spawn(m_portalIn.transform, gameObject.transform.position, m_portalIn.transform.rotation, "Enemies");
        portaledIn.parent = gameObject.transform;
        portaledIn.localPosition = SharedData.Zero;
        portaledIn.parent = null;
        m_spawnedPortalIn = portaledIn;

        PlayPortalIn();

        // After the spawn-in clip, an armed enemy queues its look loop and any other enemy queues
        // an idle loop.
        if (m_shootTimer > 0f)
            PlayLook(true);
        else
            PlayIdle(true);

        // This is set once per spawn, so the portal plays only on the first visible frame until
        // OnDespawned clears it.
        m_portingIn = true;

        m_movingAudio = SharedData.PlayAudio("Phantom Intro");
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        bool isVisible = SharedData.IsVisible(m_renderers);
        // isBusy starts false, so visibility alone decides whether the spawn-in clips are checked.
        bool isBusy = false;

        if (m_spawnedPortalIn != null) { m_spawnedPortalIn.position = gameObject.transform.position; }

        // While any spawn-in clip is playing, the rest of Heartbeat is skipped, so the enemy
        // neither attacks nor counts down its shot.
        if (!isBusy && isVisible)
        {
            for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderEnemy.m_animSpawnIn.Count; i++)
            {
                string anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animSpawnIn[i];
                if(AnimComponent.IsPlaying(anim))
                {
                    isBusy = true;
                    break;
                }
            }
        }

        if(!isVisible)
        {
            // An enemy is removed only when it is both off-screen and below y zero; an off-screen
            // enemy above that keeps its state but does nothing further this frame.
            if(gameObject.transform.position.y < 0f)
            {
                Despawn();
                return;
            }
        }

        if(isBusy) { return; }

        if(isVisible && !m_portingIn)
        {
            PortalIn();
        }

        if(isVisible && m_audioIdle == null)
        {
            // The electric idle sound marks an enemy that was armed to shoot, judged by
            // m_shootTime rather than by the running countdown.
            if(m_shootTime > 0f)
            {
                m_audioIdle = SharedData.PlayAudio("phntmIdleElectric");
            }
            else
            {
                m_audioIdle = SharedData.PlayAudio("phntmIdle");
            }
        }
        
        if(!isVisible || !Core.GameManager.ObjectManager.Player.Alive) { return; }

        // The shoot indicator is shown only while a countdown is running.
        SharedData.SetActive(m_canShootNotification, m_shootTimer > 0f);

        bool inv = Core.GameManager.ObjectManager.Player.Invincible;
        // Invincibility skips the overlap test and sends the code to the else branch, which
        // re-arms m_attack, so damage can land again after invincibility ends even if the player
        // never left the box.
        bool overlap = !inv && SharedData.IntersectRect(Core.GameManager.ObjectManager.Player.CollisionRect, CollisionRect);
        
        if (overlap)
        {
            if(!m_attack && !inv)
            {
                // m_attack limits damage to one hit per continuous overlap.
                Core.GameManager.ObjectManager.Player.SustainDamage(m_damage, Actor_Player.EDamageType.ENEMY);

                PlayAttack();

                m_attack = true;
            }
        }
        else
        {
            if(m_attack)
            {
                m_attack = false;
            }
        }

        if (m_shootTimer > 0f)
        {
            m_shootTimer -= Time.deltaTime;
            if(m_shootTimer <= 0f)
            {
                Transform projectile = SharedData.Spawn(m_projectile.transform, gameObject.transform.position, SharedData.Identity, "Enemies");
                Enemy_Projectile proj = projectile.gameObject.GetComponent<Enemy_Projectile>();
                // The log reports a projectile that still carries a Moveable from an earlier use;
                // a new one is added either way and placed at the enemy's position.
                if (proj.Moveable != null) { Debug.Log(""+ gameObject.name + " already has moveable component"); }
                proj.Moveable = proj.gameObject.AddComponent<Moveable>();
                proj.Moveable.InitValues(gameObject.transform.position.x, gameObject.transform.position.y, true);
                proj.m_projectileSpeed = m_projectileSpeed;
                if (m_shootRight)
                {
                    proj.SetDirection(Enemy_Projectile.EDirection.RIGHT);
                }
                else
                {
                    proj.SetDirection(Enemy_Projectile.EDirection.LEFT);
                }

                SharedData.PlayAudio("Phantom Fire");

                // Flipping the direction and resetting the timer produces alternating shots; with
                // a shoot time of 2, the enemy fires right, left, right at two-second intervals.
                m_shootRight = !m_shootRight;
                m_shootTimer = m_shootTime;

                PlayLook();
            }
        }
    }

    /// <summary>
    /// Play replaces the current clip, while PlayQueued waits for it to finish; PortalIn relies on
    /// the queued form so the spawn-in clip is not cut off.
    /// </summary>
    private void PlayLook(bool InQueue = false)
    {
        string anim = string.Empty;
        // Shooting right plays a clip from the left-look list, and shooting left plays one from
        // the right-look list.
        if (m_shootRight)
        {
            anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animLookL.RandomString();
        }
        else
        {
            anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animLookR.RandomString();
        }
        AnimComponent[anim].wrapMode = WrapMode.Loop;
        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    private void PlayIdle(bool InQueue = false)
    {
        string anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animIdle.RandomString();
        AnimComponent[anim].wrapMode = WrapMode.Loop;
        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    private void PlayPortalIn(bool InQueue = false)
    {
        string anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animSpawnIn.RandomString();
        AnimComponent[anim].wrapMode = WrapMode.Once;
        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    private void PlayHit(bool InQueue = false)
    {
        string anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animHit.RandomString();
        AnimComponent[anim].wrapMode = WrapMode.Once;
        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
    }

    private void PlayAttack(bool InQueue = false)
    {
        string anim = Core.GameManager.ObjectManager.DataHolderEnemy.m_animAttack.RandomString();
        AnimComponent[anim].wrapMode = WrapMode.Once;
        if (InQueue)
        {
            AnimComponent.PlayQueued(anim);
        }
        else
        {
            AnimComponent.Play(anim);
        }
        // An idle loop is queued after the one-shot attack clip so the enemy settles back to idle.
        PlayIdle(true);
    }

    public override void OnSpawned()
    {
        base.OnSpawned();

        m_movingAudio = null;
        m_audioIdle = null;
        // Clearing these references lets the next Heartbeat start fresh sounds and stops it
        // tracking a portal left over from the previous spawn.
        m_spawnedPortalIn = null;
    }

    public override void Despawn()
    {
        base.Despawn();

        SharedData.Despawn(gameObject.transform, "Enemies");
    }

    public override void OnDespawned()
    {
        base.OnDespawned();

        if (Moveable != null) { UnityEngine.Object.Destroy(Moveable); }

        m_attack = false;
        m_portingIn = false;

        // Zeroing the timers disarms shooting, so a reused enemy stays unarmed until SetCanShoot
        // is called again.
        m_shootTimer = 0f;
        m_shootTime = 0f;
        m_projectileSpeed = 0f;

        if (m_movingAudio != null)
        {
            // Both sounds fade over 0.15 seconds and then stop instead of cutting off abruptly.
            m_movingAudio.stopAfterFadeOut = true;
            m_movingAudio.FadeOut(0.15f);
        }
        
        if (m_audioIdle != null)
        {
            m_audioIdle.stopAfterFadeOut = true;
            m_audioIdle.FadeOut(0.15f);
        }
    }
}
