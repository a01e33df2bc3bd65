/*
 * Drives the in-game heads-up display. Each heartbeat decides whether the HUD shows at all, runs a
 * countdown that unpauses play, toggles the revive panel, places friend score markers at their
 * heights and checks one shop item for a height unlock. AddFriend builds the markers,
 * ResumeGameplay starts the countdown, and BtnClicked_Pause toggles the pause that the countdown
 * later ends. Unlocks found are toasted and gathered in UnlockedItems.
 */
using UnityEngine;
using System.Collections.Generic;



public class UI_Hud : UI
{
	public GameObject m_root;
	public GameObject m_revive;
	public Camera m_cameraComponent;
	
	/// <summary>
	/// Index of the shop entry checked this heartbeat; it wraps to 0 after the last entry.
	/// </summary>
	int m_shopIdx = 0;
	
	List<UI_FriendScore> m_friendScores = new List<UI_FriendScore>();
	public UILabel m_labelResumeTime;
	float m_resumeTimer;
	/// <summary>
	/// Countdown length in seconds; starting at 3.4 means the rounded value first reads 3.
	/// </summary>
	float m_resumeTime = 3.4f;
	/// <summary>
	/// Last whole second announced, so the countdown sound plays once per change of the rounded
	/// timer.
	/// </summary>
	int m_priorTimer;
	public Transform m_friendScoresParent;
	public GameObject m_friendScorePrefab;
	
	bool m_showRevive;
	
	List<DataHolder_Shop.ShopData> m_unlockedItems = new List<DataHolder_Shop.ShopData>();
	public List<DataHolder_Shop.ShopData> UnlockedItems{get{return m_unlockedItems;}}

	public override void Initialize()
	{
		base.Initialize();
	}
	
	public void AddFriend(string InName, int InScore, bool InIsAJ)
	{
		GameObject newGO = SharedData.Instance(m_friendScorePrefab) as GameObject;
		// The marker is placed under the parent with zero local offset and identity rotation, then
		// detached. It therefore starts at the parent's world position but no longer moves with
		// it.
		newGO.transform.parent = m_friendScoresParent;
		newGO.transform.localPosition = SharedData.Zero;
		newGO.transform.localRotation = SharedData.Identity;
		newGO.transform.parent = null;
		UI_FriendScore score = newGO.GetComponent<UI_FriendScore>();
		score.Score = InScore;
		score.Name = InName;
		score.IsAJ = InIsAJ;
		m_friendScores.Add(score);
	}
	
