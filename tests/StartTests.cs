/*
 * Startup tests drive the game through a Host helper and then check scenes, managers, objects and
 * state. Each test class derives from GameTest, whose constructor starts the player with a fresh
 * temporary data folder and whose Dispose deletes that folder. The tests read static state such as
 * Core and the loaded level, so parallel runs are disabled for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player with its own data folder for each test; the folder is removed after it.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A random leaf under a shared "jumper-tests" temp folder gives each test instance its own
    /// path; Dispose removes only that leaf.
    /// </summary>
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "jumper-tests", Path.GetRandomFileName());

    protected GameTest() { Host.Start(DataFolder); }

    // Nothing writes the folder between tests: the next Host.Start only points the player elsewhere.
    public virtual void Dispose()
    {
        // The delete is recursive, and it is skipped when the folder was never created.
        if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
    }

    protected static ObjectManager Objects { get { return Core.GameManager.ObjectManager; } }

    /// <summary>From the splash to the menu of the Game scene.</summary>
    protected static void ToMenu()
    {
        Host.Tap();
        // The 120 frames after the tap give the Game scene time to load; the loading test waits
        // the same count.
        Host.Frames(120);
    }
}

public class StartTests : GameTest
{
    [Fact]
    public void GameManagerAwakeCreatesCoreAndItsManagers()
    {
        Assert.NotNull(Core.GameManager);
        Assert.NotNull(Core.StatManager);
        Assert.NotNull(Core.UIManager);
        Assert.NotNull(Core.ActorManager);
    }

    [Fact]
    public void TapOnTheSplashLoadsTheGameAndShowsTheMenu()
    {
        Host.Frames(2);
        Assert.True(AudioController.IsPlaying("Music Summary"));
        ToMenu();
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Null(Host.Find("UI_Splash"));
        Assert.Equal(StatManager.ELocalStateManager.MENU, Core.StatManager.LocalStateManager);
        Assert.True(Objects.Menu.m_root.activeInHierarchy);
        Assert.NotEmpty(Objects.Menu.GetComponentsInChildren<UI_ShopPurchaseable>(true));
        Assert.NotEmpty(Objects.LevelManager.m_platforms);
        Assert.Equal(0, Debug.ErrorCount);
    }

    [Fact]
    public void BackKeyQuits()
    {
        Host.Run("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LoadLevelGoesThroughTheLoadingScene()
    {
        ToMenu();
        GameObject dropped = Objects.Menu.gameObject;
        AnalyticsControl kept = FENSANORMonoSingleton<AnalyticsControl>.instance;
        SharedData.LoadLevel("Game");
        // One frame after LoadLevel, the Loading scene is already active.
        Host.Frames(1);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.NotNull(Host.Find("UI_Loading"));
        Host.Frames(120);
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.Null(Host.Find("UI_Loading"));
        // Unity overloads == so that a destroyed object compares equal to null, which Assert.Null
        // would not detect.
        Assert.True(dropped == null);
        Assert.Same(kept, FENSANORMonoSingleton<AnalyticsControl>.instance);
        Assert.True(kept != null);
        Assert.Equal(StatManager.ELocalStateManager.MENU, Core.StatManager.LocalStateManager);
    }
}
