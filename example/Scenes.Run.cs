// The run's part of the "Game" scene: the HUD's root with its revive panel, and the results' pages.
using UnityEngine;

public static partial class Scenes
{
    private static void BuildRun(ObjectManager om)
    {
        // The HUD root holds the friends' height markers and the revive panel, so the panel hides
        // with the HUD; an active sibling keeps NGUI from waking the panel with the root.
        UI_Hud hud = om.HUD;
        hud.m_root = Child(hud.gameObject, "HudRoot", false);
        hud.m_friendScoresParent = Child(hud.m_root, "FriendScores").transform;
        UI_Revive revive = Child(hud.m_root, "Revive", false).AddComponent<UI_Revive>();
        hud.m_revive = revive.gameObject;
        revive.m_labelCost = Add<UILabel>(revive.gameObject, "ReviveCost");

        // The results root holds the leaderboard (its rows in the grid), summary and unlock pages.
        UI_Results results = om.Results;
        results.m_root = Child(results.gameObject, "ResultsRoot", false);
        results.m_leaderboardGO = Child(results.m_root, "Leaderboard", false);
        results.m_leaderboardGrid = Add<UIGrid>(results.m_leaderboardGO, "Grid");
        results.m_labelScore = Add<UILabel>(results.m_leaderboardGO, "m_labelScore");
        results.m_labelBonus = Add<UILabel>(results.m_leaderboardGO, "m_labelBonus");
        results.m_labelRecord = Add<UILabel>(results.m_leaderboardGO, "m_labelRecord");
        results.m_summaryGO = Child(results.m_root, "SummaryPage", false);
        results.Summary.transform.SetParent(results.m_summaryGO.transform, false);
        results.m_unlocksGO = Child(results.m_root, "Unlocks", false);
        results.m_unlockedSprite = Add<UISprite>(results.m_unlocksGO, "UnlockedSprite");
        results.m_labelUnlockedAmount = Add<UILabel>(results.m_unlocksGO, "UnlockedAmount");
    }
}
