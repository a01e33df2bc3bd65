using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A run, from the menu's Play to the results.</summary>
public class RunTests : GameTest
{
    public RunTests() { Random.seed = 5; }

    private static Actor_Player Player { get { return Objects.Player; } }

    private static void Play()
    {
        ToMenu();
        Host.Press("Menu", "BtnClicked_Play");
        Host.Frames(90);
    }

    /// <summary>Plays like a player watching the screen: tilts towards the highest platform in view
    /// below; stops when the player is down.</summary>
    private static void Steer(int frames)
    {
        for (int i = 0; i < frames && Player.ScreenProgress != Actor_Player.EScreenProgress.REVIVE; i++)
        {
            Vector3 at = Player.transform.position;
            Platform below = Objects.LevelManager.m_platforms
                .Where(p => p != null && p.OnScreen && p.transform.position.y < at.y - 0.05f)
                .OrderByDescending(p => p.transform.position.y).FirstOrDefault();
            float tilt = below != null ? Mathf.Clamp((below.transform.position.x - at.x) * 2f, -1f, 1f) : 0f;
            Host.Run("tilt " + tilt.ToString(CultureInfo.InvariantCulture));
            Host.Frames(1);
        }
    }

    /// <summary>Runs sideways across the screen, missing the platforms, until the revive panel is up.</summary>
    private static void Die()
    {
        Host.Run("tilt 1");
        for (int i = 0; i < 3000 && Player.ScreenProgress != Actor_Player.EScreenProgress.REVIVE; i++) Host.Frames(1);
        Host.Frames(30);
    }

    [Fact]
    public void PlayStartsARunThatBouncesUpThePlatforms()
    {
        Play();
        Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, Core.StatManager.LocalStateManager);
        Assert.True(Vector3.Distance(Objects.Cameras.transform.localPosition, Objects.Cameras.m_gameCameraPosition) < 0.2f);
        Assert.True(Player.InGamePlay);

        // Tilting right moves the player right until it leaves the screen and comes back on the left.
        float lowest = Player.transform.position.x;
        Host.Run("tilt 1");
        for (int i = 0; i < 40; i++) { Host.Frames(1); lowest = Mathf.Min(lowest, Player.transform.position.x); }
        Assert.True(Player.transform.position.x > lowest && lowest < -3f);

        Steer(700);
        Assert.True((int)Objects.LevelManager.HeightGainedInt > 300);
        Assert.Equal(1, Objects.LevelManager.RegionIndex);
        Assert.Equal(20, Objects.LevelManager.m_platforms.Count);
        Assert.Equal(3, Objects.LevelManager.m_walls.Count);
        Assert.Contains("m_labelHeight: " + SharedData.FormatNumber((int)Objects.LevelManager.HeightGainedInt), Host.Show());
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void ADeathOffersARevivePaidInGemsOrEndsTheRunToTheSummary()
    {
        Play();
        Steer(300);
        Die();
        Assert.Equal(Actor_Player.EScreenProgress.REVIVE, Player.ScreenProgress);
        // The region data: 100 percent of the score in gems, at least 200.
        int cost = Mathf.Max(200, Objects.LevelManager.GetScore());
        Assert.Contains("ReviveCost: " + SharedData.FormatNumber(cost), Host.Show());

        Core.StatManager.ExternalAddGems(cost - 1 - (int)Core.StatManager.GetGems());
        Host.Press("Revive", "BtnClicked_Revive");
        Assert.True(Objects.TopBar.m_popupGemsNotEnough.activeSelf);
        Assert.Equal(cost - 1, (int)Core.StatManager.GetGems());
        Assert.Equal(Actor_Player.EScreenProgress.REVIVE, Player.ScreenProgress);

        Core.StatManager.ExternalAddGems(1);
        Host.Press("Revive", "BtnClicked_Revive");
        Assert.Equal(0, (int)Core.StatManager.GetGems());
        Host.Frames(60);
        Assert.True(Player.Alive && Player.transform.position.y > 0f);
        Assert.False(Objects.HUD.m_revive.activeInHierarchy);

        Die();
        Host.Press("Revive", "BtnClicked_EndRun");
        Host.Frames(2);
        Assert.Equal(Actor_Player.EScreenProgress.SUMMARY, Player.ScreenProgress);
        Assert.False(Objects.HUD.m_root.activeSelf);
        Assert.True(Objects.Results.Summary.gameObject.activeInHierarchy);
        Assert.Equal(0, Debug.ErrorCount);
    }
}
