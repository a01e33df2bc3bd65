using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class Actor_Player : CollidingActor
{
	public enum EScreenProgress
	{
		UNASSIGNED,
		REVIVE,
		SUMMARY,
		JOEY_UNLOCKED,
		JOEY_TRANSFERED,
		LOGIN,
		LEADERBOARD,
		CREDENTIALS
	}

	public enum Jump
	{
		NONE,
		NORMAL,
		SPRING,
		FAN,
		TRAMPOLINE,
		CANNON,
		ROCKET,
		REVIVE,
		JETPACK
	}
	
	/// <summary>
	/// The damage type.
	/// </summary>
	public enum EDamageType
	{
		FALLING,
		ENEMY,
		PROJECTILE
	}

    // Start with the jump flag true to force the player to bounce when starting the level
    private bool m_jumpFlag = true;
	
	// Facing
	private float m_facing = 0f;
	public float Facing
	{
		get { return m_facing; }
	}
	
	/// <summary>
	/// Gets a value indicating whether this <see cref="Actor_Player"/> is in game play.
	/// </summary>
	/// <value><c>true</c> if in game play; otherwise, <c>false</c>.</value>
	public bool InGamePlay
	{
		get { return m_inGamePlay; }
	}
	
	/// <summary>
	/// Gets or sets the screen progress.
	/// </summary>
	/// <value>The screen progress.</value>
	public EScreenProgress ScreenProgress
	{
		get { return m_screenProgress; }
		set { m_screenProgress = value; }
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="Actor_Player"/> should rotate.
	/// </summary>
	/// <value><c>true</c> if rotate; otherwise, <c>false</c>.</value>
	public bool Rotate
	{
		get { return m_rotate; }
		set { m_rotate = value; }
	}

	/// <summary>
	/// The AnimalObject.
	/// </summary>
	public AnimalObject m_animalObject;
	
	public FX m_fxJump;
	public FX m_fxDestruct;
	public FX m_fxDeath;
	public FX m_fxImpact;
	public FX m_fxImpactEnemy;
	public FX m_fxImpactProjectile;
	public FX m_fxArmor;
	public FX m_fxShieldHitTiny;
	public FX m_fxShieldHitSmall;
	public FX m_fxShieldHit;
	public FX m_fxShieldHitLarge;
	public FX m_fxShieldHitGiant;
	public ParticleSystem m_fxInvincible;

	/// <summary>
	/// In game play flag.
	/// </summary>
	private bool m_inGamePlay;

	/// <summary>
	///  The used jetpack flag.
	/// </summary>
	private bool m_usedJetpack;

	/// <summary>
	///  The used magnet flag.
	/// </summary>
	private bool m_usedMagnet;

	/// <summary>
	///  The used shield flag.
	/// </summary>
	private bool m_usedShield;

	/// <summary>
	/// Gets a value indicating whether this <see cref="Actor_Player"/> is invincible.
	/// </summary>
	/// <value><c>true</c> if invincible; otherwise, <c>false</c>.</value>
	public bool Invincible
	{
		get { return m_invincible; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Actor_Player"/> is falling.
	/// </summary>
	/// <value><c>true</c> if falling; otherwise, <c>false</c>.</value>
	public bool Falling
	{
		get { return m_falling; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Actor_Player"/> can jump.
	/// </summary>
	/// <value><c>true</c> if the jump flag is set; otherwise, <c>false</c>.</value>
	public bool CanJumpFlag
	{
		get { return m_jumpFlag; }
	}

	/// <summary>
	/// Gets a value indicating whether this <see cref="Actor_Player"/> is alive.
	/// </summary>
	/// <value><c>true</c> if alive; otherwise, <c>false</c>.</value>
	public bool Alive
	{
		get { return m_alive; }
    }

    /// <summary>
    /// Gets the survive time.
    /// </summary>
    /// <value>The survive time.</value>
    public float SurviveTime
    {
        get { return m_surviveTime; }
    }

    /// <summary>
    /// Gets the current health.
    /// </summary>
    /// <value>The current health.</value>
    public float Health
	{
		get { return m_health; }
	}

	/// <summary>
	/// The current health.
	/// </summary>
	private float m_health = 100f;

	/// <summary>
	/// The 100% of amount controller.
	/// </summary>
	private float m_healthMax = 100f;

	/// <summary>
	/// The gravity accel.
	/// </summary>
	private float m_gravityAccel = 70f;

	/// <summary>
	/// The gravity accel.
	/// </summary>
	private float m_gravityAccelPos = 10f;

	/// <summary>
	/// The horizontal move speed.
	/// </summary>
	private float m_moveHorizontalSpeed = 12f;

	/// <summary>
	/// The survive time.
	/// </summary>
	private float m_surviveTime = 0f;

	/// <summary>
	/// The start timer.
	/// </summary>
	private float m_startTimer = 0f;

	/// <summary>
	/// The camera position.
	/// </summary>
	private float m_resetPositionLeftX = -5f;

	/// <summary>
	/// The camera position.
	/// </summary>
	private float m_resetPositionRightX = 5f;
	
	/// <summary>
	/// The position x.
	/// </summary>
	private float m_positionX = 0f;

	/// <summary>
	/// The position y.
	/// </summary>
	private float m_positionY = 0f;

	/// <summary>
	/// The _accel x.
	/// </summary>
	private float m_accelX = 0f;

	/// <summary>
	/// The _accel y.
	/// </summary>
	private float m_accelY = 0f;

	/// <summary>
	/// The _gravity.
	/// </summary>
	private float m_gravity = 0f;
	
	/// <summary>
	/// The _jump move.
	/// </summary>
	private float m_jumpMove = 3f;
	
	/// <summary>
	/// The _current jump height.
	/// </summary>
	private float m_currentJumpHeight = 0f;
	
	/// <summary>
	/// The _current jump apex.
	/// </summary>
	private float m_currentJumpApex = 0f;
	
	/// <summary>
	/// The _accel multiplier.
	/// </summary>
	private float m_accelMultiplier = 0f;
	
	/// <summary>
	/// The _jump height.
	/// </summary>
	private int m_jumpHeight = 0;

	/// <summary>
	/// The euler right.
	/// </summary>
	private Vector3 m_eulerRight = new Vector3(0f, 330f, 0f);
	
	/// <summary>
	/// The euler left.
	/// </summary>
	private Vector3 m_eulerLeft = new Vector3(0f, 120f, 0f);

	/// <summary>
	/// The revive position.
	/// </summary>
	private Vector3 m_revivePosition = new Vector3(0f, 0f, 0f);

	private Vector3 m_desiredEuler = Vector3.zero;
	
	/// <summary>
	/// The current platform.
	/// </summary>
	private Platform m_currentPlatform = null;

	/// <summary>
	///  The is visible flag.
	/// </summary>
	private bool m_isVisible;

	/// <summary>
	/// The control flag.
	/// </summary>
	private bool m_controlEnabled;

	/// <summary>
	/// The is rotating flag.
	/// </summary>
	private bool m_rotate;

	/// <summary>
	/// The screen progress.
	/// </summary>
	private EScreenProgress m_screenProgress;

	/// <summary>
	/// The invincible.
	/// </summary>
	private bool m_invincible;

	/// <summary>
	/// The falling.
	/// </summary>
	private bool m_falling;

	/// <summary>
	/// The alive.
	/// </summary>
	private bool m_alive;

	/// <summary>
	/// The layer player.
	/// </summary>
	private int m_layerPlayer = 0;
	
	/// <summary>
	/// The m_priorIdleIdx.
	/// </summary>
	private int m_priorIdleIdx = 0;

	/// <summary>
	/// The balloon offset.
	/// </summary>
	private Vector3 m_balloonOffset = new Vector3( 0f, 0.5f, 0f);

	/// <summary>
	/// The revives.
	/// </summary>
	private int m_revives = 0;

	/// <summary>
	/// The fans.
	/// </summary>
	private int m_fans = 0;

	/// <summary>
	/// The springs.
	/// </summary>
	private int m_springs = 0;

	/// <summary>
	/// The trampolines.
	/// </summary>
	private int m_trampolines = 0;

	/// <summary>
	/// The cannons.
	/// </summary>
	private int m_cannons = 0;

	/// <summary>
	/// The rockets.
	/// </summary>
	private int m_rockets = 0;

	/// <summary>
	/// The jetpacks.
	/// </summary>
	private int m_jetpacks = 0;

	/// <summary>
	/// The shields.
	/// </summary>
	private int m_shields = 0;

	/// <summary>
	/// The magnets.
	/// </summary>
	private int m_magnets = 0;

	/// <summary>
	/// The jetpack.
	/// </summary>
	private Powerup_Jetpack m_jetpack = null;

	/// <summary>
	/// The shield.
	/// </summary>
	private Powerup_Shield m_shield = null;

	/// <summary>
	/// The magnet.
	/// </summary>
	private Powerup_Magnet m_magnet = null;
	
	/// <summary>
	/// The balloon.
	/// </summary>
	public GameObject m_balloon = null;
	
	/// <summary>
	/// The fx balloon pop.
	/// </summary>
	public GameObject m_fxBalloonPop = null;
	
	/// <summary>
	/// The revive balloon.
	/// </summary>
	private GameObject m_reviveBalloon = null;
	
	/// <summary>
	/// The attached bonus.
	/// </summary>
	private Bonus m_attachedBonus = null;
	
	/// <summary>
	/// The viewport position.
	/// </summary>
	private Vector3 m_viewportPosition = Vector3.zero;
	
	/// <summary>
	/// The type of the jump.
	/// </summary>
	private Jump m_jumpType = Jump.NORMAL;
	
	/// <summary>
	/// The shop idle animation timer.
	/// </summary>
	private float m_shopAnimIdleTimer = 0f;

	/// <summary>
	/// Gets the jetpack.
	/// </summary>
	/// <value>The jetpack.</value>
	public Powerup_Jetpack Jetpack
	{
		get { return m_jetpack; }
	}
	
	/// <summary>
	/// Gets the shield.
	/// </summary>
	/// <value>The shield.</value>
	public Powerup_Shield Shield
	{
		get { return m_shield; }
	}

	/// <summary>
	/// Gets the Magnet.
	/// </summary>
	/// <value>The Magnet.</value>
	public Powerup_Magnet Magnet
	{
		get { return m_magnet; }
	}

	/// <summary>
	/// Gets or sets the attached bonus.
	/// </summary>
	/// <value>The attached bonus.</value>
	public Bonus AttachedBonus
	{
		get { return m_attachedBonus; }
		set { m_attachedBonus = value; }
	}

	/// <summary>
	/// Gets the current jump height.
	/// </summary>
	/// <value>The current jump height.</value>
	public float CurrentJumpHeight
	{
		get { return m_currentJumpHeight; }
	}

	/// <summary>
	/// Gets the current jump apex.
	/// </summary>
	/// <value>The current jump apex.</value>
	public float CurrentJumpApex
	{
		get { return m_currentJumpApex; }
	}

	/// <summary>
	/// Gets the jump move.
	/// </summary>
	/// <value>The jump move.</value>
	public float JumpMove
	{
		get { return m_jumpMove; }
	}
	
	/// <summary>
	/// The head accessory.
	/// </summary>
	private DataHolder_Shop.ShopData m_headAccessory = null;
	
	/// <summary>
	/// The head body.
	/// </summary>
	private DataHolder_Shop.ShopData m_bodyAccessory = null;
	
	/// <summary>
	/// The head feet.
	/// </summary>
	private DataHolder_Shop.ShopData m_feetAccessory = null;

	/// <summary>
	/// Gets the current head.
	/// </summary>
	/// <value>The current head.</value>
	public DataHolder_Shop.ShopData HeadAccessory
	{
		get { return m_headAccessory; }
	}

	/// <summary>
	/// Gets the current body.
	/// </summary>
	/// <value>The current backpack.</value>
	public DataHolder_Shop.ShopData BodyAccessory
	{
		get { return m_bodyAccessory; }
	}

	/// <summary>
	/// Gets the current footwear.
	/// </summary>
	/// <value>The current footwear.</value>
	public DataHolder_Shop.ShopData FeetAccessory
	{
		get { return m_feetAccessory; }
	}

	/// <summary>
	/// The m_currentState.
	/// </summary>
	private StatManager.ELocalStateManager m_currentState
	{ get { return Core.StatManager.LocalStateManager; } }
	
	/// <summary>
	/// The m_started.
	/// </summary>
	private bool m_started = false;
	
	/// <summary>
	/// The m_modeOfDeath.
	/// </summary>
	private int m_modeOfDeath = 0;
	
	/// <summary>
	/// Initialize this instance.
	/// </summary>
	public override void Initialize()
	{
		// Alwaays call this
		base.Initialize();
		
		m_layerPlayer = LayerMask.NameToLayer("Player");
		
		m_desiredEuler = m_animalObject.offsetBase.localEulerAngles;
		
		AnimComponent = m_animalObject.GetAnimation();
		SetAnimWrapModes();
		
		// Get renderers
		m_renderers = m_animalObject.GetComponentsInChildren<Renderer>();
		
		PlayShopIdleAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles);
	}
	
	/// <summary>
	/// Resets the jetpack.
	/// </summary>
	public void ResetJetpack()
	{
		// Only the powerup object is destroyed. The stored reference is left for SetJetpack to
		// replace, so the check against null alone does not show whether one is active.
		if(m_jetpack != null) { Destroy(m_jetpack.gameObject); }
	}
	
	/// <summary>
	/// Resets the shield.
	/// </summary>
	public void ResetShield()
	{
		if(m_shield != null) { Destroy(m_shield.gameObject); }
	}
	
	/// <summary>
	/// Resets the magnet.
	/// </summary>
	public void ResetMagnet()
	{
		if(m_magnet != null) { Destroy(m_magnet.gameObject); }
	}

	public void SetJetpack(Powerup_Jetpack InJetpack)
	{
		m_jetpack = InJetpack;
	}

	public void SetShield(Powerup_Shield InShield)
	{
		m_shield = InShield;
	}
	
	public void SetMagnet(Powerup_Magnet InMagnet)
	{
		m_magnet = InMagnet;
	}

	/// <summary>
	/// Sets the anim wrap modes.
	/// </summary>
	private void SetAnimWrapModes()
	{
		// ClampForever holds the last frame of fall, death-fall and start-idle. Looping clips
		// would repeat while the state lasts.
		DataHolder_Animation dH = Core.GameManager.ObjectManager.DataHolderAnimation;
		
		AnimComponent[dH.m_fall].wrapMode = WrapMode.ClampForever;
		AnimComponent[dH.m_deathFall].wrapMode = WrapMode.ClampForever;
		AnimComponent[dH.m_hitReact].wrapMode = WrapMode.Loop;
		
		for(int i = 0; i < dH.m_jump.Count; i++) { AnimComponent[dH.m_jump[i]].wrapMode = WrapMode.Loop; }

		AnimComponent[dH.m_jumpSpring].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_jumpFan].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_jumpTrampoline].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_jumpCannon].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_jumpRocket].wrapMode = WrapMode.Loop;

		AnimComponent[dH.m_start].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_startIdle].wrapMode = WrapMode.ClampForever;

		AnimComponent[dH.m_shopMoveIn].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_shopMove].wrapMode = WrapMode.Loop;
		AnimComponent[dH.m_shopMoveOut].wrapMode = WrapMode.Loop;

		for(int i = 0; i < dH.m_shopHead.Count; i++) { AnimComponent[dH.m_shopHead[i]].wrapMode = WrapMode.Loop; }
		for(int i = 0; i < dH.m_shopArms.Count; i++) { AnimComponent[dH.m_shopArms[i]].wrapMode = WrapMode.Loop; }
		for(int i = 0; i < dH.m_shopBack.Count; i++) { AnimComponent[dH.m_shopBack[i]].wrapMode = WrapMode.Loop; }
		for(int i = 0; i < dH.m_shopShoes.Count; i++) { AnimComponent[dH.m_shopShoes[i]].wrapMode = WrapMode.Loop; }
		for(int i = 0; i < dH.m_shopIdles.Count; i++) { AnimComponent[dH.m_shopIdles[i]].wrapMode = WrapMode.Loop; }
	}
	
	/// <summary>
	/// Heartbeat this instance.
	/// </summary>
	public override void Heartbeat()
	{
		base.Heartbeat();
		
		// Player layer issue
		if(m_animalObject.gameObject.layer != m_layerPlayer)
		{
			m_animalObject.transform.SetLayer(m_layerPlayer);
			Debug.Log("Set Players AnimalObject Layer");
		}
		
		// Set the is visible flag
		m_isVisible = m_renderers.IsVisible();
		
		// Shop anims
		if(m_currentState == StatManager.ELocalStateManager.MENU)
		{
			AnimalAccessoryAttachPoint attachPoint = Core.GameManager.ObjectManager.Menu.CurrentClothingLocation;
			
			List<string> animSet = new List<string>();
			
			if(attachPoint == AnimalAccessoryAttachPoint.Head) { animSet = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopHead; }
			else if(attachPoint == AnimalAccessoryAttachPoint.Back) { animSet = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopBack; }
			else if(attachPoint == AnimalAccessoryAttachPoint.Feet) { animSet = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopShoes; }
			else if(attachPoint == AnimalAccessoryAttachPoint.Hands) { animSet = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopArms; }
			else
			{
				if(m_rotate) { PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopMove); }
				else { animSet = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles; }
			}
			
			bool isPlaying = false;
			bool isTouching = false;
			
			// If not playing a touch animation
			for(int j = 0; j < Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count; j++)
			{
				if(AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches[j])) { isTouching = true; break; }
			}
			
			// Touch and move clips are never interrupted. A new clip from the set is cross-faded
			// only when none of its clips is playing.
			if(!AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopMove) && !isTouching)
			{
				// If not playing from the animation set
				for(int j = 0; j < animSet.Count; j++)
				{
					string an = animSet[j];
					
					if(AnimComponent.IsPlaying(an))
					{
						isPlaying = true; break;
					}
				}
				
				// If does not have equipped clothing
				if(!isPlaying && animSet.Count > 0)
				{
					PlayShopIdleAnim(animSet, true);
				}
			}
		}
		
		// Get the new screen position
		m_viewportPosition = Camera.main.WorldToViewportPoint(gameObject.transform.position);
		
		// Start timer
		if(m_startTimer > 0f)
		{
			// The start countdown lasts as long as the start animation. Powerups and control only
			// take effect when it runs out.
			m_startTimer -= Time.deltaTime;
			
			if(m_startTimer <= 0f)
			{
				// Do Powerup Stuff
				m_usedMagnet = m_magnet != null;
				if(m_usedMagnet)
				{
					Powerup inPower = m_magnet.GetComponent<Powerup>();
					inPower.Use();
				}
				
				m_usedShield = m_shield != null;
				if(m_usedShield)
				{
					Powerup inPower = m_shield.GetComponent<Powerup>();
					inPower.Use();
				}
				
				// A jetpack replaces the opening bounce. Without one the player gets a normal jump
				// of height 10 at speed 10.
				m_usedJetpack = m_jetpack != null;
				
				// Use the jetpack if there is one, otherwise make the player jump
				if(m_usedJetpack)
				{
					Powerup inPower = m_jetpack.GetComponent<Powerup>();
					inPower.Use();
				}
				else
				{
					SetJump(Jump.NORMAL, 10, 10f);
				}
				
				m_controlEnabled = true;
			}
		}
		
		// Gameplay movement runs only after the countdown, with control enabled, and while the
		// game state is GAMEPLAY.
		if(m_controlEnabled && m_startTimer <= 0f && m_currentState == StatManager.ELocalStateManager.GAMEPLAY)
		{
			GameFunctions();
		}
	}
	
	/// <summary>
	/// Sets the active player.
	/// </summary>
	/// <param name="InActive">If set to <c>true</c> in active.</param>
	/// <param name="InEnableControl">If set to <c>true</c> in enable control.</param>
	public void SetActivePlayer(bool InActive, bool InEnableControl)
	{
		// Set active animal object
		SharedData.SetActive(m_animalObject.gameObject, InActive);
		
		// Player controlling lobby animals?
		m_controlEnabled = InEnableControl;
	}
	
	/// <summary>
	/// Gameplay functions.
	/// </summary>
	private void GameFunctions()
	{
		Move();
		Controls();
		ResetPosition();
		SetRotation();
		SetPosition();
		
		// Set the invincible states
		m_fxInvincible.enableEmission = m_invincible;
		
		// Track survive time
		m_surviveTime += Time.deltaTime;
	}
	
	/// <summary>
	/// Gets the gravity accel.
	/// </summary>
	void GetGravityAccel()
	{
		m_gravity += m_gravityAccel * Time.deltaTime;
	}
	
	/// <summary>
	/// Gets the gravity.
	/// </summary>
	void GetGravity()
	{
		m_gravity += m_gravityAccelPos * Time.deltaTime;
	}
	
	/// <summary>
	/// Move animal in Y pos.
	/// </summary>
	private void Move()
	{
		// Alive is taken from health at the start of every step, so damage from the previous frame
		// decides which branch runs here.
		m_alive = m_health > 0f;
		
		if(m_alive == true)
		{
			// Not during jump art
			if(m_jumpFlag == true)
			{
				// Descent uses the gentle rate (m_gravityAccelPos, 10 per second squared). The
				// climb uses the stronger 70 after passing the apex. At 60 fps, one frame adds
				// about 0.17 to m_gravity here.
				GetGravity();
				m_positionY -= m_gravity * Time.deltaTime;
				
				bool inter = false;
				bool jumpFlag = false;
				bool startCollision = false;
				Platform platform = null;
				
				// Only the first active overlapping actor counts, and its m_jumpable alone decides
				// whether the player bounces. Overlaps later in the list are ignored this frame.
				foreach(CollidingActor ca in Core.ActorManager.CollidingActors)
				{
					if(ca != null && ca.gameObject.activeInHierarchy && ca.gameObject != gameObject)
					{
						jumpFlag = ca.m_jumpable;
						inter = CollisionRect.IntersectRect(ca.CollisionRect);
						
						if(inter)
						{
							platform = ca.GetComponent<Platform>();
							break;
						}
					}
				}
				
				// Only trigger on platforms that arn't NOGO
				// isStart triggers platforms that wont trigger when 
				//	you are already intercactin with them
				if(inter)
				{
					m_currentPlatform = platform;
					startCollision = jumpFlag;
					
					if(startCollision)
					{
						ResetMomentum();
						SetJump(Jump.NORMAL, 10, 10f);
						
						// Trigger platforms that fade out
						if(m_currentPlatform != null)
						{
							// Using a platform also ends invincibility. That is how the protection
							// from a special jump or a revive is consumed on the first landing.
							m_currentPlatform.UsePlatform();
							
							// Invincibilty used once in a ball form
							if(m_invincible) { m_invincible = false; }
						}
					}
					else
					{
						// Trigger platforms that fade out
						if(m_currentPlatform != null)
						{
							m_currentPlatform.UsePlatform();
							
							// Invincibilty used once in a ball form
							if(m_invincible) { m_invincible = false; }
						}
					}
				}
			}
			else
			{
				// Don't follow the player
				if (m_positionY >= m_jumpMove)
				{
					// Move the level instead
					Core.GameManager.ObjectManager.LevelManager.MoveLevelY -= m_accelY * Time.deltaTime;
					float heightGained = Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
					heightGained *= Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier;
					float heightGainedAbs = Mathf.Abs(heightGained);
					int heightGainedFloor = Mathf.FloorToInt(heightGainedAbs);
					Core.GameManager.ObjectManager.LevelManager.HeightGainedInt = heightGainedFloor;

					m_positionY = m_jumpMove;
				}
				else
				{
					m_positionY += m_accelY * Time.deltaTime;
				}

				m_currentJumpApex = m_jumpHeight;
				
				// The jump keeps its launch speed until the travelled height passes m_jumpHeight.
				// After that, gravity builds each frame and slows the climb until m_accelY reaches
				// zero.
				if(m_currentJumpHeight > m_currentJumpApex)
				{
					GetGravityAccel();
					m_accelY -= m_gravity * Time.deltaTime;
				}
				
				// The height is scaled by the same multiplier as the score, so with a multiplier
				// of 2 the apex of 10 is reached after 5 world units.
				m_currentJumpHeight += m_accelY * Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier * Time.deltaTime;
			}
			
			// Falling
			m_falling = m_accelY <= 0f;
			
			if(m_falling)
			{
				// Reset the jump flag if not reset
				if(m_jumpFlag == false)
				{
					m_gravity = 0f;
					m_jumpFlag = true;
				}
				
				// Animation
				bool fallPlaying = AnimComponent.IsPlaying(Core.GameManager.ObjectManager.DataHolderAnimation.m_fall);
				if(!fallPlaying) { PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_fall); }
				
				// Death triggers
				if(m_attachedBonus != null) { m_attachedBonus.Fall(); }
				
				// The balloon is falling
				if(m_reviveBalloon != null)
				{
					m_fxBalloonPop.Instance(m_reviveBalloon.transform.position, SharedData.Identity);
					SharedData.PlayAudio("Balloon Pop");
					Destroy(m_reviveBalloon);
				}
			}
			
			// Death by falling
			bool belowScreen = m_viewportPosition.y < 0f;
			bool aliveFlag = m_health > 0f;
			bool notVisible = !m_isVisible;
			
			// Fell out of the bottom of the screen
			if(belowScreen && aliveFlag && notVisible && m_jumpFlag) { SustainDamage(m_health, EDamageType.FALLING); }
		}
		else
		{
			// Death anim
			if(m_isVisible)
			{
				m_accelY -= m_accelMultiplier * Time.deltaTime * 2f;
				m_positionY += m_accelY * Time.deltaTime * 0.5f;
			}
			else
			{
				// If out of player view, show revieve screen
				if(m_screenProgress != EScreenProgress.REVIVE)
				{
					m_controlEnabled = false;
					m_screenProgress = EScreenProgress.REVIVE;
				}
			}
		}
	}

	/// <summary>
	/// Play shop idle DataHolderAnimation.
	/// </summary>
	private void PlayShopIdleAnim(List<string> InNames, bool InCrossFade = false, bool InQueue = false)
	{
		int idx = SharedData.Randomize(0, InNames.Count);
		idx = Mathf.Clamp(idx, 0, InNames.Count -1);
		
		if(m_priorIdleIdx != idx)
		{
			m_priorIdleIdx = idx;
			PlayAnim(InNames[idx], InCrossFade, InQueue);
		}
		else
		{
			PlayShopIdleAnim(InNames, InCrossFade, InQueue);
		}
	}

	/// <summary>
	/// Play all shop anims.
	/// </summary>
	private void PlayShopAnimations()
	{
		if(m_currentState == StatManager.ELocalStateManager.MENU)
		{
			bool idlePlaying = false;
			for(int i = 0; i < Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles.Count; i++)
			{
				string an = Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles[i];
				
				if(AnimComponent.IsPlaying(an))
				{
					idlePlaying = true; break;
				}
			}
			
			if(!idlePlaying)
			{
				PlayShopIdleAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopIdles, true);
			}
		}
	}

	/// <summary>
	/// Play touch anim.
	/// </summary>
	public void PlayAnimTouched()
	{
		int idx = SharedData.Randomize(0, Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count);
		idx = Mathf.Clamp(idx, 0, Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches.Count -1);
		
		PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_shopTouches[idx], true);
	}
	
	/// <summary>
	/// Plays a anim.
	/// </summary>
	/// <param name="InName">In name.</param>
	private void PlayAnim(string InName, bool InCrossFade = false, bool InQueue = false)
	{
		if(AnimComponent != null)
		{
			if(InCrossFade)
			{
				if(InQueue) { AnimComponent.CrossFadeQueued(InName); }
				else { AnimComponent.CrossFade(InName); }
			}
			else
			{
				if(InQueue) { AnimComponent.PlayQueued(InName); }
				else { AnimComponent.Play(InName); }
			}
		}
	}

	/// <summary>
	/// Sets the jump.
	/// </summary>
	/// <param name="InJumpType">In DataHolderOS.jump type.</param>
	/// <param name="InJumpHeight">In DataHolderOS.jump height.</param>
	/// <param name="InAccelMultiplier">In DataHolderOS.accel multiplier.</param>
	public void SetJump(Jump InJumpType = Jump.NORMAL, int InJumpHeight = 10, float InAccelMultiplier = 10f, bool InPlayAnim = true)
	{
		ResetMomentum();
		
		m_accelMultiplier = InAccelMultiplier;
		
		m_jumpHeight = InJumpHeight;
		
		m_jumpType = InJumpType;

		SetJumpType(InPlayAnim);
		
		SetJumpAccel();
	}
	
	/// <summary>
	/// Externally reset momentum.
	/// </summary>
	public void ExternalResetMomentum()
	{
		ResetMomentum();
	}

	/// <summary>
	/// Resets the momentum.
	/// </summary>
	private void ResetMomentum()
	{
		m_currentJumpHeight = 0f;
		m_currentJumpApex = 0f;
		m_gravity = 0f;
		m_accelX = 0f;
		m_accelY = 0f;
		
		m_jumpFlag = false;
	}
	
	/// <summary>
	/// Sets the jump accel.
	/// </summary>
	private void SetJumpAccel()
	{
		// The launch speed equals the multiplier. SetJump(NORMAL, 10, 10f) climbs at 10 units per
		// second until the height passes 10.
		m_accelY = m_accelMultiplier;
	}

	/// <summary>
	/// Sets the type of the _ jump.
	/// </summary>
	private void SetJumpType(bool InPlayAnim = true)
	{
		// Play the animation if the level manager requests it
		if(InPlayAnim) { SetJumpAnim(m_jumpType); }

		// Make player invincible if jump on anything that protects players
		if(m_jumpType > Jump.NORMAL) { m_invincible = true; }
	}

	/// <summary>
	/// Sets the type of the _ jump.
	/// </summary>
	private void SetJumpAnim(Jump InJumpType)
	{
		if(InJumpType == Jump.NORMAL)
		{
			SharedData.PlayAudio("Jump");
			
			// Play random DataHolderAnimation
			string art = SharedData.RandomString(Core.GameManager.ObjectManager.DataHolderAnimation.m_jump);
			PlayAnim(art);
		}
		else if(InJumpType == Jump.SPRING)
		{
			SharedData.PlayAudio("Bonus Spring");
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jumpSpring);
		}
		else if(InJumpType == Jump.FAN)
		{
			SharedData.PlayAudio("Bonus Fan");
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jumpFan);
		}
		else if(InJumpType == Jump.TRAMPOLINE)
		{
			SharedData.PlayAudio("Bonus Trampoline");
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jumpTrampoline);
		}
		else if(InJumpType == Jump.CANNON)
		{
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jumpCannon);
		}
		else if(InJumpType == Jump.ROCKET)
		{
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jumpRocket);
		}
		else if(InJumpType == Jump.JETPACK)
		{
			// The jetpack clip is set to hold its last frame here rather than in SetAnimWrapModes.
			AnimComponent[Core.GameManager.ObjectManager.DataHolderAnimation.m_jetpack].wrapMode = WrapMode.ClampForever;
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_jetpack);
		}
		else if(InJumpType == Jump.REVIVE)
		{
			SharedData.PlayAudio("Revive");
			PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_reviveIdle);
			
			// The balloon is parented to the player and put on the player's layer. That keeps it
			// moving with the player and rendered by the same cameras.
			m_reviveBalloon = m_balloon.Instance(gameObject.transform.position, m_balloon.transform.rotation) as GameObject;
			m_reviveBalloon.transform.parent = gameObject.transform;
			m_reviveBalloon.transform.localPosition = m_balloonOffset;
			m_reviveBalloon.animation.Play("Idle");
			
			// Set the balloon layer
			m_reviveBalloon.transform.SetLayer(gameObject.layer);
		}

		// Spawn FX
		m_fxJump.Instance(gameObject.transform.position, SharedData.Identity);
	}
	
	/// <summary>
	/// Music start.
	/// </summary>
	public void MusicGameplay()
	{
		SharedData.PlayMusic("Music Gameplay");
	}
	
	/// <summary>
	/// Music start.
	/// </summary>
	public void MusicMenu()
	{
		SharedData.PlayMusic("Music Menu");
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	public void StartGame()
	{
		// Guarded so that repeated calls neither reload accessories nor restart the countdown.
		if(m_started) { return; }
		
		// Setup acc
		if (Core.GameManager.ObjectManager.Menu.m_accessoryHead != null) { m_headAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryHead.accDef); }
		else { m_headAccessory = null; }
		
		if (Core.GameManager.ObjectManager.Menu.m_accessoryBody != null) { m_bodyAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryBody.accDef); }
		else { m_bodyAccessory = null; }
		
		if (Core.GameManager.ObjectManager.Menu.m_accessoryFeet != null) { m_feetAccessory = Core.StatManager.GetShopData(Core.GameManager.ObjectManager.Menu.m_accessoryFeet.accDef); }
		else { m_feetAccessory = null; }
		
		// Start timer
		m_startTimer = AnimComponent[Core.GameManager.ObjectManager.DataHolderAnimation.m_start].length;
		PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_start);
		
		// Save stats
		Core.StatManager.SaveAll();
		
		// Only once
		m_started = true;
		
		// In game play flag
		m_inGamePlay = true;
		
		// Turn on music
		MusicGameplay();
	}

	private void ResetPosition()
	{
		bool inter = false;
		
		if(m_viewportPosition.x > 1f)
		{
			inter = true;
		}
		else if(m_viewportPosition.x < 0f)
		{
			inter = true;
		}

		// Leaving the viewport mirrors x across the centre and pulls it slightly inward. Example:
		// 5.5 becomes -4.95. Both sides use the same rule.
		if(inter)
		{
			m_positionX *= -0.9f;
		}
	}
	
	/// <summary>
	/// Sets the rotation.
	/// </summary>
	private void SetRotation()
	{
		// Face the right direction
		if(m_accelX > 0.01f) { m_desiredEuler = m_eulerRight; m_facing = 1; }
		else if(m_accelX < -0.01f) { m_desiredEuler = m_eulerLeft; m_facing = -1; }
		
		// Rotate the animal object
		Quaternion desiredRot = Quaternion.Euler(m_desiredEuler);
		// This is a frame-rate dependent ease. At 60 fps each frame covers about 7% of the
		// remaining turn.
		m_animalObject.offsetBase.localRotation = Quaternion.Lerp(m_animalObject.offsetBase.localRotation, desiredRot, Time.deltaTime * 4f);
	}

	/// <summary>
	/// Updates the x pos.
	/// </summary>
	/// <param name="InValue">In value.</param>
	public void UpdateX(float InValue)
	{
		m_positionX = InValue;
	}

	/// <summary>
	/// Updates the y pos.
	/// </summary>
	/// <param name="InValue">In value.</param>
	public void UpdateY(float InValue)
	{
		m_positionY = InValue;
	}
	
	/// <summary>
	/// Sets the translation.
	/// </summary>
	private void SetPosition()
	{
		// z is always reset to SharedData.Zero's z, and the transform is driven only by
		// m_positionX and m_positionY.
		Vector3 pos = SharedData.Zero;
		pos.x = m_positionX;
		pos.y = m_positionY;
		
		gameObject.transform.position = pos;
	}
	
	/// <summary>
	/// Controls this instance.
	/// </summary>
	private void Controls()
	{
		// get the tilt value in relative to the iphone
		float axisH = 0f;

		// Tilt is per-frame displacement, not velocity. A 0.5 tilt at 60 fps moves 0.5 × 12 / 60 =
		// 0.1 units per frame.
		axisH = Input.acceleration.x;

		// now move the ball
		m_accelX = axisH * m_moveHorizontalSpeed * Time.deltaTime;
		m_positionX += m_accelX;
	}
	
	/// <summary>
	/// Handle collission and damage.
	/// </summary>
	/// <param name="InDamage">In DataHolderOS.damage.</param>
	/// <param name="InDamageType">In DataHolderOS.damage type.</param>
	public void SustainDamage(float InDamage, EDamageType InDamageType)
	{
		// React on damage
		PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_hitReact);
		
		if(m_health > 0f)
		{
			// If player has the shield powerups
			if (InDamageType != EDamageType.FALLING)
			{
				// Use the shield
				if(m_shield != null || m_invincible)
				{
                    // The damage has been saved
                    InDamage = 0f;
					if(m_shield != null)
					{
						// Shield levels 0 to 4 pick a hit effect of increasing size. Any other
						// index plays no effect, but the damage is still absorbed.
						switch ( m_shield.ShopData.m_index )
						{
							case 0:
								SharedData.SpawnFX(m_fxShieldHitTiny, gameObject, 1f);
								break;
							case 1:
								SharedData.SpawnFX(m_fxShieldHitSmall, gameObject, 1f);
								break;
							case 2:
								SharedData.SpawnFX(m_fxShieldHit, gameObject, 1f);
								break;
							case 3:
								SharedData.SpawnFX(m_fxShieldHitLarge, gameObject, 1f);
								break;
							case 4:
								SharedData.SpawnFX(m_fxShieldHitGiant, gameObject, 1f);
								break;
						}
					}

					SharedData.PlayAudio("Player Armor");

					Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.SHOP_POWERUPS, "shieldsave");
				}
				else if(InDamageType == EDamageType.PROJECTILE)
				{
					// Particle FX
					SharedData.SpawnFX(m_fxImpactProjectile, gameObject, 1f);
				}
				else if(InDamageType == EDamageType.ENEMY)
				{
					// Particle FX
					SharedData.SpawnFX(m_fxImpactEnemy, gameObject, 1f);
				}
				else
				{
					// Particle FX
					SharedData.SpawnFX(m_fxImpact, gameObject, 1f);
				}
			}
			else
			{
				// Particle FX
				SharedData.SpawnFX(m_fxImpact, gameObject, 1f);
			}
			
			// Sustain damage or not saved
			m_health -= InDamage;

			Handheld.Vibrate();
			
			// If player died
			if(m_health <= 0f)
			{
				StartCoroutine(DeathRoutine(InDamageType));
			}
		}
	}
	
	/// <summary>
	/// Runs once per death, started from SustainDamage at the moment health first drops to zero or
	/// below. It stops the gameplay music, records the cause, plays the death animation and effect,
	/// and sends analytics. It then waits before pausing the "SFX" category, so the impact sound
	/// can finish first.
	/// </summary>
	IEnumerator DeathRoutine(EDamageType InDamageType)
	{
		// Stop music
		SharedData.StopAudio("Music Gameplay", 0.25f);
		
		// Setup data
		m_modeOfDeath = (int)InDamageType;
		
		// Player death
		PlayAnim(Core.GameManager.ObjectManager.DataHolderAnimation.m_deathFall);
		
		// Spawn player death particle
		SharedData.SpawnFX(m_fxDeath, gameObject, 1f);
		
		// Analytics
		if(InDamageType == EDamageType.ENEMY)
		{
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "phantom");
		}
		else if(InDamageType == EDamageType.FALLING)
		{
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "falling");
		}
		else if(InDamageType == EDamageType.PROJECTILE)
		{
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.DEATH, "projectile");
		}
		
		// Play death sound and pause all audio
		float sndLength = 0f;

		// Don't play impact except in known cases
		if ( InDamageType != EDamageType.FALLING )
		{
			sndLength = SharedData.PlayAudio("Player Impact").clipLength;
		}
		
		yield return new WaitForSeconds(sndLength);

		// Pause almost all sfx
		AudioController.PauseCategory("SFX");
	}
	
	/// <summary>
	/// Save stats.
	/// </summary>
	public void SaveStats()
	{
		int heightInt = (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
		int gemsInt = (int)Core.GameManager.ObjectManager.LevelManager.GemsGained;
		// The score is height plus gems. Example: a height of 120 and 15 gems gives 135.
		int score = heightInt + gemsInt;

		// Survive time is rounded to whole seconds for the session log, so 12.5 becomes 12
		// (banker's rounding) and 12.6 becomes 13.
		int seconds = Mathf.RoundToInt(m_surviveTime);

		// Use single update method that doesnt save statmanager id
		Core.StatManager.SaveHighestScores(score,
		                                   m_revives,
		                                   m_fans,
		                                   m_springs,
		                                   m_trampolines,
		                                   m_cannons,
		                                   m_rockets,
		                                   m_jetpacks,
		                                   m_shields,
		                                   m_magnets);
		
		// Use single update method that doesnt save statmanager id
		Core.StatManager.ExternalSetScore(score,
		                                  m_revives,
		                                  m_fans,
		                                  m_springs,
		                                  m_trampolines,
		                                  m_cannons,
		                                  m_rockets,
		                                  m_jetpacks,
		                                  m_shields,
		                                  m_magnets);

		Core.FensaRioManager.SetHighScores(score,
		                                    m_revives,
		                                    m_fans,
		                                    m_springs,
		                                    m_trampolines,
		                                    m_cannons,
		                                    m_rockets,
		                                    m_jetpacks,
		                                    m_shields,
		                                    m_magnets);
		
		// Save the data in the live operations
		FENSANORMonoSingleton<MetricsControl>.instance.LogSession(score, seconds, heightInt, gemsInt, m_modeOfDeath);
	}
	
	/// <summary>
	/// Revive this instance.
	/// </summary>
	public void Revive()
	{
		// Start player below
		m_positionX = 0;
		
		// Jump
		SetJump(Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpAnimation,
		        Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpHeight,
		        Core.GameManager.ObjectManager.DataHolderRegion.m_reviveJumpSpeed,
		        true);
		
		m_controlEnabled = true;
		
		// Reset player health
		m_health = m_healthMax;
		
		// Setup conditions
		m_screenProgress = EScreenProgress.UNASSIGNED;
		m_invincible = true;
		
		// Stop music fail
		SharedData.StopAudio("Music Fail", 0.25f);
		
		// Play effect
		SharedData.PlayAudio("Revive");
		
		// Add revive count
		AddRevives();

		// Play gameplay music
		MusicGameplay();

		// Unpause audio
		AudioController.UnpauseAll();
	}
	
	/// <summary>
	/// Adds the revives.
	/// </summary>
	public void AddRevives()
	{
		m_revives++;
	}
	
	/// <summary>
	/// Adds the fans.
	/// </summary>
	public void AddFans()
	{
		m_fans++;
	}
	
	/// <summary>
	/// Adds the springs.
	/// </summary>
	public void AddSprings()
	{
		m_springs++;
	}
	
	/// <summary>
	/// Adds the trampolines.
	/// </summary>
	public void AddTrampolines()
	{
		m_trampolines++;
	}
	
	/// <summary>
	/// Adds the cannons.
	/// </summary>
	public void AddCannons()
	{
		m_cannons++;
	}
	
	/// <summary>
	/// Adds the rockets.
	/// </summary>
	public void AddRockets()
	{
		m_rockets++;
	}
	
	/// <summary>
	/// Adds the jetpacks.
	/// </summary>
	public void AddJetpacks()
	{
		m_jetpacks++;
	}
	
	/// <summary>
	/// Adds the shields.
	/// </summary>
	public void AddShields()
	{
		m_shields++;
	}
	
	/// <summary>
	/// Adds the magnets.
	/// </summary>
	public void AddMagnets()
	{
		m_magnets++;
	}
}
