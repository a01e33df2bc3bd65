/*
 * Monkey that throws gems at a nearby player. On spawn it picks random idle and throw clips from
 * DataHolderMonkey and chooses the hand to throw from by the throw clip's name. Each visible
 * Heartbeat starts a throw once the player is within 4 units and the idle clip plays. During the
 * throw a gem is built in the hand and released at 28% of the clip. After GemAmount throws it
 * settles into idle with a looping sound, which is stopped when the player dies or the monkey
 * despawns.
 */
using UnityEngine;

public class Monkey : Actor
{
    /// <summary>
    /// Indices into DataHolderMonkey's m_idle and m_throw lists, both chosen in OnSpawned.
    /// </summary>
    private int m_animIdleIdx;
    private int m_animThrowIdx;

    public float m_throwSpeed = 6f;
    public int GemIndex;
    public int GemAmount;
    /// <summary>
    /// Gems released since the last spawn, compared against GemAmount.
    /// </summary>
    private int m_gemsThrown;

    private Transform m_hand;
    
    /// <summary>
    /// Name of the loop last started, so it is not restarted each frame and can be stopped in
    /// OnDespawned; empty means none.
    /// </summary>
    private string m_audioPlaying = string.Empty;
    /// <summary>
    /// Latch so the sounds are stopped only once per player death.
    /// </summary>
    private bool m_audioStopped;

    /// <summary>
    /// Set when the player comes within range and cleared by ThrowGem, so each throw handles one
    /// gem.
    /// </summary>
    private bool m_throw;
    
    /// <summary>
    /// Gem currently held in the hand, null between throws.
    /// </summary>
    private Monkey_Gem m_lastGem;
    
    public override void Initialize()
    {
        base.Initialize();

        // Idle clips loop, while throw clips play once and then stop, so PlayingThrowAnim turning
        // false marks the end of a throw.
        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count; ++i)
        {
            string anim = Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[i];
            AnimComponent[anim].wrapMode = WrapMode.Loop;
        }

