/*
 * Sets gems, name, music volume and highest scores, quits and stops the host, then starts it again
 * on the same data folder and reads each value back.
 */
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void ProgressSurvivesARestart()
    {
        ToMenu();
        Core.StatManager.ExternalAddGems(1234);
        Core.StatManager.SetName("Kip");
        Core.StatManager.SetAudioMusic(0.25f);
        Core.StatManager.SaveHighestScores(640, 1, 2, 3, 4, 5, 6, 7, 8, 9);
        Host.Run("quit");
        Host.Stop();

        Host.Start(DataFolder);
        Assert.Equal(1234, (int)Core.StatManager.GetGems());
        Assert.Equal("Kip", Core.StatManager.GetName());
        Assert.Equal(0.25f, Core.StatManager.GetAudioMusic());
        Assert.Equal(640, (int)Core.StatManager.GetHighestScore());
        // The last of the ten score arguments, 9, comes back as the highest magnets count.
        Assert.Equal(9, (int)Core.StatManager.GetHighestMagnets());
    }
}
