/*
 * Runs the end-of-run summary as a staged count-up while the player's screen progress is SUMMARY.
 * Height appears first, then gems, then each used bonus in turn. After that the bonus gems are
 * credited and the finish button appears. A new stage starts only when m_callNextCountUp shows the
 * displayed score has reached its target. Meanwhile the height, gem and score counters ease toward
 * their targets every frame. The finish button then sends the player to the next screen by setting
 * ScreenProgress.
 */
using UnityEngine;

public class UI_Summary : UI
{
	// Instance

	public GameObject m_height;
	public GameObject m_gems;
	public GameObject m_bonus;
	public GameObject m_totalscore;
	public GameObject m_buttonFinish;

	public GameObject m_bonusFX;
	public UISprite  m_bonusIcon;
	public UILabel   m_labelHeight;
	public UILabel   m_labelBonusCount;
	public UILabel   m_labelBonusGems;
	public UILabel   m_labelGems;
	public UILabel   m_labelGemsFade;
	public UILabel   m_labelScore;

	public TweenPosition m_tweenScore;
	public TweenPosition m_tweenDoneBtn;
	public TweenScale m_tweenBG1;
	public TweenScale m_tweenBG2;

	public TweenScale m_gemLabelFadeS;
	public TweenAlpha m_gemLabelFadeA;

	/// <summary>
	/// This countdown holds back folding in a shown bonus, crediting the gems and showing the
	/// finish button until it reaches zero.
	/// </summary>
	public float m_timer = 0.0f;
	public float m_tidyTweenTime;

	private int m_bonusIdx;
	private int m_currentGemBonus;
	private int m_totalGemBonus;

	private int  m_currentScore;
	private int  m_desiredScore;

	private int m_currentGems;
	private int m_desiredGems;

	private int m_currentHeight;
	private int m_desiredHeight;

	private bool m_scoreComplete = false;

	/// <summary>
	/// Starts true so the first summary frame can reveal the height.
	/// </summary>
	private bool m_callNextCountUp = true; 

	private float m_scoreTimer   = 0.0f;
	private float m_heightTimer = 0.0f;
	private float m_gemsTimer   = 0.0f;

	/// <summary>
	/// Scales how fast the three lerp timers grow, and so how long a count-up takes.
	/// </summary>
	private float m_counterMultiplier = 1f;

	private int m_priorGems = 0;