	public void ResumeGameplay()
	{
		m_resumeTimer = m_resumeTime;
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		
		Actor_Player.EScreenProgress progress = Core.GameManager.ObjectManager.Player.ScreenProgress;
		
		bool showHud = Core.StatManager.LocalStateManager==StatManager.ELocalStateManager.GAMEPLAY &&
			progress!=Actor_Player.EScreenProgress.LEADERBOARD &&
			progress!=Actor_Player.EScreenProgress.SUMMARY;
		
		SharedData.SetActiveUI(m_root,showHud);
		
		bool reviving = progress==Actor_Player.EScreenProgress.REVIVE;
		
		// The countdown label shows only while the game is still paused; once play resumes it
		// hides even if time remains.
		bool showResume = showHud && m_resumeTimer>0 && Core.GameManager.GetPaused();
		
		SharedData.SetActiveUI(m_labelResumeTime.gameObject,showResume);
		
		if (showResume)
		{
			m_labelResumeTime.text = SharedData.FormatNumber(m_resumeTimer);
		}
		
		if (showHud)
		{
			// The countdown halts while the options panel is open, so time spent in options does
			// not count.
			if (m_resumeTimer>0 && !Core.GameManager.ObjectManager.TopBar.m_options.activeSelf)
			{
				m_resumeTimer -= Time.deltaTime;
				
				int currentTimer = Mathf.RoundToInt(m_resumeTimer);
				
				// As the timer falls from 3.4, the rounded value changes to 3, 2 and 1 and each
				// change plays the sound; reaching 0 plays nothing.
				if (m_priorTimer!=currentTimer && currentTimer!=0)
				{
					SharedData.PlayAudio("Count Down");
					m_priorTimer = currentTimer;
				}
				
				// Play resumes once 0.6 seconds or less remain. The timer keeps falling
				// afterwards, but the label hides as soon as the game is unpaused.
				if (m_resumeTimer<=0.6f)
				{
					Core.GameManager.SetPaused(false);
				}
			}
		
			// Acts only on a change of revive state, so the death sound and fail music play once
			// on entering revive rather than every frame.
			if (m_showRevive != reviving)
			{
				SharedData.SetActiveUI(m_revive,reviving);
				if (reviving)
				{
					SharedData.PlayAudio("Player Death");
					SharedData.PlayMusic("Music Fail");
				}
				m_showRevive = reviving;
			}
			
			DisplayPlayerName();
			
			int height = (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
			
			DataHolder_Shop.ShopData shopData = Core.GameManager.ObjectManager.DataHolderShop.m_shopData[m_shopIdx];
			
			int unlockHeight = shopData.m_heightToUnlock;
			
			// A height to unlock of 0 or less marks an item that height never unlocks.
			if (shopData.m_enabled && unlockHeight>0 && height>=unlockHeight)
			{
				bool alreadyUnlocked = Core.StatManager.ExternalGetShopDataIsUnlocked(shopData);
				
				if (!alreadyUnlocked)
				{
					Debug.Log("Unlocked: "+shopData.m_id);
					Core.StatManager.SetShopDataIsUnlocked(shopData);
					UI_Toast.Toast toast = new UI_Toast.Toast();
					toast.m_locKey = shopData.m_locName;
					toast.m_spriteL = "icn_unlock";
					toast.m_spriteR = shopData.m_spriteName;
					Core.GameManager.ObjectManager.Toast.AddToast(toast,true);
					// Keeps the same item from being listed twice in UnlockedItems.
					if (!m_unlockedItems.Contains(shopData))
					{
						m_unlockedItems.Add(shopData);
						Debug.Log("Added "+shopData.m_id+" to unlocked items list");
					}
				}
			}
			
			// One entry is checked per heartbeat, so with 20 shop entries each item is looked at
			// every 20th heartbeat while the HUD shows.
			m_shopIdx++;
			
			if (m_shopIdx >= Core.GameManager.ObjectManager.DataHolderShop.m_shopData.Count)
			{
				m_shopIdx = 0;
			}
		}
	}

	void DisplayPlayerName()
	{
		float objectY = Core.GameManager.ObjectManager.LevelManager.MoveLevelY;
		objectY += Core.GameManager.ObjectManager.Player.JumpMove;
		
		for (int i=0; i<m_friendScores.Count; i++)
		{
			Vector3 playerPosition = m_friendScores[i].gameObject.transform.position;
			// Turns the friend's score into a level height by dividing by the level multiplier,
			// then adds the current scroll and jump offset. For example, a score of 500 with a
			// multiplier of 10 gives 50 plus that offset.
			playerPosition.y = m_friendScores[i].Score/Core.GameManager.ObjectManager.LevelManager.MoveLevelYMultiplier;
			playerPosition.y += objectY;
			
			// Projects the point through the main camera into viewport space and back out through
			// the HUD camera, so the marker sits at the matching screen height. Zeroing x and z
			// keeps it on the HUD's centre line.
			playerPosition = Camera.main.WorldToViewportPoint(playerPosition);
			playerPosition = m_cameraComponent.ViewportToWorldPoint(playerPosition);
			playerPosition.x = 0;
			playerPosition.z = 0;
			
			m_friendScores[i].gameObject.transform.position = playerPosition;
			SharedData.SetActiveUI(m_friendScores[i].gameObject,true);
		}
	}
	
	public void BtnClicked_Pause()
	{
		Core.GameManager.SetPaused(!Core.GameManager.GetPaused());
	}
}
