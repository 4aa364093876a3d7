/*
 * Shows a level result with an eight-second countdown and two ways to continue with the game
 * centre: a rewarded hint video or paying 200 coins. Update drains the countdown in scaled time
 * and continues to the win page without the game centre when it reaches zero. With too few coins
 * the countdown pauses and the shop opens. The shop's close event resumes the countdown from the
 * full eight seconds. The isCancled flag is the shared switch that freezes or restarts the
 * countdown.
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
public class NewMoreSolutionDialogContext : DialogContext
{
    public NewMoreSolutionDialogContext(int level, int starCount, WinPageDialogContext winContext, string from = null) : base(from)
    {
        Level = level;
        StarCount = starCount;
        WinContext = winContext;
    }

    public int Level { get; private set; }
    public int StarCount { get; private set; }
    public WinPageDialogContext WinContext { get; private set; }
}

public class NewMoreSolutionDialog : Dialog<NewMoreSolutionDialogContext>
{
    [SerializeField]
    private Text levelText;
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
    private RectTransform panelArea;
    [SerializeField]
    protected RectTransform normalContainer;
    [SerializeField]
    protected RectTransform buttonAreaContainer;
    [SerializeField]
    public Button continueBtn;


    private const float MaxCountDownTime = 8.0f;

    private bool isRewarded;
    private bool isCancled = false;
    /// <summary>
    /// Seconds left; Update counts it down, and it is reset to MaxCountDownTime when the shop
    /// closes.
    /// </summary>
    private float countDownTime = MaxCountDownTime;
    private const int COST_COINS = 200;
    private Sequence sequence;

    public override void Show()
    {
        base.Show();

        levelText.text = LocalizedText.Text("level") + " " + GameRecord.GetDisplayLevel(dialogContext.Level);
        starArea.gameObject.SetActive(dialogContext.StarCount > 0);
        starArea.SetStarCount(dialogContext.StarCount, null, false);

        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("hintVideoRewarded", OnHintVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoLoaded", OnHintVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("hintVideoClosed", OnHintVideoClosed);
        Reg.EventDispatcher.AddEventListener<AppEvent>("shop_dialog_closed", OnShopDialogClosed);
        UpdateVideoState(AppHintRewardAd.Hint.IsLoadedWhenShow());

        PlayShowAnimation();
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("hintVideoRewarded", OnHintVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoLoaded", OnHintVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("hintVideoClosed", OnHintVideoClosed);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("shop_dialog_closed", OnShopDialogClosed);
        StopVideoButtonAnim(videoButton);
    }

    private void Update()
    {
        if (isCancled)
        {
            return;
        }

        // Uses Time.deltaTime, so the countdown halts while Time.timeScale is 0. Example: after 2
        // s the fill is 6 / 8 = 0.75.
        countDownTime -= Time.deltaTime;
        float value = countDownTime / MaxCountDownTime;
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
        Image panelImage = panelArea.GetComponent<Image>();

        UnityUtil.SetAlpha(panelImage, 0.0f);
        // The panel fades from transparent to 0.8 alpha.
        panelImage.DOFade(0.8f, 0.3f);

        Vector2 normalPos = normalContainer.anchoredPosition;
        Vector2 buttonAreaPos = buttonAreaContainer.anchoredPosition;

        // Zero-duration moves snap the containers 800 units off-screen before they slide back to
        // their saved positions.
        normalContainer.DOAnchorPosY(normalPos.y + 800f, 0f);
        buttonAreaContainer.DOAnchorPosY(buttonAreaPos.y - 800f, 0f);
        countDownImage.transform.localScale = Vector3.zero;
        videoButton.transform.localScale = Vector3.zero;
        continueBtn.transform.localScale = Vector3.zero;


        normalContainer.DOAnchorPosY(normalPos.y, 0.4f).SetEase(Ease.OutBack);
        buttonAreaContainer.DOAnchorPosY(buttonAreaPos.y, 0.4f);
        countDownImage.transform.DOScale(1f, 0.35f).SetEase(Ease.OutBack).SetDelay(0.25f);
        // The continue button appears one second later, after the video button has scaled in over
        // 0.3 s.
        continueBtn.transform.DOScale(Vector3.one, 0.3f).SetDelay(1f);
        // The pulsing starts only once the button has reached full size, so the two scale tweens
        // do not overlap.
        videoButton.transform.DOScale(Vector3.one, 0.3f).OnComplete(()=> {
            PlayVideoButtonAnim(videoButton);
        });
    }
    private void PlayVideoButtonAnim(Button button)
    {
        button.gameObject.transform.localScale = Vector3.one;
        sequence = DOTween.Sequence();
        sequence.AppendInterval(0.8f);
        sequence.Append(button.gameObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(button.gameObject.transform.DOScale(1f, 0.2f));
        sequence.AppendInterval(0.1f);
        sequence.Append(button.gameObject.transform.DOScale(1.1f, 0.2f));
        sequence.Append(button.gameObject.transform.DOScale(1f, 0.2f));
        sequence.AppendInterval(0.1f);
        sequence.SetLoops(-1);

    }

    private void CloseAndContinue(bool showGameCenter)
    {
        // Set before Close so that Update stops counting and cannot trigger a second continue.
        isCancled = true;
        Close();

        dialogContext.WinContext.ShowGameCenter = showGameCenter;
        DialogUtil.ShowDialogWithContext("WinPageDialog", dialogContext.WinContext);
    }

    private void ShowHintAd()
    {
        if (AppHintRewardAd.Hint.IsLoadedWhenShow())
        {
            AppHintRewardAd.Hint.ShowAd();
            isCancled = true;
            countDownImage.fillAmount = 0;
        }
        else
        {
            AppHintRewardAd.Hint.LoadAd();
            PlatformUtils.showToastNoAds();
        }
    }

    public void OnUseCoinButtonClicked()
    {
        // Example: with 250 coins, 200 are spent and the win page opens with ShowGameCenter true;
        // with 150 coins, the countdown pauses and the shop opens.
        if (GameRecord.CoinsVolume >= COST_COINS)
        {
            ChallengeInfos.Instance.RecordContinueCount();
            GameRecord.CostCoins(COST_COINS);
            StopVideoButtonAnim(videoButton);
            CloseAndContinue(true);
        }
        else
        {
            isCancled = true;
            DialogUtil.ShowDialog("ShopDialog");
        }
    }

    /// <summary>
    /// Resumes the countdown and resets it to the full eight seconds if any time had passed, so the
    /// player gets a full count after shopping.
    /// </summary>
    public void OnShopDialogClosed(AppEvent eve)
    {
        isCancled = false;

        if (countDownTime < MaxCountDownTime)
        {
            countDownTime = MaxCountDownTime;
        }
    }

    private void StopVideoButtonAnim(Button buttonObject)
    {
        // Kill(false) stops the pulse without completing it, leaving the button at whatever scale
        // it had reached.
        if (sequence != null)
            sequence.Kill(false);
    }

    private void UpdateVideoState(bool isLoaded)
    {
        videoButton.interactable = isLoaded;
        videoLoadingImage.gameObject.SetActive(!isLoaded);
        videoReadyImage.gameObject.SetActive(isLoaded);
    }

    #region ADEvent
    private void OnHintVideoReward(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    private void OnHintVideoLoaded(AppEvent evt)
    {
        UpdateVideoState(true);
    }

    private void OnHintVideoClosed(AppEvent evt)
    {
        bool showGameCenter = false;
        // With a reward, the video button is hidden and the game centre is requested; without one,
        // the button is disabled. Both cases continue to the win page.
        if (isRewarded)
        {
            isRewarded = false;
            showGameCenter = true;
            videoButton.gameObject.SetActive(false);
        }
        else
        {
            isCancled = false;
            videoButton.interactable = false;
        }
        CloseAndContinue(showGameCenter);
    }
    #endregion
}
