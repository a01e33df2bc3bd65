using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A run, from the menu's Play to the results.</summary>
public class RunTests : GameTest
{
    private static Actor_Player Player { get { return Objects.Player; } }

    /// <summary>A returning player's Play (the tutorial was seen before); the run's random draws
    /// start from the seed, whatever the menu drew.</summary>
    private static void PressPlay(int seed = 5)
    {
        Core.StatManager.SetTutorial(true);
        Random.seed = seed;
        Host.Press("Menu", "BtnClicked_Play");
    }

    private static void Play(int seed = 5)
    {
        ToMenu();
        PressPlay(seed);
        Host.Frames(90);
    }

    /// <summary>Plays like a player watching the screen: tilts towards the highest platform in view
    /// below, or one a little lower carrying a pickup; stops when the player is down or at what it
    /// waits for.</summary>
    private static void Steer(int frames, System.Func<bool> done = null)
    {
        for (int i = 0; i < frames && Player.ScreenProgress != Actor_Player.EScreenProgress.REVIVE && (done == null || !done()); i++)
        {
            Vector3 at = Player.transform.position;
            Platform[] below = Objects.LevelManager.m_platforms
                .Where(p => p != null && p.OnScreen && p.transform.position.y < at.y - 0.05f)
                .OrderByDescending(p => p.transform.position.y).ToArray();
            Platform target = below.FirstOrDefault(p => p.Attachment is Bonus && !(p.Attachment is Bonus_Gem) && p.transform.position.y > at.y - 4f)
                ?? below.FirstOrDefault();
            float tilt = target != null ? Mathf.Clamp((target.transform.position.x - at.x) * 2f, -1f, 1f) : 0f;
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

    private static void Until(System.Func<bool> done, int frames = 1200)
    {
        for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
    }

    /// <summary>Moves a platform's level coordinates so that it stands at that point.</summary>
    private static void Place(Platform platform, Vector3 at)
    {
        platform.Moveable.CoordX += at.x - platform.transform.position.x;
        platform.Moveable.CoordY += at.y - platform.transform.position.y;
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
        // The top bar shows the height of the frame before.
        int shown = int.Parse(Host.Show().First(l => l.StartsWith("m_labelHeight: ")).Substring(15), NumberStyles.AllowThousands);
        Assert.InRange(shown, 300, (int)Objects.LevelManager.HeightGainedInt);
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

        // From the results, Menu goes back to the menu.
        Until(() => Objects.Results.Summary.m_buttonFinish.activeSelf);
        Host.Press("Summary", "BtnClicked_SummaryFinish");
        Host.Press("m_popupLoginClose");
        Host.Press("Results", "BtnClicked_Menu");
        Host.Frames(150);
        Assert.Equal(StatManager.ELocalStateManager.MENU, Core.StatManager.LocalStateManager);
        Assert.True(Objects.Menu.m_root.activeInHierarchy);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void ARunEndsWithTheSummaryAndTheResultsAndStaysOnTheLocalBoard()
    {
        ToMenu();
        Host.Press("Menu", "Debug_AddGems");
        PressPlay();
        Steer(1500);
        Die();
        Host.Press("Revive", "BtnClicked_Revive");
        Steer(1500);
        Die();
        Host.Press("Revive", "BtnClicked_EndRun");

        // The summary counts height and gems, then each pickup's bonus, and awards the bonus gems.
        int height = (int)Objects.LevelManager.HeightGainedInt, gems = (int)Core.StatManager.GetGems();
        int bonus = Objects.LevelManager.BonusesUsed.Select((used, i) => used * Objects.DataHolderPickup.m_pickups[i].m_useBonus).Sum();
        int score = height + (int)Objects.LevelManager.GemsGained + bonus;
        Until(() => Objects.Results.Summary.m_buttonFinish.activeSelf);
        Host.Frames(120);
        Assert.Equal(gems + bonus, (int)Core.StatManager.GetGems());
        Assert.Contains("m_labelHeight: " + SharedData.FormatNumber(height), Host.Show());
        Assert.Contains("m_labelScore: " + SharedData.FormatNumber(score), Host.Show());

        // Finish: above 1000 the Joey popup, then the login offer (online, never asked), closed to
        // the results.
        Host.Press("Summary", "BtnClicked_SummaryFinish");
        Assert.Equal(Actor_Player.EScreenProgress.JOEY_UNLOCKED, Player.ScreenProgress);
        Host.Press("m_popupJoeyUnlockedClose");
        Assert.Equal(Actor_Player.EScreenProgress.LOGIN, Player.ScreenProgress);
        Host.Press("m_popupLoginClose");
        Host.Frames(5);
        Assert.True(Objects.Results.m_leaderboardGO.activeInHierarchy);
        Assert.Equal(score, (int)Core.StatManager.GetScore());

        // The unlock carousel shows what the run unlocked; closing it opens the name entry.
        Assert.Contains("UnlockedSprite [icn_boots]", Host.Show());
        Host.Press("Results", "BtnClicked_UnlockedNext");
        Host.Press("Results", "BtnClicked_UnlockedPrev");
        Assert.Contains("UnlockedAmount: 1/1", Host.Show());
        Host.Press("Results", "BtnClicked_UnlocksClose");
        Host.Frames(2);
        Assert.False(Objects.Results.m_unlocksGO.activeSelf);
        Host.Run("type Ann");
        Host.Frames(2);
        Assert.Contains("m_labelName: Ann", Host.Show());

        Host.Press("Results", "BtnClicked_Replay");
        Host.Frames(150);
        Assert.Equal(StatManager.ELocalStateManager.GAMEPLAY, Core.StatManager.LocalStateManager);
        Assert.True(Player.InGamePlay && Player.ScreenProgress == Actor_Player.EScreenProgress.UNASSIGNED);

        Host.Stop();
        Host.Start(DataFolder);
        Assert.Contains(Core.StatManager.LocalLeaderboardPlayers, p => p.m_name == "Ann" && p.m_score == score);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void TheLocalBoardKeepsTheTenBestHighestFirst()
    {
        ToMenu();
        Core.StatManager.ExternalSetScore(5500, 1, 0, 0, 0, 0, 0, 0, 0, 0);
        Core.StatManager.ExternalSetScore(500, 0, 0, 0, 0, 0, 0, 0, 0, 0);
        Host.Stop();
        Host.Start(DataFolder);
        int[] expected = { 10000, 9000, 8000, 7000, 6000, 5500, 5000, 4000, 3000, 2000 };
        Assert.Equal(expected, Core.StatManager.LocalLeaderboardPlayers.Select(p => p.m_score));
        Assert.Equal(5500, (int)Core.StatManager.GetScore());
    }

    [Fact]
    public void GemsAreCollectedAndAMonkeyThrowsOneToThePlayer()
    {
        Play();
        // A monkey in reach takes a gem in its hand and throws it; it homes in on the player.
        Steer(900, () => Object.FindObjectOfType<Monkey_Gem>() != null);
        Bonus_Gem thrown = Object.FindObjectOfType<Monkey_Gem>().m_gemAttached;
        int before = 0;
        Steer(300, () =>
        {
            if (!thrown.gameObject.activeInHierarchy) return true;
            before = (int)Objects.LevelManager.GemsGained;
            return false;
        });
        Assert.Equal(before + thrown.m_value, (int)Objects.LevelManager.GemsGained);

        int gems = (int)Core.StatManager.GetGems();
        Assert.Equal((int)Objects.LevelManager.GemsGained, gems);
        Host.Frames(1);
        Assert.Contains("m_labelGems: " + SharedData.FormatNumber(gems), Host.Show());
    }

    [Fact]
    public void EveryPickupGivesItsJumpAndInvincibility()
    {
        Play(69);
        var pickups = Objects.DataHolderPickup.m_pickups;
        bool[] used = new bool[pickups.Count], jumped = new bool[pickups.Count];
        Steer(3000, () =>
        {
            for (int i = 0; i < pickups.Count; i++)
            {
                used[i] |= Objects.LevelManager.BonusesUsed[i] > 0;
                int jump = pickups[i].m_pickupPrefab.GetComponent<Bonus>().m_jumpMultiplier;
                jumped[i] |= used[i] && Player.Invincible && Player.CurrentJumpApex == jump;
            }
            return jumped.All(j => j);
        });
        Assert.Equal(new[] { true, true, true, true, true }, jumped);
        Assert.True(Player.Alive);

        // A cannon can be entered again later: after the second one the player is out, shown, alive.
        Steer(300, () => Player.AttachedBonus == null && Player.transform.parent == null);
        Assert.True(Objects.LevelManager.BonusesUsed[3] > 1);
        Assert.True(Player.m_animalObject.gameObject.activeSelf && Player.Alive);
    }

    [Fact]
    public void EnemiesPortalInShootAndHurtAndLandmarksAppear()
    {
        Play(36);
        // Past its height a landmark comes in from above; its sound plays once it is in view.
        Steer(900, () => AudioController.IsPlaying("Windmill"));
        Assert.NotNull(Object.FindObjectOfType<PointOfInterest>());

        // An enemy portals in where it comes into view, shoots, and kills on contact.
        Steer(900, () => Object.FindObjectOfType<FX_Portal>() != null);
        Assert.True(Vector3.Distance(Object.FindObjectOfType<Enemy>().transform.position, Object.FindObjectOfType<FX_Portal>().transform.position) < 0.5f);
        Assert.True(AudioController.IsPlaying("Phantom Intro"));
        Steer(900, () => Object.FindObjectOfType<Enemy_Projectile>() != null);
        Assert.NotNull(Object.FindObjectOfType<Enemy_Projectile>());
        Steer(3000);
        Assert.Contains("TrackEvent /death/ phantom", FENSANORMonoSingleton<AnalyticsControl>.instance.Received);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void BoughtPowerupsAreUsedAtTheStartOfARun()
    {
        ToMenu();
        Host.Press("Menu", "Debug_AddGems");
        Host.Press("Powerups", "BtnClicked_Category");
        Host.Frames(2);
        DataHolder_Shop.ShopData[] bought = new[] { "Jetpacks", "Magnets", "Shields" }.Select(tab =>
        {
            Host.Press(tab, "BtnClicked_Powerup");
            Host.Frames(2);
            UI_ShopPurchaseable tile = Objects.Menu.GetComponentsInChildren<UI_ShopPurchaseable>().Single();
            tile.SendMessage("BtnClicked");
            tile.SendMessage("BtnClicked_Buy");
            Host.Press("Back");
            Host.Frames(2);
            return tile.ShopData;
        }).ToArray();
        Host.Press("Back");
        Assert.All(bought, b => Assert.Equal(1, (int)Core.StatManager.GetPowerupUses(b)));

        // The jetpack replaces the first bounce; each powerup spends its use.
        Play(31);
        Steer(30);
        Assert.All(bought, b => Assert.Equal(0, (int)Core.StatManager.GetPowerupUses(b)));
        Assert.Equal(Objects.DataHolderPowerups.m_powerupBoosts[0].m_prefabInfo.GetComponent<Powerup_Jetpack>().m_multiplier, (int)Player.CurrentJumpApex);
        Assert.True(Player.Invincible && Player.Magnet.m_particles.activeSelf && Player.Shield.m_particles.activeSelf);

        // The magnet pulls a gem in range to the player.
        Steer(600, () => Objects.LevelManager.GemsOnScreen.Any(g => g.MovingToPlayer) && Object.FindObjectOfType<Monkey_Gem>() == null);
        Bonus_Gem pulled = Objects.LevelManager.GemsOnScreen.First(g => g.MovingToPlayer);
        int gems = (int)Objects.LevelManager.GemsGained;
        Steer(120, () => !pulled.gameObject.activeInHierarchy);
        Assert.True((int)Objects.LevelManager.GemsGained > gems);

        // With the shield up the player flies at an enemy above: the hit is absorbed.
        string saved = "TrackEvent /shop/powerups/ shieldsave";
        System.Collections.Generic.List<string> received = FENSANORMonoSingleton<AnalyticsControl>.instance.Received;
        for (int i = 0; i < 600 && !received.Contains(saved) && Player.Alive; i++)
        {
            float y = Player.transform.position.y;
            Enemy foe = Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.transform.position.y > y && e.transform.position.y < 9f);
            if (foe == null || Player.Falling) { Steer(1); continue; }
            Host.Run("tilt " + Mathf.Clamp((foe.transform.position.x - Player.transform.position.x) * 2f, -1f, 1f).ToString(CultureInfo.InvariantCulture));
            Host.Frames(1);
        }
        Assert.Contains(saved, received);
        Assert.True(Player.Alive);
    }

    [Fact]
    public void TheHudShowsTheClimbFriendsAndUnlocksAndPauses()
    {
        Play();
        // Friends' markers: the local board's names, lower on the screen as the player climbs.
        UI_FriendScore lowest = Object.FindObjectsOfType<UI_FriendScore>().First(f => f.Score == 1000);
        Assert.Equal(10, Object.FindObjectsOfType<UI_FriendScore>().Length);
        float markerY = lowest.transform.position.y;
        Steer(300, () => Objects.HUD.UnlockedItems.Count > 0);
        Assert.True(lowest.transform.position.y < markerY);
        Assert.Contains("m_labelName: " + lowest.Name, Host.Show());

        // Passing 100 unlocks the boots: a toast and the unlocked list.
        Host.Frames(30);
        Assert.Equal("icn_boots", Objects.HUD.UnlockedItems.Single().m_spriteName);
        Assert.Contains("ToastIconR [icn_boots]", Host.Show());

        // Pause freezes the run; coming back counts down 3-2-1 before play goes on.
        Host.Press("HUD", "BtnClicked_Pause");
        Vector3 at = Player.transform.position;
        Host.Frames(60);
        Assert.True(Core.GameManager.GetPaused());
        Assert.Equal(at, Player.transform.position);
        Host.Run("resume");
        System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
        for (int i = 0; i < 300 && Core.GameManager.GetPaused(); i++)
        {
            shown.AddRange(Host.Show().Where(l => l.StartsWith("ResumeTime")).Except(shown));
            Host.Frames(1);
        }
        Assert.Equal(new[] { "ResumeTime: 3", "ResumeTime: 2", "ResumeTime: 1" }, shown);
        Steer(30);
        Assert.NotEqual(at, Player.transform.position);
    }

    [Fact]
    public void PlatformsAreLandedOnOnlyWhileFallingAndBreakablesBreak()
    {
        ToMenu();
        PressPlay();
        System.Func<Platform> breakables = () => Objects.LevelManager.m_platforms.First(p => p.m_type == Platform.EPlatformType.BREAKABLE);
        Until(() => Player.Alive && !Player.Falling);
        Platform breakable = breakables();

        // Rising, the player passes through a platform just above.
        Place(breakable, Player.transform.position + Vector3.up * 0.5f);
        Until(() => Player.transform.position.y > breakable.transform.position.y + 0.5f, 60);
        Assert.False(Player.Falling);
        Assert.True(breakable.gameObject.activeInHierarchy);

        // Falling, the player lands on the platform below, bounces, and the breakable one breaks:
        // it leaves its place (the pool may hand it out again at once, higher up) with its destruct
        // effect (the data has no effect art: the test gives one, kept alive).
        FX destruct = Engine.CreatePrefab("Destruct").AddComponent<FX>();
        destruct.m_lifeTime = 0f;
        System.Func<int> effects = () => Object.FindObjectsOfType<FX>().Count(f => f.name.StartsWith("Destruct"));
        Until(() => Player.Falling);
        breakable = breakables();
        breakable.m_fxDestruct = destruct;
        Vector3 at = Player.transform.position + Vector3.down * 0.1f;
        Place(breakable, at);
        Host.Frames(5);
        Assert.False(Player.Falling);
        Assert.False(breakable.gameObject.activeInHierarchy && Vector3.Distance(breakable.transform.position, at) < 1f);
        Assert.Equal(1, effects());

        // An unbreakable one, landed on twice, stays and plays no destruct effect.
        Platform solid = Objects.LevelManager.m_platforms.First(p => p.m_type == Platform.EPlatformType.UNBREAKABLE);
        solid.m_fxDestruct = destruct;
        for (int i = 0; i < 2; i++)
        {
            Until(() => Player.Falling);
            Place(solid, Player.transform.position + Vector3.down * 0.1f);
            Host.Frames(5);
            Assert.False(Player.Falling);
        }
        Assert.Equal(1, effects());
    }

    [Fact]
    public void TheRegionIsTheLastOneWhoseStartHeightIsReached()
    {
        ToMenu();
        PressPlay();
        LevelManager level = Objects.LevelManager;
        level.HeightGainedInt = 299;
        Host.Frames(1);
        Assert.Equal(0, level.RegionIndex);
        level.HeightGainedInt = 300;
        Host.Frames(40);
        Assert.Equal(1, level.RegionIndex);
        Assert.True(AudioController.IsPlaying("Ambience Sky"));
        Assert.False(AudioController.IsPlaying("Ambience Grassland"));
    }
}
