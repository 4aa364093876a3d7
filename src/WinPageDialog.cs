using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// End-of-level page: the level and the stars won, with next, replay and level-list buttons. When
/// the context's ShowGameCenter is set it opens the other players' solutions.
/// </summary>
public class WinPageDialog : Dialog<WinPageDialogContext>
{
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private StarArea starArea;

    public override void Show()
    {
        base.Show();

        levelText.text = LocalizedText.Text("level") + " " + GameRecord.GetDisplayLevel(GameRecord.CurrentLevel);
        starArea.SetStarCount(dialogContext.StarCount, null, true);

        if (dialogContext.ShowGameCenter)
        {
            int realId = GameRecord.GetRealLevelId(GameRecord.CurrentLevel);
            string screenshot = Utils.ImageUtil.GetPassedScreenshotFilePath(Reg.isWin, realId);
            string video = Utils.ImageUtil.GetVideoFilePath();
            PlatformUtils.ShowGameCenter(true, GameRecord.CurrentLevel, Reg.isWin, screenshot, video, dialogContext.UsedInkVolumn);
        }
    }

    /// <summary>
    /// The level under the page is frozen, so the back key leaves the page open.
    /// </summary>
    public override bool Closable()
    {
        return false;
    }

    public void OnNextClicked()
    {
        Close();
        GameController.Instance.OnNextLevelClick();
    }

    public void OnReplayClicked()
    {
        Close();
        SceneNavigator.RefreshLevel(GameRecord.CurrentLevel);
    }

    public void OnLevelListClicked()
    {
        Close();
        SceneNavigator.GotoLevelList(false, GameRecord.CurrentLevel);
    }
}
