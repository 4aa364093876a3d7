/*
 * Offers a base coin reward that the player can claim directly or raise by 200 by watching a
 * rewarded login video. Show subscribes to four dispatcher events, and OnDestroy unsubscribes
 * them. On the video path, loginVideoRewarded sets hasReward and loginVideoClosed schedules the
 * coin animation; the claim path schedules it directly. Either way PlayAnim spawns one coin
 * animation, and its add_coins_anim_end event closes the dialog.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeBackDialog : Dialog
{
    [SerializeField]
    protected RectTransform dialogContainer;
    [SerializeField]
    private Button watchADButton;
    [SerializeField]
    private Image watchADButtonLoading;
    [SerializeField]
    private GameObject starImage;
    [SerializeField]
    private GameObject videoImage;
    [SerializeField]
    private GameObject bigStarImage;
    [SerializeField]
    private GameObject animEndTarget;
    [SerializeField]
    private Text watchAdDiamondText;
    [SerializeField]
    private Text initCountText;
    [SerializeField]
    private Text multipleText;

    private bool hasReward = false;
    private bool shownWatchADLoading = false;
    private bool isShowRewardAnim = false;
    private int multiple;
    private int initReward;
    private bool isRewarded = false;
    bool isClickVideoBtn = false;

    protected float duration = 0.45f;

    private DG.Tweening.Sequence tweener;

    public override void Show()
    {
        base.Show();
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("loginVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.AddEventListener<AppEvent>("loginVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("loginVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.AddEventListener<AppEvent>("add_coins_anim_end", OnAddCoinAnimEnd);

        // The base reward is 100 when Reg.isFromLoginReward is set, otherwise an integer from 5 to
        // 24, because the int overload of Random.Range excludes its upper bound.
        if (Reg.isFromLoginReward) {
			initReward = 100;
		} else {
            initReward = Random.Range(5, 25);
        }


		initCountText.text = "+" + initReward.ToString();

        // If the video is not ready, the button is disabled behind a loading image until
        // loginVideoLoaded arrives and OnVideoLoaded swaps them back.
        if (AppHintRewardAd.LoginReward.IsLoadedWhenShow())
        {
            watchADButtonLoading.gameObject.SetActive(false);
            videoImage.SetActive(true);
            watchADButton.interactable = true;
            AndroidAdBridge.Instance.logMsg("WelcomeBackDialog 111:");
        }
        else
        {
            watchADButtonLoading.gameObject.SetActive(true);
            videoImage.SetActive(false);
            watchADButton.interactable = false;
            shownWatchADLoading = true;
        }

        PlatformUtils.recordLoginRewardShown();
        PlatformUtils.ReportRealTimeEvent("welback", "show", string.Empty);
        // x and y start at zero so the panel pops up to full size; with no SetUpdate(true), this
        // tween runs on scaled time.
        dialogContainer.localScale = Vector3.forward;


		tweener = DOTween.Sequence();
		tweener.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
    }

    public static void ShowDialog()
    {
        DialogUtil.ShowDialog("WelcomeBackPanel");
    }

    #region UI Event
    public void OnCloseClicked()
    {
        Close();
        PlatformUtils.ReportRealTimeEvent("welback", "dialog_close", string.Empty);
    }

    public void OnClaimClicked()
    {
        // Ignores repeated clicks; the 0.3 s delay is measured in scaled time by WaitForSeconds.
        if (isRewarded) { return; }
        SoundHelper.Button();
        isRewarded = true;
        StartCoroutine(DelayExcuteTask(0.3f, initReward));

        PlatformUtils.ReportRealTimeEvent("welback", "claim", string.Empty);
    }

    public void OnVideoClicked()
    {
        if (isClickVideoBtn) { return; }
        SoundHelper.Button();
        isClickVideoBtn = true;
        VideoController.Instance.TryLookVideo(AppHintRewardAd.LoginReward);

        PlatformUtils.ReportRealTimeEvent("welback", "video_click", string.Empty);
    }
    #endregion

    private void OnVideoClosed(AppEvent evt)
    {
        // Runs whether or not loginVideoRewarded fired: without it the amount is just initReward,
        // with it initReward + 200, so 12 becomes 212.
        int coinCountTemp = initReward;
        if (hasReward)
        {
            coinCountTemp += 200;
        }
		StartCoroutine(DelayExcuteTask(0.3f, coinCountTemp));
    }

    private IEnumerator DelayExcuteTask(float time, int coinNum) {
		yield return new WaitForSeconds (time);
		PlayAnim(coinNum);
	}

    private void PlayAnim(int coins)
    {
        // Only the first call spawns an animation, so the claim path and the video path never both
        // spawn one.
        if (isShowRewardAnim) { return; }
        isShowRewardAnim = true;

        AddCoinAnimation addCointAnimationPref = Resources.Load <AddCoinAnimation>("Dialogs/AddCoinsAnim");

        AddCoinAnimation addCoinAnim = GameObject.Instantiate(addCointAnimationPref);
        addCoinAnim.gameObject.SetActive(true);
        addCoinAnim.AddCoins = coins;
        // The animation is not centred here, unlike the spin wheel's, which sets isPositionCenter
        // to true.
        addCoinAnim.isPositionCenter = false;
    }

    /// <summary>
    /// 加币动画后关闭界面
    /// </summary>
    /// <param name="evt"></param>
    public void OnAddCoinAnimEnd(AppEvent evt)
    {
        Close();
    }

    #region 广告事件回调
    private void OnVideoReward(AppEvent<string> evt)
    {
        hasReward = true;
    }

    private void OnVideoLoaded(AppEvent evt)
    {
        // Acts only if Show left the button in its loading state, so a late or repeated load event
        // changes nothing.
        if (shownWatchADLoading)
        {
            watchADButton.interactable = true;
            videoImage.SetActive(true);
            watchADButtonLoading.gameObject.SetActive(false);
            shownWatchADLoading = false;
        }
    }

    #endregion

    public override void Close()
    {
        tweener.Kill();
        tweener = null;
        base.Close();
    }

    private void OnDestroy()
    {
        // Mirrors the four registrations in Show, with the same event names and handlers.
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("loginVideoRewarded", OnVideoReward);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("loginVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("loginVideoClosed", OnVideoClosed);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("add_coins_anim_end", OnAddCoinAnimEnd);
    }
}
