/*
 * Checks SceneNavigator's routes against the scene loader. Each test installs fresh and opens a
 * start scene. It then either advances the host clock through a fade, or, when a route's fade flag
 * is false, reads the active scene right away. While a fade runs, the scene stays put for its
 * first part, an InternalTransitionObject exists, and every other route is refused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NavigationTests
{
    /// <summary>A fresh install started in the given scene with the kept objects; returns the scenes loaded after it.</summary>
    static List<string> StartIn(string start)
    {
        Fresh.Install();
        Scene.Kept();
        SceneManager.LoadScene(start);
        var loaded = new List<string>();
        // The listener is attached after the start scene loads, so the returned list holds only
        // scenes reached by routes.
        Host.SceneLoaded = loaded.Add;
        return loaded;
    }

    static string Fade()
    {
        // One second of host time covers every fade these tests start, including the load that
        // follows it.
        Host.Run(1f);
        return SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void RoutesFadeThenLoadTheSceneTheyName()
    {
        var loaded = StartIn("Home");
        SceneNavigator.GotoLevelList(true, 7);
        // At 0.2 seconds the fade is still running, so nothing has loaded yet.
        Host.Run(0.2f);
        Assert.Empty(loaded);
        Assert.Equal("LevelList", Fade());
        // The level passed to GotoLevelList becomes both the current level and the navigator's
        // target level.
        Assert.Equal(7, GameRecord.CurrentLevel);
        Assert.Equal(7, SceneNavigator.mTargetLevel);
        Assert.Null(GameObject.Find("InternalTransitionObject"));

        SceneNavigator.GotoLevel(7);
        Assert.Equal("Level2", Fade());
        SceneNavigator.GotoChapterList(true);
        Assert.Equal("ChapterList", Fade());
        SceneNavigator.GotoSettings(true);
        Assert.Equal("Settings", Fade());
        SceneNavigator.GoHome();
        Assert.Equal("Home", Fade());
        SceneNavigator.GotoChanllengeList();
        Assert.Equal("ChallengeList", Fade());
        Assert.True(SceneNavigator.mIsChallenge);
        Assert.Equal(new[] { "LevelList", "Level2", "ChapterList", "Settings", "Home", "ChallengeList" }, loaded);
    }

    [Fact]
    public void GotoLevelClampsAndGoBackFollowsTheMode()
    {
        StartIn("LevelList");
        // With the flag false the level loads without a fade, so the scene is read at once.
        SceneNavigator.GotoLevel(GameRecord.MaxLevelCount, false);
        Assert.Equal("Level16", SceneManager.GetActiveScene().name);
        // An order past MaxLevelCount falls back to order 1, as CurrentLevel shows.
        SceneNavigator.GotoLevel(GameRecord.MaxLevelCount + 1, false);
        Assert.Equal("Level141", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameRecord.CurrentLevel);

        SceneNavigator.GotoLevel(9, false);
        // GoBack from a level returns to the level list targeting that level, and from the list it
        // goes on to the chapter list.
        SceneNavigator.GoBack();
        Assert.Equal("LevelList", Fade());
        Assert.Equal(9, SceneNavigator.mTargetLevel);
        SceneNavigator.GoBack();
        Assert.Equal("ChapterList", Fade());

        // Once challenge mode is set, GoBack from the level list goes home instead of to the
        // chapter list.
        SceneNavigator.GotoChanllengeList(false, false);
        SceneManager.LoadScene("LevelList");
        SceneNavigator.GoBack();
        Assert.Equal("Home", Fade());
    }

    [Fact]
    public void NoRouteRunsWhileATransitionIsRunning()
    {
        var loaded = StartIn("Settings");
        SceneNavigator.GoHome();
        Assert.NotNull(GameObject.Find("InternalTransitionObject"));
        int level = GameRecord.CurrentLevel;

        // Every route below is called while the GoHome fade runs, and none may load a scene or
        // touch the level, challenge, hint or reborn state.
        SceneNavigator.GoHome();
        SceneNavigator.GoBack();
        SceneNavigator.GotoLevelList(true, 9);
        SceneNavigator.GotoLevelList(true, 9, false);
        SceneNavigator.GotoChapterList(true);
        SceneNavigator.GotoChapterList(true, false);
        SceneNavigator.GotoSettings(true);
        SceneNavigator.GotoLevel(9, false);
        SceneNavigator.RefreshLevel(9, true);
        SceneNavigator.GotoChanllengeList(true, false);
        SceneNavigator.StartChallenge(1, false);
        SceneNavigator.ReStartChallenge(false);
        SceneNavigator.GotoChallenge(false);
        SceneNavigator.RefreshChallenge(3, 1, false);

        Assert.Empty(loaded);
        Assert.Equal(level, GameRecord.CurrentLevel);
        Assert.False(SceneNavigator.mIsChallenge || SceneNavigator.mShowHint);
        Assert.Equal(-1, SceneNavigator.mChallengeRebornIndex);
        Assert.Null(ChallengeInfos.Instance.currentChallenge);
        Assert.Equal("Home", Fade());
        Assert.Equal(new[] { "Home" }, loaded);

        // After the fade ends, routes are accepted again.
        SceneNavigator.GotoChapterList(true, false);
        Assert.Equal("ChapterList", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARouteTakenWhileTheGameIsPausedStillFadesAndLoads()
    {
        StartIn("Settings");
        // With the time scale at zero, the fade still has to finish within the second that Fade
        // runs.
        Time.timeScale = 0;
        SceneNavigator.GoHome();
        Assert.Equal("Home", Fade());
        Assert.Null(GameObject.Find("InternalTransitionObject"));
    }
}
