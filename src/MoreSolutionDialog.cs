/*
 * Shows the result of a finished level with an eight-second countdown and offers a rewarded hint
 * video before moving on to the win page. Show fills in the level and stars, subscribes to the
 * hint-video events and plays the entrance animation. Update drains the countdown and, at zero,
 * continues to the win page. Showing the video stops the countdown. When the video closes, the
 * dialog continues, and ShowGameCenter is set on the win context only if a reward came first.
 * OnDestroy removes the listeners and kills the looping button tween.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Utils;

/// <summary>
/// Carries the level, the star count and the win-page context that the dialog passes on when it
/// continues.
/// </summary>
public class MoreSolutionDialogContext : DialogContext
{
    public MoreSolutionDialogContext(int level, int starCount, WinPageDialogContext winContext, string from = null) : base(from)
    {
        Level = level;
        StarCount = starCount;
        WinContext = winContext;
    }

    public int Level { get; private set; }
    public int StarCount { get; private set; }
    public WinPageDialogContext WinContext { get; private set; }
}

public class MoreSolutionDialog : Dialog<MoreSolutionDialogContext>
{
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Text failedText;
    [SerializeField]
    private StarArea starArea;
    [SerializeField]
    private Image countDownImage;
    [SerializeField]
    private Button videoButton;
    [SerializeField]
    private Image videoReadyImage;
    [SerializeField]
    private Image videoLoadingImage;
    [SerializeField]
    private Transform topArea;
    [SerializeField]
    private Transform bottomArea;


    private const float CountDownTime = 8.0f;

    private bool isRewarded;
    /// <summary>
    /// Real-time start of the countdown, so changes to Time.timeScale do not slow it.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Set once the video is shown; it stops Update from draining the countdown or continuing on
    /// its own.
    /// </summary>
    private bool isCancled = false;
    private Sequence sequence;

    public override void Show()
    {
        base.Show();

        startTime = Time.realtimeSinceStartup;
        levelText.text = LocalizedText.Text("level") + " " + GameRecord.GetDisplayLevel(dialogContext.Level);
        // Zero stars shows the failed text instead of the star area.
        failedText.gameObject.SetActive(dialogContext.StarCount <= 0);
        starArea.gameObject.SetActive(dialogContext.StarCount > 0);
        starArea.SetStarCount(dialogContext.StarCount, null, true);

        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", OnHintVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnHintVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoClosed", OnHintVideoClosed);
        UpdateVideoState(AppHintRewardAd.Hint.IsLoadedWhenShow());

        PlayShowAnimation();
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("hintVideoRewarded", OnHintVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnHintVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoClosed", OnHintVideoClosed);
        if (sequence != null)
        {
            sequence.Kill();
        }
    }

    private void Update()
    {
        if (isCancled)
        {
            return;
        }

        // Example: 2 seconds after Show, value is (8 - 2) / 8 = 0.75; from 8 seconds on it is zero
        // or below, and the dialog continues without the game centre.
        float time = Time.realtimeSinceStartup - startTime;
        float value = (CountDownTime - time) / CountDownTime;
        if (value > 0)
        {
            countDownImage.fillAmount = value;
        }
        else
        {
            countDownImage.fillAmount = 0;
            CloseAndContinue(false);
        }
    }

    public override bool Closable()
    {
        return false;
    }

    public void OnVideoButtonClicked()
    {
        ShowHintAd();
    }

    public void OnSkipButtonClicked()
    {
        CloseAndContinue(false);
    }

    private void PlayShowAnimation()
    {
        Vector3 topPos = topArea.position;
    Vector3 bottomPos = bottomArea.position;

    // Zero-duration moves snap the top area 500 units up and the bottom area 500 units down, then
    // both slide back to their saved positions.
    topArea.DOMoveY(topPos.y + 500, 0);
    bottomArea.DOMoveY(bottomPos.y - 500, 0);
    countDownImage.transform.localScale = Vector3.zero;

    topArea.DOMoveY(topPos.y, 0.4f).SetEase(Ease.OutBack);
    bottomArea.DOMoveY(bottomPos.y, 0.4f).SetEase(Ease.OutBack);
    countDownImage.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack).SetDelay(0.25f);

    PlayVideoButtonAnim(videoButton);
    }

    private void PlayVideoButtonAnim(Button button)
    {
        // Each loop waits 0.8 s and pulses the button twice to 1.1 scale, 1.8 s per loop in total.
        button.gameObject.transform.localScale = Vector3.one;
        sequence = DOTween.Sequence();
        sequence.AppendInterval(0.8f);
        sequence.Append(button.gameObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(button.gameObject.transform.DOScale(1f, 0.2f));
        sequence.AppendInterval(0.1f);
        sequence.Append(button.gameObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(button.gameObject.transform.DOScale(1f, 0.2f));
        sequence.AppendInterval(0.1f);
        // -1 loops forever, until OnDestroy kills it.
        sequence.SetLoops(-1);
    }

    /// <summary>
    /// Closes first, then opens the win page with the stored context, so the flag written here is
    /// the one the win page receives.
    /// </summary>
    private void CloseAndContinue(bool showGameCenter)
    {
        Close();

        dialogContext.WinContext.ShowGameCenter = showGameCenter;
        DialogUtil.ShowDialogWithContext("WinPageDialog", dialogContext.WinContext);
    }

    private void ShowHintAd()
    {
        // When no video is ready, a load is requested and a toast is shown, and the countdown
        // keeps running.
        if (AppHintRewardAd.Hint.IsLoadedWhenShow()) {
            AppHintRewardAd.Hint.ShowAd();
            isCancled = true;
            countDownImage.fillAmount = 0;
        } else {
            AppHintRewardAd.Hint.LoadAd();
            PlatformUtils.showToastNoAds();
        }
    }

    /// <summary>
    /// The button can be used only while a video is loaded; the loading and ready images swap to
    /// match.
    /// </summary>
    private void UpdateVideoState(bool isLoaded)
    {
        videoButton.interactable = isLoaded;
        videoLoadingImage.gameObject.SetActive(!isLoaded);
        videoReadyImage.gameObject.SetActive(isLoaded);
    }

    private void GoToGameCenter()
    {
        // Looks up the real id of the current level, then passes its screenshot path, the video
        // path and the ink used from the win context to the platform's game centre view.
        int realId = GameRecord.GetRealLevelId(GameRecord.CurrentLevel);
        string screenshot = Utils.ImageUtil.GetPassedScreenshotFilePath(Reg.isWin, realId);
        string video = Utils.ImageUtil.GetVideoFilePath();
        PlatformUtils.ShowGameCenter(true, GameRecord.CurrentLevel, Reg.isWin, screenshot, video, dialogContext.WinContext.UsedInkVolumn);
    }

    #region ADEvent
    private void OnHintVideoReward(AppEvent<string> evt)
    {
        // Only records the reward; OnHintVideoClosed decides what follows.
        isRewarded = true;
    }

    private void OnHintVideoLoaded(AppEvent evt)
    {
        UpdateVideoState(true);
    }

    private void OnHintVideoClosed(AppEvent evt)
    {
        bool showGameCenter = false;
        // A reward hides the video button and asks the win page for the game centre; closing
        // without one only disables the button. Both cases continue to the win page.
        if (isRewarded)
        {
            isRewarded = false;
            showGameCenter = true;
            videoButton.gameObject.SetActive(false);
        }
        else
        {
            videoButton.interactable = false;
        }

        CloseAndContinue(showGameCenter);
    }
    #endregion
}
