/*
 * Drives the end-of-run results screen and the menu's leaderboard view. Each frame, Heartbeat
 * reads the player's screen progress to choose among the summary, unlocks and leaderboard pages.
 * It also saves stats once per run, refreshes score labels and, while a tab switch is pending,
 * waits for the online fetches before filling the ten pooled rows. SetSelection is the single
 * entry for switching between the device, buddies and online tabs: it highlights a plank, fills
 * local rows or starts a fetch, and sets m_settingLeaderboard for Heartbeat to finish. SetTweens
 * later works out the active tab from which plank has the highlight color.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Results : UI 
{
    /// <summary>
    /// Values start at 1, so BUDDIES is 2 and AJ is 3. An unassigned m_leaderboard (0) matches no
    /// case in SetSelection; Initialize assigns LOCAL.
    /// </summary>
    public enum ELeaderboard
	{
		LOCAL = 1,
		BUDDIES,
		AJ
	}
	
	//Properties
	public bool ShowUnlocks
	{
		get
		{
			return m_showUnlocks;
		}
	}
	
	public GameObject m_root = null;
	
	//Pages
	public GameObject m_leaderboardGO = null;
	public GameObject m_summaryGO = null;		
	public GameObject m_unlocksGO = null;
	public GameObject m_unlocksScrollButtonsGO = null;
	public GameObject m_prefabLeaderboardFriend = null;
	
	public GameObject m_noInternet = null;
	public GameObject m_notLoggedIn = null;
	public GameObject m_gameSummary = null;
	public GameObject m_buttonReplay = null;
	
	public UI_Summary Summary = null;
	
	public UIGrid m_leaderboardGrid = null;
	public UILabel m_labelScore;
	public UILabel m_labelBonus;
	public UILabel m_labelRecord;
	public UILabel m_labelWorldRecord;

	public UILabel m_labelUnlockedAmount;
	
	/// <summary>
	/// Hold the stats of the entry passed to the latest ShowFriend overload; FormatFriendDisplay
	/// reads them to fill m_friendDetails.
	/// </summary>
	private string m_friendName;
	private int m_friendScore = 0;
	private int m_friendRevives = 0;
	private int m_friendFans = 0;
	private int m_friendSprings = 0;
	private int m_friendTrampolines = 0;
	private int m_friendCannons = 0;
	private int m_friendRockets = 0;
	
	private int m_friendJetpacks = 0;
	private int m_friendMagnets = 0;
	private int m_friendShields = 0;
	
	/// <summary>
	/// Serializable so its label and icon references can be assigned in the Unity inspector.
	/// </summary>
	[System.Serializable]
	public class FriendDetails
	{
		public GameObject m_details = null;
		public GameObject m_jetpack = null;
		public GameObject m_shield = null;
		public GameObject m_magnet = null;
		
		public UILabel m_labelName;
		public UILabel m_labelScore;
		public UILabel m_labelRevives;
		
		public UILabel m_labelFanAmount;
		public UILabel m_labelSpringAmount;
		public UILabel m_labelTrampolineAmount;
		public UILabel m_labelCannonAmount;
		public UILabel m_labelRocketAmount;
	}
	public FriendDetails m_friendDetails;
	
	/// <summary>
	/// Initialize fills this list with ten row instances. Every fill, reset and submit loop walks
	/// it, so its count caps how many entries are shown.
	/// </summary>
	public List<UI_LeaderboardFriend> m_leaderboardFriends = new List<UI_LeaderboardFriend>();
	private bool m_leaderboardSet = false;
	private bool m_usedJetpack = false;
	private bool m_usedMagnet = false;
	private bool m_usedShield = false;
	
	/// <summary>
	/// Once BtnClicked_UnlocksClose sets this, Heartbeat keeps the unlocks page hidden, since
	/// nothing in this class clears it.
	/// </summary>
	private bool m_unlocksClosed = false;
	private bool m_unlocksSlamClosed = false;

	/// <summary>
	/// m_statsSaved limits SaveStats to one call; this class never resets it.
	/// </summary>
	private bool m_statsSaved = false;
	private bool m_showUnlocks = false;

	public UISprite m_unlockedSprite = null;

	public UISprite m_devicePlank = null;
	public UISprite m_buddiesPlank = null;
	public UISprite m_fensarioPlank = null;
	public UILocalize m_locUnlockedName = null;
	public Color m_tabHighlightColor;
	public Color m_tabBaseColor;
	/// <summary>
	/// Index into HUD.UnlockedItems; Heartbeat moves it to the last item whenever the unlocks page
	/// changes visibility.
	/// </summary>
	private int m_unlockedIdx = 0;
	
	public TweenPosition m_deviceBtnTween = null;
	public TweenPosition m_buddiesBtnTween = null;
	public TweenPosition m_ajBtnTween = null;
	
	/// <summary>
	/// Set by SetSelection and cleared by Heartbeat once neither a buddies nor a leaderboard
	/// request is in progress.
	/// </summary>
	private bool m_settingLeaderboard = false;
	private bool m_savingStats = false;
	private ELeaderboard m_leaderboard;
	
	/// <summary>
	/// m_setSelection makes UpdateLeaderboard apply the current tab again once per leaderboard
	/// showing. m_localLeaderboardSet forces the LOCAL tab on each new showing. Heartbeat clears
	/// both when the leaderboard hides.
	/// </summary>
	private bool m_setSelection = false;
	private bool m_localLeaderboardSet = false;
	
	/// <summary>
	/// Wraps forward: with 3 unlocked items, index 2 becomes 3, which exceeds Count-1 = 2, so it
	/// goes back to 0.
	/// </summary>
	public void BtnClicked_UnlockedNext()
	{
		++m_unlockedIdx;
		if(m_unlockedIdx > Core.GameManager.ObjectManager.HUD.UnlockedItems.Count-1)
		{
			m_unlockedIdx = 0;
		}
	}
	/// <summary>
	/// Wraps backward: index 0 becomes -1 and jumps to Count-1, so with 3 items it lands on 2.
	/// </summary>
	public void BtnClicked_UnlockedPrev()
	{
		--m_unlockedIdx;
		if(m_unlockedIdx < 0)
		{
			m_unlockedIdx = Core.GameManager.ObjectManager.HUD.UnlockedItems.Count-1;
		}
	}
	
	public override void Initialize ()
	{
		base.Initialize ();
		
		//set all tab upper backgrounds to tabBaseColor Here
		m_devicePlank.color = m_tabBaseColor;
		m_buddiesPlank.color = m_tabBaseColor;
		m_fensarioPlank.color = m_tabBaseColor;
		
		//10 Starting Positions
		for(int i=0; i<10; ++i)
		{
			GameObject go = SharedData.Instance(m_prefabLeaderboardFriend) as GameObject;
			go.transform.parent = m_leaderboardGrid.gameObject.transform;
			go.transform.localPosition = SharedData.Zero;
			go.transform.localRotation = SharedData.Identity;
			go.transform.localScale = SharedData.One;
			go.name = "Friend: " + i;
			
			UI_LeaderboardFriend leaderboardFriend = go.GetComponent<UI_LeaderboardFriend>();
			m_leaderboardFriends.Add (leaderboardFriend);
		}
		// Called once after all rows are parented, so the grid arranges all ten together.
		m_leaderboardGrid.Reposition();
		
		SetSelection(ELeaderboard.LOCAL);
	}
	
	public override void Heartbeat ()
	{
		base.Heartbeat ();
		
        Actor_Player.EScreenProgress screenProgress = Core.GameManager.ObjectManager.Player.ScreenProgress;
        bool showSummary = screenProgress == Actor_Player.EScreenProgress.SUMMARY;
		// Unlocks show only outside the summary stage, only when the HUD holds at least one
		// unlocked item and only until the player closes the page.
		bool showUnlocks  = screenProgress != Actor_Player.EScreenProgress.SUMMARY && Core.GameManager.ObjectManager.HUD.UnlockedItems.Count > 0 && !m_unlocksClosed;

		// Whenever visibility flips, in either direction, the index jumps to the newest (last)
		// unlocked item.
		if(m_showUnlocks != showUnlocks)
		{
			m_unlockedIdx = Core.GameManager.ObjectManager.HUD.UnlockedItems.Count-1;
			m_showUnlocks = showUnlocks;
		}
		
		// The leaderboard shows at the LEADERBOARD stage of a run or when the menu category is
		// LEADERBOARDS.
		bool showLeaderboard = screenProgress == Actor_Player.EScreenProgress.LEADERBOARD || 
			Core.GameManager.ObjectManager.Menu.CurrentCategory == DataHolder_Shop.EShopCategory.LEADERBOARDS;
			
		SharedData.SetActiveUI(m_root, showLeaderboard || showSummary);
		
		// Clearing this while the leaderboard is hidden makes its next showing start on the LOCAL
		// tab.
		if(!showLeaderboard)
		{
			if(m_localLeaderboardSet)
			{
				m_localLeaderboardSet = false;
			}
		}
		if(!m_root.activeInHierarchy)
		{
			return;							//this code needed so we don't keep calling replay on every callback btnClicked until Replay animation ends- Results_HideOtherUI
		}
		
		if(!m_localLeaderboardSet && showLeaderboard)
		{
			SetSelection(ELeaderboard.LOCAL);
			m_localLeaderboardSet = true;
		}
		
		SharedData.SetActiveUI(m_leaderboardGO, showLeaderboard);
		SharedData.SetActiveUI(m_unlocksGO, showUnlocks);
		SharedData.SetActiveUI(m_summaryGO, showSummary);

        // At these two stages only the page visibility is set. No stats are saved, and neither the
        // unlocks nor the leaderboard is refreshed.
        if (screenProgress == Actor_Player.EScreenProgress.JOEY_UNLOCKED
            || screenProgress == Actor_Player.EScreenProgress.LOGIN)
        {
            return;
        }

        // Saves the player's stats the first time the leaderboard shows during gameplay; later
        // showings skip it because m_statsSaved stays true.
        if (showLeaderboard &&
			Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY && 
			!m_savingStats && 
			!m_statsSaved)
		{
			m_savingStats = true;
			Core.GameManager.ObjectManager.Player.SaveStats();
			m_statsSaved = true;
			m_savingStats = false;
		}
		
		if(showUnlocks)
		{
			DataHolder_Shop.ShopData unlockedItem = Core.GameManager.ObjectManager.HUD.UnlockedItems[m_unlockedIdx];
			
			// The sprite is reassigned only when its name changes, so pixel-perfect sizing is not
			// repeated every frame. Powerups are tinted from the boost color table at the item's
			// index; other types are white.
			if(m_unlockedSprite.spriteName != unlockedItem.m_spriteName)
			{
				Color c = Color.white;
				m_unlockedSprite.spriteName = unlockedItem.m_spriteName;
				if(unlockedItem.m_type == DataHolder_Shop.EType.POWERUP)
				{
					c = Core.GameManager.ObjectManager.DataHolderColor.m_boostColors[unlockedItem.m_index];
				}
				m_unlockedSprite.color = c;
				m_unlockedSprite.MakePixelPerfect();
			}
			
			// Localizes again only when the key changes.
			if(m_locUnlockedName.key != unlockedItem.m_locName)
			{
				m_locUnlockedName.key = unlockedItem.m_locName;
				m_locUnlockedName.Localize();
			}
			SharedData.SetActiveUI(m_unlocksScrollButtonsGO, Core.GameManager.ObjectManager.HUD.UnlockedItems.Count > 1);
			// The display is 1-based: index 0 of 3 items reads "1/3".
			int curItem = m_unlockedIdx+1;
			m_labelUnlockedAmount.text = curItem.ToString() + "/" + Core.GameManager.ObjectManager.HUD.UnlockedItems.Count;
		}

        // Cleared so the next leaderboard showing applies the tab again in UpdateLeaderboard.
        if (!showLeaderboard)
        {
            if (m_setSelection)
            {
                m_setSelection = false;
            }
            
            return;
        }

        // The replay button is hidden when the results are viewed from the menu.
        SharedData.SetActiveUI(m_buttonReplay, Core.StatManager.LocalStateManager != StatManager.ELocalStateManager.MENU);

        if (showLeaderboard)
        {
            UpdateLeaderboard();
        }

		// While a switch is pending, the tab tweens are updated every frame. Once both online
		// requests are idle, an online tab copies its fetched list into the rows and the pending
		// flag clears. For LOCAL the rows were already filled, so only the flag clears.
		if(m_settingLeaderboard)
		{
			SetTweens();
			
			if(!Core.FensaRioManager.GettingBuddies && !Core.FensaRioManager.GettingLeaderboards)
			{
				if(m_leaderboard == ELeaderboard.AJ)
				{
					SetAJ(Core.FensaRioManager.m_ajPlayers);
				}
				else if(m_leaderboard == ELeaderboard.BUDDIES)
				{
					SetAJ(Core.FensaRioManager.m_ajBuddies);
				}
				m_settingLeaderboard = false;
			}
		}
	}

	public void BtnClicked_UnlocksClose()
	{
		m_unlocksClosed = true;
	}

	/// <summary>
	/// Runs every frame the leaderboard is visible. The first call after each showing applies the
	/// current tab again, which repeats any online fetch, and shows the game summary only during
	/// gameplay. Labels then show this run's height as score, the current gem count as bonus and
	/// the stored score as record.
	/// </summary>
	public void UpdateLeaderboard()
	{
		//We have to set the data passed in here in order to ensure that the leaderboards are up to date
		if(!m_setSelection)
		{
			SetSelection(m_leaderboard);
			m_setSelection = true;
			SharedData.SetActiveUI(m_gameSummary, Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.GAMEPLAY);
		}
		
		int score = (int)Core.GameManager.ObjectManager.LevelManager.HeightGainedInt;
		
		m_labelScore.text = SharedData.FormatNumber(score);
		m_labelBonus.text = SharedData.FormatNumber((int)Core.StatManager.GetGems());
		
		m_labelRecord.text = SharedData.FormatNumber((int)Core.StatManager.GetScore());
	}

	public void SetLocal()
	{
		// Every row is reset, then given its index and this run's score.
		int myScore = Core.GameManager.ObjectManager.LevelManager.GetScore();
		for(int i=0; i<m_leaderboardFriends.Count; ++i)
		{
			m_leaderboardFriends[i].ResetPlayer();
			m_leaderboardFriends[i].SetLocal (i, myScore);
		}
    }

	/// <summary>
	/// Rows past the end of the list stay reset: three buddies fill rows 0 to 2 and leave rows 3 to
	/// 9 blank.
	/// </summary>
	public void SetAJ(List<FensaRioManager.AJBuddy> InAJBuddies)
	{
		for(int i=0; i<m_leaderboardFriends.Count; ++i)
		{
			m_leaderboardFriends[i].ResetPlayer();
			if(i < InAJBuddies.Count)
			{
				m_leaderboardFriends[i].SetAJ(InAJBuddies[i]);
			}
		}
	}

	/// <summary>
	/// Same fill as the buddies overload, for the global player list.
	/// </summary>
	public void SetAJ(List<FensaRioManager.AJPlayer> InAJPlayers)
	{
		for(int i=0; i<m_leaderboardFriends.Count; ++i)
		{
			m_leaderboardFriends[i].ResetPlayer();
			if(i < InAJPlayers.Count)
			{
				m_leaderboardFriends[i].SetAJ(InAJPlayers[i]);
			}
		}
	}
	
	/// <summary>
	/// Saves editable rows first, then unloads and reloads the current scene in the
	/// TRANS_TO_GAMEPLAY state.
	/// </summary>
	public void BtnClicked_Replay()
	{
		SubmitLeaderboardScores();
		SharedData.SetLoading();
		SharedData.Unload();
		Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_GAMEPLAY);
		SharedData.LoadLevel(Application.loadedLevelName);
	}

	/// <summary>
	/// Only rows reporting Editable are saved.
	/// </summary>
	private void SubmitLeaderboardScores()
	{
		for(int i=0; i<m_leaderboardFriends.Count; ++i)
		{
			if(m_leaderboardFriends[i].Editable)
			{
				m_leaderboardFriends[i].SaveLeaderboard();
			}
		}
	}

	/// <summary>
	/// Does nothing while the on-screen keyboard is visible, like the tab and options buttons. From
	/// the menu it hides this screen in place and clears the desired category. From gameplay it
	/// reloads the scene in the TRANS_TO_MENU state.
	/// </summary>
	public void BtnClicked_Menu()
	{
		if(KeyboardOnScreen())
		{
			return;
		}
		
		SubmitLeaderboardScores();

		SharedData.Unload();
		if(Core.StatManager.LocalStateManager == StatManager.ELocalStateManager.MENU)
		{
			SharedData.SetActiveUI(m_notLoggedIn, false);
			SharedData.SetActiveUI(m_root, false);
			Core.GameManager.ObjectManager.Menu.DesiredCategory = DataHolder_Shop.EShopCategory.UNASSIGNED;
			Core.GameManager.ObjectManager.TopBar.ShowTopBar();
		}
		else
		{
			SharedData.SetLoading();
			Core.StatManager.SetState(StatManager.ELocalStateManager.TRANS_TO_MENU);
			SharedData.LoadLevel(Application.loadedLevelName);
		}
	}

	/// <summary>
	/// Records the tab and logs analytics. LOCAL fills the rows at once. When logged in, an online
	/// tab highlights its plank and starts a fetch; when logged out, it shows the not-logged-in
	/// panel and blanks every row. In every case m_settingLeaderboard is set so Heartbeat finishes
	/// the online fill.
	/// </summary>
	private void SetSelection(ELeaderboard InLeaderboard)
	{
		m_leaderboard = InLeaderboard;
		
		bool loggedIn = Core.FensaRioManager.IsLoggedIn;

		switch(m_leaderboard)
		{
		case ELeaderboard.LOCAL:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.LEADERBOARD, "device");
			m_devicePlank.color = m_tabHighlightColor;
			m_buddiesPlank.color = m_tabBaseColor;
			m_fensarioPlank.color = m_tabBaseColor;
			SetLocal();
			SharedData.SetActiveUI(m_notLoggedIn, false);
			break;
		case ELeaderboard.BUDDIES:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.LEADERBOARD, "buddies");
			if(loggedIn)
			{
				m_devicePlank.color = m_tabBaseColor;
				m_buddiesPlank.color = m_tabHighlightColor;
				m_fensarioPlank.color = m_tabBaseColor;
				Core.FensaRioManager.GetBuddies();
			}
			else
			{
				SharedData.SetActiveUI(m_notLoggedIn, true);
				for(int i=0; i<m_leaderboardFriends.Count; ++i)
				{
					m_leaderboardFriends[i].ResetPlayer();
				}
			}
			break;
		case ELeaderboard.AJ:
			Core.AnalyticsManager.AnalyticsEvent(AnalyticsManager.EURI.LEADERBOARD, "fensario");
			if(loggedIn)
			{
				m_devicePlank.color = m_tabBaseColor;
				m_buddiesPlank.color = m_tabBaseColor;
				m_fensarioPlank.color = m_tabHighlightColor;
				Core.FensaRioManager.GetLeaderboard();
			}
			else
			{
				SharedData.SetActiveUI(m_notLoggedIn, true);
				for(int i=0; i<m_leaderboardFriends.Count; ++i)
				{
					m_leaderboardFriends[i].ResetPlayer();
				}
			}
			break;
		}
		Debug.Log ("Leaderboard set to: " + m_leaderboard.ToString());
		m_settingLeaderboard = true;
	}

	public void BtnClicked_Local()
	{
		if(KeyboardOnScreen())
		{
			return;
		}
		
		SetSelection(ELeaderboard.LOCAL);
	}

	public void BtnClicked_Buddies()
	{
		if(KeyboardOnScreen())
		{
			return;
		}
		
		SetSelection(ELeaderboard.BUDDIES);
	}

	public void BtnClicked_AJ()
	{
		if(KeyboardOnScreen())
		{
			return;
		}
		
		SetSelection(ELeaderboard.AJ);
	}
	
	private bool KeyboardOnScreen()
	{
		return TouchScreenKeyboard.visible;
	}

	public void BtnClicked_BackNotLoggedIn()
	{
		SharedData.SetActiveUI(m_notLoggedIn, false);
		SetSelection(ELeaderboard.LOCAL);
	}

	public void BtnClicked_Options()
	{
		if(KeyboardOnScreen())
		{
			return;
		}
		
		SharedData.SetActiveUI(Core.GameManager.ObjectManager.TopBar.m_options, true);
		SharedData.SetActiveUI(m_notLoggedIn, false);
		SetSelection(ELeaderboard.LOCAL);
	}
	
	/// <summary>
	/// Finds the active tab by comparing plank colors with the highlight color, so it relies on
	/// SetSelection painting one plank; if none is highlighted, no tween plays.
	/// </summary>
	private void SetTweens()
	{
		if(m_devicePlank.color == m_tabHighlightColor)
		{
			SharedData.PlayTween(m_deviceBtnTween, true);
			SharedData.PlayTween(m_buddiesBtnTween, false);
			SharedData.PlayTween(m_ajBtnTween, false);
		}
		else if(m_buddiesPlank.color == m_tabHighlightColor)
		{
			SharedData.PlayTween(m_buddiesBtnTween, true);
			SharedData.PlayTween(m_deviceBtnTween, false);
			SharedData.PlayTween(m_ajBtnTween, false);
		}
		else if (m_fensarioPlank.color == m_tabHighlightColor)
		{
			SharedData.PlayTween(m_ajBtnTween, true);
			SharedData.PlayTween(m_deviceBtnTween, false);
			SharedData.PlayTween(m_buddiesBtnTween, false);
		}
	}

	/// <summary>
	/// Each of the three overloads copies the same eleven stats from a local, buddy or global
	/// entry, then hands them to the shared formatter.
	/// </summary>
	public void ShowFriend(StatManager.LocalLeaderboardPlayer InLocalPlayer)
	{
		m_friendName = InLocalPlayer.m_name;
		m_friendScore = InLocalPlayer.m_score;
		m_friendRevives = InLocalPlayer.m_revives;
		m_friendFans = InLocalPlayer.m_fans;
		m_friendSprings = InLocalPlayer.m_springs;
		m_friendTrampolines = InLocalPlayer.m_trampolines;
		m_friendCannons = InLocalPlayer.m_cannons;
		m_friendRockets = InLocalPlayer.m_rockets;
		m_friendJetpacks = InLocalPlayer.m_jetpacks;
		m_friendMagnets = InLocalPlayer.m_magnets;
		m_friendShields = InLocalPlayer.m_shields;
		
		FormatFriendDisplay();
	}

	public void ShowFriend(FensaRioManager.AJBuddy InAJBuddy)
	{
		m_friendName = InAJBuddy.m_name;
		m_friendScore = InAJBuddy.m_score;
		m_friendRevives = InAJBuddy.m_revives;
		m_friendFans = InAJBuddy.m_fans;
		m_friendSprings = InAJBuddy.m_springs;
		m_friendTrampolines = InAJBuddy.m_trampolines;
		m_friendCannons = InAJBuddy.m_cannons;
		m_friendRockets = InAJBuddy.m_rockets;
		m_friendJetpacks = InAJBuddy.m_jetpacks;
		m_friendMagnets = InAJBuddy.m_magnets;
		m_friendShields = InAJBuddy.m_shields;
		
		FormatFriendDisplay();
	}

	public void ShowFriend(FensaRioManager.AJPlayer InAJPlayer)
	{
		m_friendName = InAJPlayer.m_name;
		m_friendScore = InAJPlayer.m_score;
		m_friendRevives = InAJPlayer.m_revives;
		m_friendFans = InAJPlayer.m_fans;
		m_friendSprings = InAJPlayer.m_springs;
		m_friendTrampolines = InAJPlayer.m_trampolines;
		m_friendCannons = InAJPlayer.m_cannons;
		m_friendRockets = InAJPlayer.m_rockets;
		m_friendJetpacks = InAJPlayer.m_jetpacks;
		m_friendMagnets = InAJPlayer.m_magnets;
		m_friendShields = InAJPlayer.m_shields;
		
		FormatFriendDisplay();
	}

	private void FormatFriendDisplay()
	{
		m_friendDetails.m_labelName.text = m_friendName;
		m_friendDetails.m_labelScore.text = SharedData.FormatNumber(m_friendScore);
		m_friendDetails.m_labelRevives.text = SharedData.FormatNumber(m_friendRevives);
		m_friendDetails.m_labelFanAmount.text = SharedData.FormatNumber(m_friendFans);
		m_friendDetails.m_labelSpringAmount.text = SharedData.FormatNumber(m_friendSprings);
		m_friendDetails.m_labelTrampolineAmount.text = SharedData.FormatNumber(m_friendTrampolines);
		m_friendDetails.m_labelCannonAmount.text = SharedData.FormatNumber(m_friendCannons);
		m_friendDetails.m_labelRocketAmount.text = SharedData.FormatNumber(m_friendRockets);
		
		// The jetpack, magnet and shield icons show only for counts above zero; those counts have
		// no number labels.
		SharedData.SetActiveUI(m_friendDetails.m_details, true);
		SharedData.SetActiveUI(m_friendDetails.m_jetpack, m_friendJetpacks>0);
		SharedData.SetActiveUI(m_friendDetails.m_magnet, m_friendMagnets>0);
		SharedData.SetActiveUI(m_friendDetails.m_shield, m_friendShields>0);
	}
}
