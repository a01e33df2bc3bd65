/*
 * Shows one leaderboard row, filled either from a local saved score or from one of two online
 * record types, and lets the player type a name into a freshly earned local row. The Set methods
 * copy a record into fields, and FormatDisplay writes those fields to labels and colors. Heartbeat
 * runs the on-screen keyboard while the row is editable, and SaveLeaderboard stores the typed name
 * in the local list. BtnClicked opens the friend view for whichever record last filled the row.
 */
using UnityEngine;
using System.Collections.Generic;



public class UI_LeaderboardFriend : UI 
{
	public UILabel m_labelRank;
	public UILabel m_labelName;
	public UILabel m_labelScore;

	public UISprite m_woodBG;
	public List<UISprite> m_woodFGSprites = new List<UISprite>();
	public List<UILabel> m_leaderboardLabels = new List<UILabel>();
	
	bool m_friendSet;
	
	bool m_editable;
	public bool Editable
	{
		get
		{
			return m_editable;
		}
		set
		{
			m_editable = value;
		}
	}
	
	int m_actualID;
	int m_score;
	int m_rank;
	int m_revives;
	string m_name = string.Empty;

	public Color m_initialColor;
	public Color m_editColor;
	public Color m_activeGameWoodColor;
	public Color m_activeGameWoodColorFG;
	public Color m_defaultColor;
	public Color m_defaultGameWoodColor;
	public Color m_defaultGameWoodColorFG;
	
	bool m_highlight;
	
	bool m_inputSet;
	bool m_keyboardOpened;
	TouchScreenKeyboard m_keyboard;

	public GameObject m_usedRevives;
	public UILabel m_labelRevives;

	public FensaRioManager.AJPlayer m_ajPlayer;
	public FensaRioManager.AJBuddy m_ajBuddy;

	EPlayerType m_playerType;
	public enum EPlayerType {LOCAL,AJPLAYER,AJBUDDY};

	public void BtnClicked()
	{
		// Empty rows, and taps made while a keyboard is visible, are ignored, so tapping during
		// name entry does not open the friend view.
		if (m_labelName.text.Length<=0)
		{
			return;
		}

		bool keyboardOpen = TouchScreenKeyboard.visible;
		
		if (!keyboardOpen)
		{
			switch(m_playerType)
			{
			case EPlayerType.LOCAL:
				// m_actualID indexes the local list directly, as set by SetLocal.
				Core.GameManager.ObjectManager.Results.ShowFriend(Core.StatManager.LocalLeaderboardPlayers[m_actualID]);
				break;
			case EPlayerType.AJBUDDY:
				if (m_name.Length>0)
				{
					Core.GameManager.ObjectManager.Results.ShowFriend(m_ajBuddy);
				}
				break;
			case EPlayerType.AJPLAYER:
				if (m_name.Length>0)
				{
					Core.GameManager.ObjectManager.Results.ShowFriend(m_ajPlayer);
				}
				break;
			}
		}
	}
	
	void FormatDisplay()
	{
		m_labelName.text = m_name;
		
		string rank = string.Empty;
		string score = string.Empty;
		
		// A rank or score of 0 leaves its label blank, which is how ResetPlayer shows an empty
		// row.
		if (m_rank>0)
		{
			rank = SharedData.FormatNumber(m_rank);
		}
		
		if (m_score>0)
		{
			score = SharedData.FormatNumber(m_score);
		}
		
		m_labelRank.text = rank;
		m_labelScore.text = score;
		m_labelRevives.text = SharedData.FormatNumber(m_revives);
		
		SharedData.SetActiveUI(m_usedRevives,m_revives>0);

		// Highlight colors are reapplied only when the background color differs, while the default
		// branch repaints foreground sprites and labels on every call.
		if (m_highlight)
		{
			if (m_woodBG.color != m_activeGameWoodColor)
			{
				m_woodBG.color = m_activeGameWoodColor;
				foreach(UISprite foregroundSprite in m_woodFGSprites)
				{
					foregroundSprite.color = m_activeGameWoodColorFG;
				}
				foreach(UILabel label in m_leaderboardLabels)
				{
					label.color = m_editColor;
				}
			}
		}
		else
		{
			if (m_woodBG.color != m_defaultGameWoodColor)
			{
				m_woodBG.color = m_defaultGameWoodColor;
			}

			foreach(UISprite foregroundSprite in m_woodFGSprites)
			{
				foregroundSprite.color = m_defaultGameWoodColorFG;
			}
			foreach(UILabel label in m_leaderboardLabels)
			{
				label.color = m_defaultColor;
			}
		}
	}
	
	public void ResetPlayer()
	{
		m_name = string.Empty;
		m_score = 0;
		m_revives = 0;
		m_rank = 0;
		m_editable = false;
		m_highlight = false;
		FormatDisplay();
	}
	
