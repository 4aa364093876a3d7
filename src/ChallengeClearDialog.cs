/*
 * Shows the end screen of a challenge run, with its coin reward and an optional rewarded-video
 * bonus. Show fills in the title, chapter text and icon, then looks up the coin reward for the
 * current level in the chapter. When that reward is 0, Show hides the reward and video areas;
 * otherwise it schedules the coin animation and shows the bonus amount. It then plays the slide-in
 * animation and subscribes to the three challenge-reward video events, which OnDestroy
 * unsubscribes. The video flow runs from OnVideoButtonClicked, to the rewarded event setting
 * isRewarded, to the closed event paying rewardAfterVideo.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeClearDialog : Dialog {
    
    [SerializeField] public Image challengeIcon;

    [SerializeField] public Text titleText;
    [SerializeField] public Text floorText;

    [SerializeField] public Text normalRewardText;
    [SerializeField] public GameObject restartBtn;

    [Header("Animation Area")]
    [SerializeField] private Transform bottomArea;
    [SerializeField] private Transform topArea;
    [SerializeField] private Transform topArea2; // 为了实现视差移动设计

    [SerializeField] private Transform winArea;


    [Header("Video Ad Button")]
    [SerializeField] public Button watchVideoBtn;   // 看视屏关卡完成的按钮
    [SerializeField] public Image videoImage;      // 按钮的图标，如果视屏加载成功，就显示这个图片
    [SerializeField] public Image watchVideoLoading;    // 按钮没加载出来的时候显示loading
    [SerializeField] public Image coinImage;
    [SerializeField] public Text rewardText;

    [Header("Win")]
    [SerializeField] public Image defaultRewardImage;
    private int costCoin = 0;
    private bool isRewarded = false;

    private int rewardAfterVideo = 200; // 看完视屏奖励的金币数

    public override void Show() {
        base.Show();

        var currChapter = ChallengeInfos.Instance.GetCurrentChapter();
        titleText.text = ChallengeInfos.Instance.GetCurrentChallengeName().ToUpper();
        floorText.text = string.Format("Challenge {0} Failed", currChapter);

        var challengeSprite = ChallengeInfos.GetChallengeSprite(ChallengeInfos.Instance.GetCurrentChallengeName());
        if(challengeSprite != null) {
            challengeIcon.sprite = challengeSprite;
        }
       
        var normalReward = UserStrategy.GetChallengeCoinReward(ChallengeInfos.Instance.GetCurrentLevelInChapter());
        if (normalReward == 0) {
            // 没有金币可以拿，就不显示了
            watchVideoBtn.gameObject.SetActive(false);
            winArea.gameObject.SetActive(false);
        } else {
            watchVideoBtn.gameObject.SetActive(true);
            winArea.gameObject.SetActive(true);

            normalRewardText.text = string.Format("+{0}", normalReward.ToString());

            // The normal reward is paid through the coin animation after a Timer delay of 1, tied
            // to this dialog, rather than added at once.
            Timer.Schedule(1, () => {
                AddCoinsAnimation.AddCoins(normalReward, defaultRewardImage.transform.position);
            }, this);

            rewardText.text = "+" + rewardAfterVideo;
        }

        CoinSetter.isPositionRight = true;

        PlayShowAnimation();

        Reg.EventDispatcher.AddEventListener<AppEvent>("challengeRewardVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>("challengeRewardVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>("challengeRewardVideoClosed", OnVideoClosed);

        // Sets the button's starting state from whether the ad is already loaded; later loads
        // arrive through OnVideoLoaded.
        UpdateVideoState(AppHintRewardAd.ChallengeReward.IsLoadedWhenShow());
    }

    /// <summary>
    /// Each listener added in Show is removed here with the same event name and type, so the
    /// dispatcher keeps no handlers for this destroyed dialog.
    /// </summary>
    private void OnDestroy() {
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("challengeRewardVideoLoaded", OnVideoLoaded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("challengeRewardVideoRewarded", OnVideoRewarded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>("challengeRewardVideoClosed", OnVideoClosed);
    }

    private void Update() {
        // The Escape key takes the same path as the back button: it closes the dialog and returns
        // to the challenge list.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnBackClicked();
        }
    }

    public override bool Closable() {
        return false;
    }

    private void PlayShowAnimation() {
        var ttPos = topArea.position;
        var ttPos2 = topArea2.position;
        var tbPos = bottomArea.position;

        // Zero-duration moves snap the areas 5 units away first, top up and bottom down. The
        // positions were captured beforehand, so the next tweens bring each area back to its
        // laid-out place.
        topArea.DOMoveY(ttPos.y + 5, 0, false);
        topArea2.DOMoveY(ttPos2.y + 5, 0, false);
        bottomArea.DOMoveY(tbPos.y - 5, 0, false);

        topArea.DOMoveY(ttPos.y, 0.4f).SetEase(Ease.OutBack);
        // topArea2 returns over 0.5 s instead of 0.4 s, so it trails topArea.
        topArea2.DOMoveY(ttPos2.y, 0.5f).SetEase(Ease.OutBack);
        bottomArea.DOMoveY(tbPos.y, 0.4f).SetEase(Ease.OutBack);
        

        if(watchVideoBtn.gameObject.activeSelf) {
            PlayVideoButtonAnim(watchVideoBtn);
        }
    }

    // 动态播放按钮
    private void PlayVideoButtonAnim(Button buttonObject) {
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(1.8f);
        seq.Append(buttonObject.gameObject.transform.DOScale(1.1f, 0.2f));
        seq.Append(buttonObject.gameObject.transform.DOScale(1f, 0.2f));
        seq.AppendInterval(0.1f);
        seq.Append(buttonObject.gameObject.transform.DOScale(1.1f, 0.2f));
        seq.Append(buttonObject.gameObject.transform.DOScale(1f, 0.2f));
        seq.AppendInterval(0.1f);
        // A value of -1 loops the whole sequence forever, including the opening 1.8 s wait. Each
        // cycle therefore lasts 2.8 s: the wait, then two 0.4 s pulses up to 1.1 scale, each
        // followed by 0.1 s.
        seq.SetLoops(-1);
    }

    public void OnRestartClicked() {
        Close();
        SceneNavigator.ReStartChallenge(true);
        // The retry is recorded after the dialog is closed and the restart has been requested.
        UserStrategy.RecordChallengeRetryTimes();
    }

    public void OnBackClicked() {
        Close();
        SceneNavigator.GotoChanllengeList(false, true);
    }

    public void OnVideoButtonClicked() {
        ShowRewardAd();
    }

    private void ShowRewardAd() {
        if(AppHintRewardAd.ChallengeReward.IsLoadedWhenShow()) {
            AppHintRewardAd.ChallengeReward.ShowAd();
        } else {
            // When no ad is ready, a load is requested and a toast is shown. The button does
            // nothing more until a loaded event arrives.
            AppHintRewardAd.ChallengeReward.LoadAd();
            PlatformUtils.showToastNoAds();
        }
    }

    void UpdateVideoState(bool isLoaded) {
        // The button accepts clicks only once an ad is loaded, and the loading image and the video
        // icon swap to match.
        watchVideoBtn.interactable = isLoaded;
        watchVideoLoading.gameObject.SetActive(!isLoaded);
        videoImage.gameObject.SetActive(isLoaded);
    }

    void OnVideoRewarded(AppEvent<string> evt) {
        isRewarded = true;
    }

    void OnVideoLoaded(AppEvent evt) {
        UpdateVideoState(true);
    }

    void OnVideoClosed(AppEvent evt) {
        // Coins are paid only if the rewarded event came before the close. The flag is then
        // cleared and the button hidden, so this screen cannot pay the bonus again. Otherwise the
        // button is just disabled until OnVideoLoaded re-enables it.
        if(isRewarded) {
            isRewarded = false;
            watchVideoBtn.gameObject.SetActive(false);
            AddCoinsAnimation.AddCoins(rewardAfterVideo, coinImage.transform.position);
        } else {
            watchVideoBtn.interactable = false;
        }
    }
}
