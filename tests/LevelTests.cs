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

    [Fact]
    public void WinScoresStarsByInkAndSavesProgressLossRestartsAndRecordsNothing()
    {
        var loaded = Scene.Levels();
        Host.Prefab("Dialogs/WinPageDialog").AddComponent<Dialog>();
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
