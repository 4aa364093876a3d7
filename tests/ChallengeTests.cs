/*
 * Plays the challenge mode through ChallengeInfos and SceneNavigator on a fresh install and checks
 * where each step leaves it: level order, chapter, scene loaded, continue budget and saved
 * progress. WinLevel stands in for the game's answer to a win, so most tests only call Win and the
 * navigator and never build a level. The later tests build Level scenes and dialog prefabs, lose a
 * level, answer the continue dialog and the ad callbacks, and press Back during the eraser guide.
 * Time moves only through Host.Run and Host.Frame.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ChallengeTests
{
    static ChallengeInfos Ch { get { return ChallengeInfos.Instance; } }

    /// <summary>A fresh install with the kept objects, playing the given challenge from its first level.</summary>
    static ChallengeConfig Start(int id)
    {
        // Install resets the host through Relaunch, so the kept objects are made after it.
        Fresh.Install();
        Scene.Kept();
        SceneNavigator.StartChallenge(id, false);
        return Ch.GetCurrentChallengeConfig();
    }

    /// <summary>A won level as GameController.ChallengeGameOver takes it: Win, then on to the next level or back to the list.</summary>
    static void WinLevel()
    {
        Ch.Win();
        // After Win, an order of 1 means the last level was just won and the challenge wrapped to
        // its start, so the list opens instead of a level.
        if (Ch.currentLevelOrder == 1)
        {
            SceneNavigator.GotoChanllengeList(false, false);
        }
        else
        {
            SceneNavigator.GotoChallenge(false);
        }
    }

    [Fact]
    public void StartOpensTheFirstLevelOfTheChosenChallengeAndRemembersIt()
    {
        ChallengeConfig cfg = Start(2);
        Assert.Equal(2, cfg.id);
        Assert.Equal(1, Ch.currentLevelOrder);
        Assert.Equal(cfg.levels[0], Ch.currentLevelId);
        Assert.True(SceneNavigator.mIsChallenge);
        Assert.Equal("Level" + cfg.levels[0], SceneManager.GetActiveScene().name);
        // Relaunch keeps the data folder but resets the game's static records, so the id read here
        // is the one remembered there.
        Fresh.Relaunch();
        Assert.Equal(2, PlayerPrefs.GetInt("last_challenge_id", 0));
    }

    [Fact]
    public void WinsAdvanceThroughTheChaptersAndTheLastWrapsToTheList()
    {
        ChallengeConfig cfg = Start(1);
        int n = cfg.levelCountPerChapter;
        // The loop wins n - 1 times: with n = 5, four wins take the order from 1 to 5, the
        // chapter's last level, and no earlier level reads as the chapter's last.
        for (int i = 1; i < n; i++)
        {
            Assert.False(Ch.IsCurrentLevelChapterLast());
            WinLevel();
        }
        Assert.True(Ch.IsCurrentLevelChapterLast());
        Assert.Equal(n, Ch.GetCurrentLevelInChapter());
        WinLevel();

        // levels is zero-based, so with n = 5 the sixth level, levels[5], is order 6 and the first
        // level of chapter two.
        Assert.Equal(n + 1, Ch.currentLevelOrder);
        Assert.Equal(2, Ch.GetCurrentChapter());
        Assert.Equal(1, Ch.GetCurrentLevelInChapter());
        Assert.Equal("Level" + cfg.levels[n], SceneManager.GetActiveScene().name);
        Assert.False(Ch.IsEverChallengeFinished(1));

        // Wins until the current level is the challenge's last; the one win after it wraps the
        // order to 1 and opens the list.
        while (!Ch.IsCurrentChallengeLast())
        {
            WinLevel();
        }
        WinLevel();
        Assert.Equal(1, Ch.currentLevelOrder);
        Assert.Equal("ChallengeList", SceneManager.GetActiveScene().name);
        Assert.True(Ch.IsEverChallengeFinished(1));
        Assert.False(Ch.IsEverChallengeFinished(2));
    }

    [Fact]
    public void RestartGoesBackToTheStartOfTheChapter()
    {
        ChallengeConfig cfg = Start(1);
        int n = cfg.levelCountPerChapter;
        // n + 2 wins from order 1 reach order n + 3: with n = 5, order 8, the third level of
        // chapter two; a restart goes back to order 6, that chapter's first.
        for (int i = 0; i < n + 2; i++)
        {
            WinLevel();
        }
        SceneNavigator.ReStartChallenge(false);
        Assert.Equal(n + 1, Ch.currentLevelOrder);
        Assert.Equal("Level" + cfg.levels[n], SceneManager.GetActiveScene().name);

        // Once every level is passed, a restart begins the challenge anew.
        while (!Ch.IsCurrentChallengeLast())
        {
            WinLevel();
        }
        WinLevel();
        SceneNavigator.ReStartChallenge(false);
        Assert.Equal(1, Ch.currentLevelOrder);
        Assert.Equal(cfg.levels[0], Ch.currentLevelId);
    }

    [Fact]
    public void ContinuesAreCountedPerChapterAndNotOfferedOnItsFirstLevel()
    {
        // The first level of a chapter offers no continue, whatever the budget.
        int max = Start(1).maxReviveCountPerChapter;
        Assert.True(max > 0);
        Assert.False(Ch.IsShowContinue());

        // One win reaches the chapter's second level, where a continue is offered as many times as
        // the budget allows; each RecordContinueCount spends one.
        WinLevel();
        for (int i = 0; i < max; i++)
        {
            Assert.True(Ch.IsShowContinue());
            Ch.RecordContinueCount();
        }
        Assert.False(Ch.IsShowContinue());
        // The spent budget carries over to the next level of the same chapter.
        WinLevel();
        Assert.False(Ch.IsShowContinue());
        Assert.Equal(0, Ch.GetLeftContinueCount());

        // The chapter's last win gives the budget back for the next chapter.
        while (!Ch.IsCurrentLevelChapterLast())
        {
            WinLevel();
        }
        // The first of these wins enters the next chapter at its first level, where no continue is
        // offered; the second reaches its second level, where the full budget is back.
        WinLevel();
        WinLevel();
        Assert.True(Ch.IsShowContinue());
        Assert.Equal(max, Ch.GetLeftContinueCount());

        // Spending one and then restarting the chapter gives its budget back in full.
        Ch.RecordContinueCount();
        SceneNavigator.ReStartChallenge(false);
        Assert.Equal(max, Ch.GetLeftContinueCount());
    }

    [Fact]
    public void ProgressIsSavedAndReadBackAfterARelaunch()
    {
        ChallengeConfig cfg = Start(1);
        int n = cfg.levelCountPerChapter;
        // A full run, then a replay into its second chapter: the best and the current run differ.
        for (int i = 0; i < cfg.GetLevelCount() + n + 1; i++)
        {
            WinLevel();
        }
        // The file must already be written by the wins alone, with no Quit or Save call.
        Assert.True(File.Exists(Application.persistentDataPath + ChallengeInfos.progressFileName));

        Fresh.Relaunch();
        Scene.Kept();
        Assert.True(Ch.IsEverChallengeFinished(1));
        // Challenge 1 reports chapter two from the replay although it is finished; challenge 2,
        // never played, reports chapter one.
        Assert.Equal(2, Ch.GetPlayingChapter(1));
        Assert.Equal(1, Ch.GetPlayingChapter(2));
        SceneNavigator.StartChallenge(1, false);
        // The wins beyond the full run are n + 1: with n = 5 they reach order 7, the second level
        // of chapter two, and starting again resumes at order 6, that chapter's first.
        Assert.Equal(n + 1, Ch.currentLevelOrder);
        Assert.Equal("Level" + cfg.levels[n], SceneManager.GetActiveScene().name);
    }

    /// <summary>Loses the challenge level being played and waits for what follows the loss.</summary>
    static GameObject Lose()
    {
        GameController.Instance.GameOver(false);
        Host.Run(1.1f);
        return GameObject.Find("ChallengeContinueDialog(Clone)");
    }

    [Fact]
    public void LosingAfterTheChaptersFirstLevelOffersAContinueThatARewardedVideoPaysFor()
    {
        // Levels builds each Level scene as it loads and records the scene names in loaded, which
        // the later asserts compare.
        var loaded = Scene.Levels();
        Scene.Dialog<ChallengeContinueDialog>("ChallengeContinueDialog");
        Scene.Dialog<ChallengeClearDialog>("ChallengeClearDialog");
        VideoController.Instance.Setup();
        ChallengeConfig cfg = Ch.GetChallengeConfig(1);
        // Start, one win and GotoChallenge put the game on the chapter's second level, the first
        // where a loss offers a continue; the run lets that level start.
        SceneNavigator.StartChallenge(1, false);
        Ch.Win();
        SceneNavigator.GotoChallenge(false);
        Host.Run(1f);

        var offer = Lose().GetComponent<ChallengeContinueDialog>();
        // The offer shows the full budget, as nothing has been spent yet.
        Assert.Equal(cfg.maxReviveCountPerChapter.ToString(), offer.transform.Find("leftCountText").GetComponent<Text>().text);
        // Closing a dialog through TryCloseDialog before any reward spends nothing: the offer is
        // still found, the budget is whole and only two level loads are recorded.
        offer.OnVideoButtonClicked();
        Assert.True(Dialog.TryCloseDialog());
        Host.Run(1f);
        Assert.NotNull(GameObject.Find("ChallengeContinueDialog(Clone)"));
        Assert.Equal(cfg.maxReviveCountPerChapter, Ch.GetLeftContinueCount());
        Assert.Equal(new[] { "Level" + cfg.levels[0], "Level" + cfg.levels[1] }, loaded);

        // The ad service rewards the video, then closes it.
        AppHintRewardAd.ChallengeContinue.OnVideoRewarded();
        AppHintRewardAd.ChallengeContinue.OnVideoClosed();
        Host.Run(1f);
        // A reward followed by the close spends one continue and reloads the same level, the third
        // entry in loaded, with the reborn index at 0.
        Assert.Equal(cfg.maxReviveCountPerChapter - 1, Ch.GetLeftContinueCount());
        Assert.Equal(new[] { "Level" + cfg.levels[0], "Level" + cfg.levels[1], "Level" + cfg.levels[1] }, loaded);
        Assert.Equal(0, SceneNavigator.mChallengeRebornIndex);
        Assert.Null(GameObject.Find("ChallengeContinueDialog(Clone)"));

        // A second loss offers again, as budget is left; giving up closes the offer and the clear
        // dialog follows within one frame.
        Lose().GetComponent<ChallengeContinueDialog>().OnGiveUpClicked();
        Host.Frame();
        Assert.Null(GameObject.Find("ChallengeContinueDialog(Clone)"));
        Assert.NotNull(GameObject.Find("ChallengeClearDialog(Clone)"));
    }

    [Fact]
    public void BackWhileTheEraserGuideWaitsForATapResumesTheGameAndTheNextEraseIsPaid()
    {
        Scene.Levels();
        Host.Prefab("Prefabs/Guides/HintGuideHand");
        Host.Prefab("Prefabs/FloatText").AddComponent<Text>().gameObject.AddComponent<FadeUpAway>();
        SceneNavigator.StartChallenge(1, false);
        Host.Run(1f);
        var trigger = Scene.Child<BoxCollider2D>(GameObject.Find("Level"), "EraserGuideTrigger");
        trigger.tag = "EraserGuideTrigger";
        GameObject.Find("Level/Ball").SendMessage("OnTriggerEnter2D", trigger);
        Host.Run(0.5f);
        // Half a second after the trigger, the guide waits for a tap with game time stopped.
        Assert.Equal(0f, Time.timeScale);

        // Back during that wait sets the time scale to 1 again, and the eraser click after it is
        // charged ERASER_COST coins rather than given free.
        Input.SimulateKeyDown(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        int coins = GameRecord.CoinsVolume;
        GameController.Instance.OnEraserClicked();
        Assert.Equal(coins - GameRecord.ERASER_COST, GameRecord.CoinsVolume);
    }
}