	public void SetAJ(FensaRioManager.AJBuddy InAJBuddy)
	{
		m_playerType = EPlayerType.AJBUDDY;
		m_ajBuddy = InAJBuddy;
		m_name = m_ajBuddy.m_name;
		m_score = m_ajBuddy.m_score;
		m_rank = m_ajBuddy.m_rank;
		m_revives = m_ajBuddy.m_revives;
		
		m_highlight = IsMyName();
		
		FormatDisplay();
	}
	
	public void SetAJ(FensaRioManager.AJPlayer InAJPlayer)
	{
		m_playerType = EPlayerType.AJPLAYER;
		m_ajPlayer = InAJPlayer;
		m_name = m_ajPlayer.m_name;
		m_score = m_ajPlayer.m_score;
		m_rank = m_ajPlayer.m_rank;
		m_revives = m_ajPlayer.m_revives;
		
		m_highlight = IsMyName();
		
		FormatDisplay();
	}
	
	bool IsMyName()
	{
		bool highlight = false;

		// Both names are lowercased, so the match ignores case.
		string rowName = m_name.ToLower();

		string loginName = Core.StatManager.GetFensaRioLoginName().ToLower();
		
		if (rowName==loginName)
		{
			highlight = true;
		}
		
		return highlight;
	}

	public void SetLocal(int InID, int InNewScore)
	{
		m_playerType = EPlayerType.LOCAL;
		m_actualID = InID;
		m_name = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_name;
		// Rows are filled in list order, so index 0 becomes rank 1.
		m_rank = InID+1;
		m_score = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_score;
		m_revives = Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_revives;
		
		// A row is editable and highlighted when its stored score equals the score just earned;
		// for example, a new score of 1200 matches the row holding 1200. On the menu the row is
		// never editable.
		m_editable = InNewScore==m_score;
		m_highlight = InNewScore==m_score;
		if (Core.StatManager.LocalStateManager==StatManager.ELocalStateManager.MENU)
		{
			m_editable = false;
		}
		FormatDisplay();
	}

	public override void Heartbeat()
	{
		base.Heartbeat();
		
		Actor_Player.EScreenProgress progress = Core.GameManager.ObjectManager.Player.ScreenProgress;
		
		// Name entry runs only on the leaderboard screen and not while the unlocks view is shown.
		if (progress!=Actor_Player.EScreenProgress.LEADERBOARD || Core.GameManager.ObjectManager.Results.ShowUnlocks)
		{
			return;
		}
		
		if (m_editable)
		{
			// Opens the keyboard once, prefilled with the saved name or, when logged in with no
			// saved name, the login name.
			if (!m_keyboardOpened)
			{
				string playerName = Core.StatManager.GetName();
				if (Core.FensaRioManager.IsLoggedIn && playerName.Length<=0)
				{
					playerName = Core.StatManager.GetFensaRioLoginName();
				}
				
				m_keyboard = TouchScreenKeyboard.Open(playerName);
				m_keyboardOpened = true;
			}
			
			if (m_keyboard!=null)
			{
				// Caps the name at 13 characters by trimming the keyboard's own text, so the limit
				// holds as the player types.
				if (m_keyboard.text.Length>13)
				{
					m_keyboard.text = m_keyboard.text.Substring(0,13);
				}
				
				m_labelName.text = m_keyboard.text;
				
				// Only a non-empty name that passes the name check on both the label and the
				// keyboard text can be saved.
				if (m_keyboard.text.Length>0 && Core.StatManager.IsSafeName(m_labelName.text) && Core.StatManager.IsSafeName(m_keyboard.text))
				{
					// Finishing with done, or dismissing the keyboard, saves the typed name. A
					// cancel instead restores and saves the prior name.
					if (m_keyboard.done || !m_keyboard.active)
					{
						SaveLeaderboard();
						m_keyboard = null;
						m_editable = false;
					}
					else
					{
						if (m_keyboard.wasCanceled)
						{
							string playerName = Core.StatManager.GetName();
							if (Core.FensaRioManager.IsLoggedIn && playerName.Length<=0)
							{
								playerName = Core.StatManager.GetFensaRioLoginName();
							}
							m_labelName.text = playerName;
							SaveLeaderboard();
							m_keyboard = null;
							m_editable = false;
						}
					}
				}
				else
				{
					// An empty or rejected name is not saved. When the keyboard closes, the opened
					// flag clears so the next heartbeat reopens it.
					if (m_keyboard.done || !m_keyboard.active || m_keyboard.wasCanceled)
					{
						m_keyboardOpened = false;
					}
				}
			}
		}
	}
	
	public void SaveLeaderboard()
	{
		string playerName = m_labelName.text;
		
		Core.StatManager.SetName(playerName);
		// Writes the name into the same local entry SetLocal read from, then persists the names.
		Core.StatManager.LocalLeaderboardPlayers[m_actualID].m_name = playerName;
		Core.StatManager.SaveScoreNames();
		m_editable = false;
	}
}
