/*
 * Plays levels through the level scene, the win page and the free-coins video dialog, and checks
 * the bounce zone and the water-fire container. Scene.Levels returns the scene names loaded so
 * far, so tests read navigation from that list. GotoLevel followed by a second of Host.Run loads a
 * level. Wins are forced by reporting ink to GameController and sending the ball's trigger message
 * with the target's collider. The clock is then stepped past the win page's delay. Progress is
 * checked again after Fresh.Relaunch.
 */
using System.Collections.Generic;
using System.IO;
using NatCorderU.Core;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Scene;

public class LevelTests
{
    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    static Image Star(int i)
    {
        // Stars are numbered 1 to 3 under the win page's StarArea.
        return GameObject.Find("WinPageDialog(Clone)/StarArea/Star" + i).GetComponent<Image>();
    }

    /// <summary>Wins the level being played with three stars and waits for the win page.</summary>
    static WinPageDialog WinWithThreeStars()
    {
        // Consuming exactly the three-star ink keeps all three stars.
        GameController.Instance.OnInkConsumed(GameRecord.GetLevelInfo(GameRecord.CurrentLevel).ThreeStarInk);
        GameObject.Find("Level/Ball").SendMessage("OnTriggerEnter2D", GameObject.Find("Level/Target").GetComponent<Collider2D>());
        // The page appears between 1.1 s and 1.3 s after the win, so 1.3 s is enough.
        Host.Run(1.3f);
        return GameObject.Find("WinPageDialog(Clone)").GetComponent<WinPageDialog>();
    }

    [Fact]
    public void WinPageShowsTheStarsAndReplaysOrGoesOnToTheNextLevel()
    {
        var loaded = Scene.Levels();
        Scene.WinPage();
        // Level 12 loads the Level7 scene and is shown as level 7.
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);

        WinPageDialog page = WinWithThreeStars();
        Assert.Equal("Level 7", Text("WinPageDialog(Clone)/LevelText"));
        Host.Run(1f);
        for (int i = 1; i <= 3; i++)
        {
            Assert.Equal("ic_star", Star(i).sprite.name);
            Assert.Equal(1f, Star(i).color.a);
        }
        // Closing returns true, but the win page stays open.
        Assert.True(Dialog.TryCloseDialog());
        Assert.NotNull(GameObject.Find("WinPageDialog(Clone)"));

        page.OnReplayClicked();
        Host.Run(1f);
        // Replay loads Level7 again and removes the win page.
        Assert.Equal(new[] { "Level7", "Level7" }, loaded);
        Assert.Null(GameObject.Find("WinPageDialog(Clone)"));

