using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player with its own data folder for each test.</summary>
public abstract class GameTest
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "jumper-tests", Path.GetRandomFileName());

    protected GameTest() { Host.Start(DataFolder); }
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
}