	// Methods

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void OnEnable()
	{
		base.OnEnable();

		// Setting the countdown to one frame's delta means it runs out after about a frame.
		m_timer = Time.deltaTime;
		m_bonusIdx = 0;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		if( Core.GameManager.ObjectManager.Player.ScreenProgress != Actor_Player.EScreenProgress.SUMMARY )
		{
			return;
		}

		if( m_timer > 0 )
		{
			m_timer -= Time.deltaTime;
		}
		if( m_callNextCountUp ) //don't want multiple sources of bonuses triggering at different times
		{
			// A shown bonus is folded in once its countdown ends. Its gems go into the level's
			// GemsGained, the gem target and the running bonus total. For example, 3 uses ×
			// m_useBonus 5 adds 15 gems.
			if( m_bonus.activeSelf && Core.GameManager.ObjectManager.LevelManager.BonusesUsed.Count > 0 && m_timer <= 0 )
			{
				m_bonus.SetActiveUI(false);
				m_labelBonusGems.text = SharedData.FormatNumber( m_currentGemBonus );
				Core.GameManager.ObjectManager.LevelManager.GemsGained += m_currentGemBonus;
				m_desiredGems += m_currentGemBonus;
				m_totalGemBonus += m_currentGemBonus;
				m_currentGemBonus = 0;
			}
			// Stages are chosen by which objects are already active, so each eligible frame starts
			// at most one new stage.
			if (!m_height.activeSelf) 
			{
				m_height.SetActiveUI( true );
				m_totalscore.SetActiveUI( true );
				m_desiredHeight += (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
				SharedData.PlayMusic( "Music Summary" );
			} 
			else if( !m_gems.activeSelf )
			{
				m_gems.SetActiveUI( true );
				m_desiredGems += (int)Core.GameManager.ObjectManager.LevelManager.GemsGained;
			}
			else if( !m_bonus.activeSelf && m_bonusIdx < Core.GameManager.ObjectManager.LevelManager.BonusesUsed.Count )
			{
				// Entries with no uses are skipped one per frame. The early return also skips the
				// label and counter updates for that frame.
				if( Core.GameManager.ObjectManager.LevelManager.BonusesUsed[ m_bonusIdx ] <= 0 )
				{
					m_bonusIdx++;
					return;
				}

				m_bonus.SetActiveUI( true );
				// m_pickups is indexed in parallel with BonusesUsed, so both lists must share the
				// same order.
				DataHolder_Pickup.PickupInfo pickupInfo = Core.GameManager.ObjectManager.DataHolderPickup.m_pickups[ m_bonusIdx ];
				int pickupCount = Core.GameManager.ObjectManager.LevelManager.BonusesUsed[ m_bonusIdx ];
				m_currentGemBonus = pickupCount * pickupInfo.m_useBonus;
				m_labelBonusCount.text = SharedData.FormatNumber( pickupCount );
				m_labelBonusGems.text  = "+" + SharedData.FormatNumber( m_currentGemBonus );
				m_bonusIcon.spriteName = pickupInfo.m_spriteName;
				m_bonusIcon.MakePixelPerfect();
				m_bonusIdx++;

				// The bonus stays shown for one second before the first block folds it in.
				m_timer = 1.0f;
				SharedData.PlayAudio( "Items Summary" );
			}
			else if( !m_scoreComplete && m_timer <= 0 )
			{
				// Only the bonus gems gathered here are credited through the stat manager in this
				// step.
				Core.StatManager.ExternalAddGems( m_totalGemBonus );
				m_scoreComplete = true;
			}
			else if( !m_buttonFinish.activeSelf && m_timer <= 0 )
			{
				m_buttonFinish.SetActiveUI( true );
				TidyUp();
			}
		}

		// The counter sound plays on any frame where the displayed gem value changed.
		UpdateGemAudio();

		m_labelScore.text = SharedData.FormatNumber( m_currentScore );
		m_labelGems.text = "+" + SharedData.FormatNumber( m_currentGems );
		m_labelGemsFade.text= "+" + SharedData.FormatNumber( m_currentGems ); //This value is separate for fade effect
		m_labelHeight.text = SharedData.FormatNumber( m_currentHeight );

        AddHeight();
		AddGems();
		AddScore();

        // Gates the next step. It is computed after AddScore, so a target raised this frame holds
        // the next step back.
        m_callNextCountUp = (m_currentScore == m_desiredScore);
	}

	// UI Events

	public void BtnClicked_SummaryFinish()
	{
        // The branches below are checked in order, and the first one that matches sets the next
        // screen. Each branch skips itself if the player is already on that screen. For example, a
        // run that reaches the required height while Joey is still locked goes to JOEY_UNLOCKED
        // first.
        Core.FensaRioManager.GetJoeyUnlockStatus();
		Actor_Player.EScreenProgress screenProgress = Core.GameManager.ObjectManager.Player.ScreenProgress;
        if((int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt >= (int)Core.StatManager.JoeyHeightRequired && !Core.StatManager.GetJoeyUnlocked() && screenProgress != Actor_Player.EScreenProgress.JOEY_UNLOCKED )
		{
			Debug.Log ("BtnClicked_SummaryFinish: Set JOEY_UNLOCKED");
			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_UNLOCKED;
		}
		else if(Core.FensaRioManager.InternetConnected && Core.FensaRioManager.IsLoggedIn && Core.StatManager.GetJoeyUnlocked() && !Core.StatManager.GetJoeyTransfered() && !Core.StatManager.GetJoeyTransferedUser() && screenProgress != Actor_Player.EScreenProgress.JOEY_TRANSFERED)
		{
			Debug.Log ("BtnClicked_SummaryFinish: Set JOEY_TRANSFERED");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.JOEY_TRANSFERED;
		}
		else if(Core.FensaRioManager.InternetConnected && !Core.FensaRioManager.IsLoggedIn && !Core.StatManager.GetLoginPrompted() && screenProgress != Actor_Player.EScreenProgress.LOGIN)
		{
			Debug.Log ("BtnClicked_SummaryFinish: Set LOGIN");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LOGIN;
		}
		else if(screenProgress != Actor_Player.EScreenProgress.LEADERBOARD)
		{
			Debug.Log ("BtnClicked_SummaryFinish: Set LEADERBOARD");
            Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.LEADERBOARD;
		}

	}


	// Private

	private void AddScore()
	{
		// The score target is recomputed each frame from the other two targets. For example, a
		// height target of 120 plus a gem target of 30 gives 150.
		m_desiredScore = m_desiredGems + m_desiredHeight;
		if( m_currentScore < m_desiredScore )
		{
			// The lerp factor starts at 0, so the first frame does not move. It reaches 1 after 1
			// / m_counterMultiplier seconds, at which point the count lands on the target.
			m_currentScore = Mathf.FloorToInt( Mathf.Lerp( m_currentScore, m_desiredScore, m_scoreTimer ) );
			m_scoreTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_scoreTimer = 0.0f;
		}
		// The clamp keeps the shown value between 0 and the target, including when the target has
		// dropped.
		m_currentScore = Mathf.Clamp( m_currentScore, 0, m_desiredScore );
	}

	private void AddHeight()
	{
		if( m_currentHeight < m_desiredHeight )
		{
			m_currentHeight = Mathf.FloorToInt( Mathf.Lerp( m_currentHeight, m_desiredHeight, m_heightTimer ) );
			m_heightTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_heightTimer = 0.0f;
		}
		m_currentHeight = Mathf.Clamp( m_currentHeight, 0, m_desiredHeight );
	}

	private void AddGems()
	{
		if( m_currentGems < m_desiredGems )
		{
			// The bonus effect stays on only while the gem counter is still climbing.
			m_bonusFX.SetActive( true );
			m_currentGems = Mathf.FloorToInt( Mathf.Lerp( m_currentGems, m_desiredGems, m_gemsTimer ) );
			m_gemsTimer += Time.deltaTime * m_counterMultiplier;
		}
		else
		{
			m_bonusFX.SetActive( false );
			m_gemsTimer = 0.0f;
		}
		m_currentGems = Mathf.Clamp( m_currentGems, 0, m_desiredGems );
	}

	private void UpdateGemAudio()
	{
		if( m_priorGems != m_currentGems )
		{
			SharedData.PlayAudio( "Menu Gem Counter" );
			m_priorGems = m_currentGems;
		}
	}

	private void TidyUp()
	{
		// All four tweens are restarted forward with the same m_tidyTweenTime duration.
		m_tweenScore.duration = m_tidyTweenTime;
		m_tweenScore.Reset();
		m_tweenScore.Play(true);

		m_tweenBG1.Reset();
		m_tweenBG1.duration = m_tidyTweenTime;
		m_tweenBG1.Play(true);

		m_tweenBG2.Reset();
		m_tweenBG2.duration = m_tidyTweenTime;
		m_tweenBG2.Play(true);

		m_tweenDoneBtn.Reset();
		m_tweenDoneBtn.duration = m_tidyTweenTime;
		m_tweenDoneBtn.Play(true);
	}
}