        WinWithThreeStars().OnNextClicked();
        Host.Run(1f);
        Assert.Equal(new[] { "Level7", "Level7", "Level8" }, loaded);
        // Next loads Level8 and moves the current level from 12 to 13.
        Assert.Equal(13, GameRecord.CurrentLevel);
    }

    [Fact]
    public void WinScoresStarsByInkAndSavesProgressLossRestartsAndRecordsNothing()
    {
        var loaded = Scene.Levels();
        Scene.WinPage();
        SceneNavigator.GotoLevel(1);
        Host.Run(1f);
        // Level 1 loads Level141 and shows a progress of 1/5.
        Assert.Equal("1/5", Text("LevelUI/LevelProgress/Text"));
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);
        Assert.Equal(new[] { "Level141", "Level7" }, loaded);
        Assert.Equal(12, GameRecord.CurrentLevel);
        Assert.Equal("5000", Text("LevelUI/NavBar/InkButton/InkText"));
        Assert.Equal("7", Text("LevelUI/LevelInfo/LevelText"));
        // Level 12 hides the progress and the skip button and shows 5000 ink.
        Assert.False(GameObject.Find("LevelUI/LevelProgress").activeSelf);
        Assert.False(GameObject.Find("LevelUI/SkipButton").activeSelf);

        // The record toggle: off-Android the device allows no recording, so the first stroke
        // starts none and no video file is written.
        GameObject.Find("LevelUI/NavBar/RecordOffButton").GetComponent<Button>().onClick.Invoke();
        Assert.True(Reg.videoRecordStatus);
        Assert.True(GameObject.Find("LevelUI/NavBar/RecordButton").activeSelf);
        Reg.EventDispatcher.DispatchEvent(new AppEvent("start_record"));
        Assert.False(Replay.IsRecording);
        GameObject.Find("LevelUI/NavBar/RecordButton").GetComponent<Button>().onClick.Invoke();
        // Pressing the record button turns recording off and swaps the buttons back.
        Assert.False(Reg.videoRecordStatus);
        Assert.True(GameObject.Find("LevelUI/NavBar/RecordOffButton").activeSelf);

        LevelInfo info = GameRecord.GetLevelInfo(12);
        // The ink sits midway between the two- and three-star amounts and earns two stars. With
        // 500 and 300, for example, it is 400, and the bar fill is 1 − 400/500 = 0.2.
        int ink = (info.TwoStarInk + info.ThreeStarInk) / 2;
        // The ink is reported in two parts that add up to the midpoint.
        GameController.Instance.OnInkConsumed(ink - 100);
        GameController.Instance.OnInkConsumed(100);
        Assert.Equal(1f - (float)ink / info.TwoStarInk, GameObject.Find("LevelUI/NavBar/StarProgress/Bar").GetComponent<Image>().fillAmount, 3);
        GameObject.Find("Level/Ball").SendMessage("OnTriggerEnter2D", GameObject.Find("Level/Target").GetComponent<Collider2D>());
        // The star and the highest passed level are stored at the win, before the win page
        // appears.
        Assert.Equal(2, GameRecord.StarInfo.GetLevelStar(12));
        Assert.Equal(12, GameRecord.MaxPassedLevel);
        Host.Run(1.1f);
        // There is no page at 1.1 s. At 1.3 s the page is there with the third star empty, no
        // more-solution dialog has opened, and no video file exists.
        Assert.Null(GameObject.Find("WinPageDialog(Clone)"));
        Host.Run(0.2f);
        Assert.NotNull(GameObject.Find("WinPageDialog(Clone)"));
        Assert.Equal("ic_star", Star(2).sprite.name);
        Assert.Equal("ic_star_empty", Star(3).sprite.name);
        Assert.Null(GameObject.Find("NewMoreSolutionDialog(Clone)"));
        Assert.False(File.Exists(Utils.ImageUtil.GetVideoFilePath()));

        SceneNavigator.GotoLevel(13);
        Host.Run(1f);
        GameController.Instance.OnInkConsumed(10);
        GameController.Instance.GameOver(false);
        // A loss reloads the same scene: not within 1.4 s, but within one more second. It opens no
        // win page and stores no stars.
        Host.Run(1.4f);
        Assert.Equal(new[] { "Level141", "Level7", "Level8" }, loaded);
        Host.Run(1f);
        Assert.Equal(new[] { "Level141", "Level7", "Level8", "Level8" }, loaded);
        Assert.Null(GameObject.Find("WinPageDialog(Clone)"));
        Assert.Equal(0, GameRecord.StarInfo.GetLevelStar(13));

        // The relaunch keeps level 12's two stars and the passed level, and nothing for level 13.
        Fresh.Relaunch();
        Assert.Equal(2, GameRecord.StarInfo.GetLevelStar(12));
        Assert.Equal(0, GameRecord.StarInfo.GetLevelStar(13));
        Assert.Equal(12, GameRecord.MaxPassedLevel);
    }

    [Fact]
    public void FreeCoinsVideoRewardedAndClosedOpensTheCollectDialogThatPaysOnce()
    {
        Scene.Levels();
        Scene.Dialog<CollectVideoFreeCoinsDialog>("CollectVideoFreeCoinsDialog");
        VideoController.Instance.Setup();
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);
        int coins = GameRecord.CoinsVolume;

        // The ad service closes a video that was not watched to the end, then one that was.
        AppHintRewardAd.PlayingFreeCoins.OnVideoClosed();
        // A close without a reward opens no dialog; a reward followed by a close opens it with
        // +200.
        Assert.Null(GameObject.Find("CollectVideoFreeCoinsDialog(Clone)"));
        AppHintRewardAd.PlayingFreeCoins.OnVideoRewarded();
        AppHintRewardAd.PlayingFreeCoins.OnVideoClosed();
        Assert.Equal("+200", Text("CollectVideoFreeCoinsDialog(Clone)/coinsText"));

        GameObject.Find("CollectVideoFreeCoinsDialog(Clone)").GetComponent<CollectVideoFreeCoinsDialog>().OnCollectClicked();
        Host.Run(1f);
        Assert.Null(GameObject.Find("CollectVideoFreeCoinsDialog(Clone)"));
        // Collecting closes the dialog and pays the 200 exactly once.
        Assert.Equal(coins + 200, GameRecord.CoinsVolume);
    }

    [Fact]
    public void StarsCallBackOnceTheLastEarnedStarHasLanded()
    {
        Fresh.Install();
        Scene.WinPage();
        var area = Object.Instantiate(Resources.Load<GameObject>("Dialogs/WinPageDialog")).transform.Find("StarArea").GetComponent<StarArea>();
        int done = 0;
        for (int stars = 1; stars <= 3; stars++)
        {
            // For each star count the callback runs once within 1.2 s, so the running total equals
            // the count: one after the first call, two after the second.
            area.SetStarCount(stars, () => done++, true);
            Host.Run(1.2f);
            Assert.Equal(stars, done);
        }
    }

    [Fact]
    public void BounceZoneAndWaterFireContainerAnswerOnlyThePlayerAndWinOnce()
    {
        Scene.Levels();
        Scene.WinPage();
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);
        var level = GameObject.Find("Level");
        Collider2D ball = GameController.Instance.ballCollider, target = GameObject.Find("Level/Target").GetComponent<Collider2D>();

        // A line leaving the bounce zone while the ball is still in it keeps the ball bouncy.
        var zone = Child<Bounce>(level, "Bounce");
        var bouncy = new PhysicsMaterial2D();
        Set(zone, "bounceMaterial", bouncy);
        zone.gameObject.SendMessage("OnTriggerEnter2D", ball);
        // Another collider leaving the zone is ignored; only the ball leaving clears its material.
        zone.gameObject.SendMessage("OnTriggerExit2D", target);
        Assert.Same(bouncy, ball.sharedMaterial);
        zone.gameObject.SendMessage("OnTriggerExit2D", ball);
        Assert.Null(ball.sharedMaterial);

        // The container: its water emitter, the cup, and the fire with its four particle systems.
        var box = Child<WaterFireContainer>(level, "WaterFireContainer");
        var water = Child<ParticleGenerator>(box.gameObject, "Water");
        Set(water, "particlePrefab", Host.Prefab("Prefabs/Water"));
        // The container's fields are wired by name, as the prefab would wire them.
        Set(box, "waterGenerator", water);
        Set(box, "cupShape", Child<SpriteRenderer>(box.gameObject, "Cup").transform);
        var fire = Child<FireScript>(box.gameObject, "Fire");
        fire.fireAlpha = Child<ParticleSystem>(fire.gameObject, "FireAlpha").gameObject;
        fire.fireAdd = Child<ParticleSystem>(fire.gameObject, "FireAdd").gameObject;
        fire.glow = Child<ParticleSystem>(fire.gameObject, "Glow").gameObject;
        fire.sparks = Child<ParticleSystem>(fire.gameObject, "Sparks").gameObject;
        Set(box, "fire", fire.gameObject);
        // One frame lets the container and its parts start before the ball enters.
        Host.Frame();
        box.gameObject.SendMessage("OnTriggerEnter2D", ball);
        // The ball enters twice, yet after 3.5 s only one pass is counted for level 12.
        box.gameObject.SendMessage("OnTriggerEnter2D", ball);
        Host.Run(3.5f);
        Assert.Equal(1, UserBehaviour.Instance.GetPassCount(12));
    }
}
