/*
 * Runs the splash scene on a fresh install and checks that it switches to Home with the level
 * record, chapters and coin count set as asserted.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests
{
    [Fact]
    public void SplashLeadsHomeWithTheRecordBuiltFromTheConfig()
    {
        Fresh.Install();
        Scene.Splash();

        Assert.Equal("Home", SceneManager.GetActiveScene().name);
        Assert.Equal(21, GameRecord.MaxLevelCount);
        Assert.Equal(5, GameRecord.TutorialLevelCount);
        Assert.True(GameRecord.ChapterInfos[0].IsTutorial);
        Assert.Equal(3, GameRecord.ChapterInfos.Count);
        // The current level is one past the highest passed level.
        Assert.Equal(6, GameRecord.CurrentLevel);
        Assert.Equal(5, GameRecord.MaxPassedLevel);
        Assert.Equal(GameRecord.HINT_COST, GameRecord.CoinsVolume);
    }
}
