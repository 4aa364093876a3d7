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
    static GameObject Node(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    /// <summary>A Level&lt;realId&gt; scene as the editor lays it out, only the parts GameController's Start and win/loss touch.</summary>
    static void BuildLevel()
    {
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        var ui = new GameObject("LevelUI");
        ui.AddComponent<Canvas>();
        ui.AddComponent<CanvasScaler>();
        var nav = Child<RectTransform>(ui, "NavBar").gameObject;
        foreach (var name in new[] { "RestartButton", "BackButton", "PauseButton", "InkButton", "RecordOffButton", "RecordButton", "EraserButton" })
        {
            Child<Button>(nav, name);
        }
        Child<Text>(GameObject.Find("LevelUI/NavBar/InkButton"), "InkText");
        Child<Button>(Node(nav, "FreeButtonContainer"), "FreeButton");
        foreach (var name in new[] { "FreeCoinGuideMaskImage", "EraserGuideMaskImage", "HintGuideMaskImage", "ShopGuideMaskImage", "NoCoinsRemind" })
        {
            Child<Image>(Child<Image>(nav, name).gameObject, "WhiteBg");
        }
        var stars = Child<StarProgress>(nav, "StarProgress");
        Set(stars, "bar", Child<Image>(stars.gameObject, "Bar"));
        Set(stars, "twoStarMark", Child<Image>(stars.gameObject, "TwoStar"));
        Set(stars, "threeStarMark", Child<Image>(stars.gameObject, "ThreeStar"));
        var hint = Child<Button>(nav, "HintButton").gameObject;
        var anim = hint.AddComponent<HintButtonAnim>();
        Set(anim, "hintButton", hint.GetComponent<RectTransform>());
        Set(anim, "flashShadow", Child<Image>(hint, "FlashShadow").gameObject);
        Child<Image>(Node(hint, "HintImage"), "Image");
        Child<Image>(hint, "LightBg");
        var floatHint = Child<FloatHintAnim>(nav, "FloatHintContainer");
        Set(floatHint, "clickArea", Child<Button>(floatHint.gameObject, "ClickArea"));
        Child<Text>(nav, "CoinText").gameObject.AddComponent<Button>();
        Child<Button>(ui, "SkipButton");
        var progress = Child<LevelProgressSetter>(ui, "LevelProgress");
        Set(progress, "progressImage", Child<Image>(progress.gameObject, "Bar"));
        Set(progress, "progressText", Child<Text>(progress.gameObject, "Text"));
        Child<Text>(Child<Text>(ui, "LevelInfo").gameObject, "LevelText");

        new GameObject("Painter").AddComponent<PhysicsLinePainter>();
        var level = new GameObject("Level");
        var ball = Child<Ball>(level, "Ball");
        ball.tag = "Player";
        Child<BoxCollider2D>(level, "Target").tag = "Finish";
        var controller = new GameObject("GameController").AddComponent<GameController>();
        controller.ballRigidbody = ball.gameObject.AddComponent<Rigidbody2D>();
        controller.ballCollider = ball.gameObject.AddComponent<CircleCollider2D>();
    }

    /// <summary>Kept TransitionHelper and AudioManager, the win page prefab, and every Level scene built on load.</summary>
    static List<string> Game()
    {
        Fresh.Install();
        Scene.Kept();
        Host.Prefab("Dialogs/WinPageDialog").AddComponent<Dialog>();
        SceneManager.LoadScene("LevelList");
        var loaded = new List<string>();
        Host.SceneLoaded = name =>
        {
            loaded.Add(name);
            if (name.StartsWith("Level") && name != "LevelList")
            {
                BuildLevel();
            }
        };
        return loaded;
    }

    static string Text(string path)
    {
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    [Fact]
    public void WinScoresStarsByInkAndSavesProgressLossRestartsAndRecordsNothing()
    {
        var loaded = Game();
        SceneNavigator.GotoLevel(1);
        Host.Run(1f);
        Assert.Equal("1/5", Text("LevelUI/LevelProgress/Text"));
        SceneNavigator.GotoLevel(12);
        Host.Run(1f);
        Assert.Equal(new[] { "Level141", "Level7" }, loaded);
        Assert.Equal(12, GameRecord.CurrentLevel);
        Assert.Equal("5000", Text("LevelUI/NavBar/InkButton/InkText"));
        Assert.Equal("7", Text("LevelUI/LevelInfo/LevelText"));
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
        Assert.False(Reg.videoRecordStatus);
        Assert.True(GameObject.Find("LevelUI/NavBar/RecordOffButton").activeSelf);

        LevelInfo info = GameRecord.GetLevelInfo(12);
        int ink = (info.TwoStarInk + info.ThreeStarInk) / 2;
        GameController.Instance.OnInkConsumed(ink - 100);
        GameController.Instance.OnInkConsumed(100);
        Assert.Equal(1f - (float)ink / info.TwoStarInk, GameObject.Find("LevelUI/NavBar/StarProgress/Bar").GetComponent<Image>().fillAmount, 3);
        GameObject.Find("Level/Ball").SendMessage("OnTriggerEnter2D", GameObject.Find("Level/Target").GetComponent<Collider2D>());
        Assert.Equal(2, GameRecord.StarInfo.GetLevelStar(12));
        Assert.Equal(12, GameRecord.MaxPassedLevel);
        Host.Run(1.1f);
        Assert.Null(GameObject.Find("WinPageDialog(Clone)"));
        Host.Run(0.2f);
        Assert.NotNull(GameObject.Find("WinPageDialog(Clone)"));
        Assert.Null(GameObject.Find("NewMoreSolutionDialog(Clone)"));
        Assert.False(File.Exists(Utils.ImageUtil.GetVideoFilePath()));

        SceneNavigator.GotoLevel(13);
        Host.Run(1f);
        GameController.Instance.OnInkConsumed(10);
        GameController.Instance.GameOver(false);
        Host.Run(1.4f);
        Assert.Equal(new[] { "Level141", "Level7", "Level8" }, loaded);
        Host.Run(1f);
        Assert.Equal(new[] { "Level141", "Level7", "Level8", "Level8" }, loaded);
        Assert.Null(GameObject.Find("WinPageDialog(Clone)"));
        Assert.Equal(0, GameRecord.StarInfo.GetLevelStar(13));

        Fresh.Relaunch();
        Assert.Equal(2, GameRecord.StarInfo.GetLevelStar(12));
        Assert.Equal(0, GameRecord.StarInfo.GetLevelStar(13));
        Assert.Equal(12, GameRecord.MaxPassedLevel);
    }
}