        for (int i = 0; i < Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count; ++i)
        {
            string anim = Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[i];
            AnimComponent[anim].wrapMode = WrapMode.Once;
        }
        
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx], false);
    }
    
    public override void OnSpawned()
    {
        base.OnSpawned();

        // Without a spawned model, the indices and flags keep their previous values.
        if (m_spawnedModel == null)
        {
            return;
        }

        // The clamp keeps the index valid: if Randomize returned 3 for a list of three clips, the
        // index becomes 2.
        m_animIdleIdx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count);
        m_animIdleIdx = Mathf.Clamp(m_animIdleIdx, 0, Core.GameManager.ObjectManager.DataHolderMonkey.m_idle.Count - 1);

        m_animThrowIdx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count);
        m_animThrowIdx = Mathf.Clamp(m_animThrowIdx, 0, Core.GameManager.ObjectManager.DataHolderMonkey.m_throw.Count - 1);

        // Both clips are rewound so a reused monkey starts them from the beginning.
        AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]].time = 0f;
        AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]].time = 0f;
        
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx], false);

        m_gemsThrown = 0;
        m_audioPlaying = string.Empty;
        m_audioStopped = false;
        m_throw = false;

        // "_l" is checked first, so a name containing both picks the left hand; a name with
        // neither leaves m_hand as it was.
        if (Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx].ToLower().Contains("_l"))
        {
            m_hand = AnimComponent.transform.FindChildByName("lhand_accessory_attach", false);
        }
        else if (Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx].ToLower().Contains("_r"))
        {
            m_hand = AnimComponent.transform.FindChildByName("rhand_accessory_attach", false);
        }

        // A gem still held from before is despawned so the new spawn starts empty-handed.
        if (m_lastGem != null)
        {
            m_lastGem.Despawn();
            m_lastGem = null;
        }
    }

    public override void Heartbeat()
    {
        base.Heartbeat();

        bool onScreen = SharedData.IsVisible(m_renderers);
        
        // Nothing happens while off screen or before any height has been gained.
        if (!onScreen || Core.GameManager.ObjectManager.LevelManager.HeightGainedInt <= 0)
        {
            return;
        }

        // While the player is dead, the three monkey sounds fade out over 0.25 seconds once, and
        // nothing else runs.
        if (Core.GameManager.ObjectManager.Player.Alive == false)
        {
            if (m_audioStopped == false)
            {
                SharedData.StopAudio("Monkey", 0.25f);
                SharedData.StopAudio("Monkey Arms", 0.25f);
                SharedData.StopAudio("Monkey Throw", 0.25f);
                m_audioStopped = true;
            }
            
            return;
        }

        // Clearing the latch lets a later death stop the sounds again.
        if (m_audioStopped)
        {
            m_audioStopped = false;
        }

        // A GemAmount of 0 never counts as done and never allows a throw, so such a monkey only
        // keeps idling through the last else branch.
        bool done = m_gemsThrown > 0 && m_gemsThrown >= GemAmount && GemAmount > 0;
        
        // Runs only when neither clip plays, that is after the last throw clip ends; idle index 0
        // gets the "Monkey" loop, any other index gets "Monkey Arms".
        if (done && !PlayingThrowAnim() && !PlayingIdleAnim())
        {
            PlayIdleAnim();
            if (m_animIdleIdx == 0)
            {
                if (m_audioPlaying != "Monkey")
                {
                    SharedData.PlayAudio("Monkey");
                    m_audioPlaying = "Monkey";
                }
            }
            else
            {
                if (m_audioPlaying != "Monkey Arms")
                {
                    SharedData.PlayAudio("Monkey Arms");
                    m_audioPlaying = "Monkey Arms";
                }
            }

            return;
        }
        
        // A throw can begin only from the idle clip while gems remain.
        bool canThrow = !m_throw && m_gemsThrown < GemAmount && GemAmount > 0 && PlayingIdleAnim();

        if (canThrow)
        {
            float dist = Vector3.Distance(Core.GameManager.ObjectManager.Player.transform.position, gameObject.transform.position);
            
            if (dist < 4f)
            {
                m_throw = true;
            }
        }

        if (m_throw)
        {
            // Before 28% of the clip a gem is spawned if the hand is empty; past 28% the held gem
            // is thrown. At exactly 0.28 neither happens that frame.
            float normTime = AnimComponent[Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]].normalizedTime;
            if (!PlayingThrowAnim())
            {
                PlayThrowAnim();
            }

            if (normTime < 0.28f && m_lastGem == null)
            {
                SpawnGem();
            }

            if (normTime > 0.28 && m_lastGem != null)
            {
                SharedData.PlayAudio("Monkey Throw");
                ThrowGem();
            }
        }
        else if (!PlayingIdleAnim() && !PlayingThrowAnim())
        {
            PlayIdleAnim();
        }
    }

    private bool PlayingIdleAnim()
    {
        return AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]);
    }
    
    private bool PlayingThrowAnim()
    {
        return AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]);
    }

    private void PlayThrowAnim()
    {
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_throw[m_animThrowIdx]);
    }

    private void PlayIdleAnim()
    {
        PlayAnim(Core.GameManager.ObjectManager.DataHolderMonkey.m_idle[m_animIdleIdx]);
    }

    /// <summary>
    /// Unparenting stops the gem following the hand; clearing m_throw means the next throw again
    /// waits for idle and the range check.
    /// </summary>
    private void ThrowGem()
    {
        m_lastGem.transform.parent = null;
        m_lastGem.Throw();
        m_lastGem = null;
        ++m_gemsThrown;
        m_throw = false;
    }

    /// <summary>
    /// Builds a holder at the hand, spawns the GemIndex prefab in the "Pickups" group at unit scale
    /// under it, and wires a Monkey_Gem whose InitGem hides the gem until it is thrown.
    /// </summary>
    private void SpawnGem()
    {
        GameObject g = new GameObject();
        g.transform.parent = m_hand;
        g.transform.localPosition = SharedData.Zero;
        g.transform.localRotation = SharedData.Identity;    
        g.AddComponent<Monkey_Gem>();

        Transform trans = SharedData.Spawn(Core.GameManager.ObjectManager.DataHolderGem.m_gems[GemIndex].m_gemPrefab.transform, g.transform.position, g.transform.rotation, "Pickups");
        trans.localScale = SharedData.One;
        trans.parent = g.transform;
        trans.localPosition = SharedData.Zero;
        trans.localRotation = SharedData.Identity;    

        Bonus_Gem gem = trans.GetComponent<Bonus_Gem>();

        m_lastGem = g.GetComponent<Monkey_Gem>();
        m_lastGem.m_throwSpeed = m_throwSpeed;
        m_lastGem.m_gemAttached = gem;
        m_lastGem.InitGem();
        
        // The holder takes the gem's layer.
        g.transform.SetLayer(trans.gameObject.layer);
    }
    
    public override void Despawn()
    {
        base.Despawn();

        SharedData.Despawn(gameObject.transform, "Monkeys");
    }

    public override void OnDespawned()
    {
        base.OnDespawned();
        
        // The remembered loop fades out over 0.5 seconds if it is still playing.
        if (m_audioPlaying.Length > 0 && SharedData.AudioIsPlaying(m_audioPlaying))
        {
            SharedData.StopAudio(m_audioPlaying, 0.5f);
            m_audioPlaying = string.Empty;
        }
    }
    
    /// <summary>
    /// Crossfades by default; passing false switches at once.
    /// </summary>
    private void PlayAnim(string InAnim, bool InCrossfade = true)
    {
        if (InCrossfade)
        {
            AnimComponent.CrossFade(InAnim);
        }
        else
        {
            AnimComponent.Play(InAnim);
        }
    }
}
