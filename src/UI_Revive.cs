using UnityEngine;

/// <summary>
/// The HUD's revive panel (UI_Hud.m_revive), shown while the player's screen progress is REVIVE.
/// A revive costs the region data's percentage of the run's score in gems, never less than its
/// minimum; with too few gems it is refused with the not-enough-gems popup. Ending the run moves
/// the screen progress on to the summary.
/// </summary>
public class UI_Revive : UI
{
	public UILabel m_labelCost;

	public override void OnEnable()
	{
		base.OnEnable();

		// The score does not change while the player is down, so the cost is shown once per death.
		m_labelCost.text = SharedData.FormatNumber(ReviveCost());
	}

	/// <summary>
	/// Example: a score of 350 at 100 percent costs 350 gems; a score of 120 costs the minimum 200.
	/// </summary>
	public static int ReviveCost()
	{
		DataHolder_Region dataHolder = Core.GameManager.ObjectManager.DataHolderRegion;
		int cost = Mathf.FloorToInt(Core.GameManager.ObjectManager.LevelManager.GetScore() * dataHolder.m_reviveCostPercentage / 100f);

		return Mathf.Max(dataHolder.m_reviveMinimum, cost);
	}

	public void BtnClicked_Revive()
	{
		if (Core.GameManager.ObjectManager.Player.ScreenProgress != Actor_Player.EScreenProgress.REVIVE)
		{
			return;
		}

		int cost = ReviveCost();

		if ((int)Core.StatManager.GetGems() < cost)
		{
			Core.GameManager.ObjectManager.TopBar.PopupGemsNotEnough(true);
			return;
		}

		Core.StatManager.ExternalAddGems(-cost);
		Core.GameManager.ObjectManager.Player.Revive();
	}

	public void BtnClicked_EndRun()
	{
		if (Core.GameManager.ObjectManager.Player.ScreenProgress == Actor_Player.EScreenProgress.REVIVE)
		{
			Core.GameManager.ObjectManager.Player.ScreenProgress = Actor_Player.EScreenProgress.SUMMARY;
		}
	}
}
