/// <summary>
/// Connects each rewarded-ad slot to the event dispatcher and checks or shows ads. Setup gives
/// every slot four callbacks that dispatch events named after that slot, so other code listens on
/// the dispatcher instead of on the ad objects. TryLookVideo shows a slot only when IsLoaded
/// reports it ready. The single instance is a plain object built in the static constructor and
/// reached through Instance.
/// </summary>
public class VideoController
{
    public VideoController()
    {
    }

    static VideoController()
    {
        // The static constructor runs before the first use of Instance, so Instance is set
        // whenever callers read it.
        Instance = new VideoController();
    }

    public static VideoController Instance { get; private set; }

    /// <summary>
    /// Setup must run before the ads report anything, or their callbacks stay unset;
    /// SplashController calls it at launch. The callbacks are assigned, not added, so calling Setup
    /// again replaces them and does not dispatch twice.
    /// </summary>
    public void Setup()
    {
        Init(AppHintRewardAd.LoginReward, "loginVideoLoaded", "loginVideoRewarded", "loginVideoClosed", "loginVideoClicked");
        Init(AppHintRewardAd.Double, "doubleVideoLoaded", "doubleVideoRewarded", "doubleVideoClosed", "doubleVideoClicked");
        Init(AppHintRewardAd.GetInk, "getInkVideoLoaded", "getInkVideoRewarded", "getInkVideoClosed", "getInkVideoClicked");
        Init(AppHintRewardAd.GiftInk, "giftVideoLoaded", "giftVideoRewarded", "giftVideoClosed", "giftVideoClicked");
        Init(AppHintRewardAd.Hint, "hintVideoLoaded", "hintVideoRewarded", "hintVideoClosed", "hintVideoClicked");
        Init(AppHintRewardAd.SupplyInk, "supplyInkVideoLoaded", "supplyInkVideoRewarded", "supplyInkVideoClosed", "supplyInkVideoClicked");
        Init(AppHintRewardAd.ChallengeMode, "challengeVideoLoaded", "challengeVideoRewarded", "challengeVideoClosed", "challengeVideoClicked");
        Init(AppHintRewardAd.InkBottlesShop, "inkBottlesShopVideoLoaded", "inkBottlesShopVideoRewarded", "inkBottlesShopVideoClosed", "inkBottlesShopVideoClicked");
        Init(AppHintRewardAd.LuckySpin, "luckySpinVideoLoaded", "luckySpinVideoRewarded", "luckySpinVideoClosed", "luckySpinVideoClicked");
        Init(AppHintRewardAd.ChapterReward, "chapterRewardVideoLoaded", "chapterRewardVideoRewarded", "chapterRewardVideoClosed", "chapterRewardVideoClicked");
        Init(AppHintRewardAd.Hint3Fail, "hint3failVideoLoaded", "hint3failVideoRewarded", "hint3failVideoClosed", "hint3failVideoClicked");
        Init(AppHintRewardAd.ChallengeContinue, "challengeContinueVideoLoaded", "challengeContinueVideoRewarded", "challengeContinueVideoClosed", "challengeContinueVideoClicked");
        Init(AppHintRewardAd.ChallengeContinue2, "challengeContinue2VideoLoaded", "challengeContinue2VideoRewarded", "challengeContinue2VideoClosed", "challengeContinue2VideoClicked");
        Init(AppHintRewardAd.ChallengeReward, "challengeRewardVideoLoaded", "challengeRewardVideoRewarded", "challengeRewardVideoClosed", "challengeRewardVideoClicked");
        Init(AppHintRewardAd.PlayingFreeCoins, "playingFreeCoinsVideoLoaded", "playingFreeCoinsVideoRewarded", "playingFreeCoinsVideoClosed", "playingFreeCoinsVideoClicked");
        Init(AppHintRewardAd.WatchCommunity, "watchCommunityVideoLoaded", "watchCommunityVideoRewarded", "watchCommunityVideoClosed", "watchCommunityVideoClicked");
        Init(AppHintRewardAd.NoAds, "NoAdsVideoLoaded", "NoAdsVideoRewarded", "NoAdsVideoClosed", "NoAdsVideoClicked");
    }

    /// <summary>
    /// Returns true only when the ad was ready and ShowAd was called; false means nothing was shown
    /// and the caller must handle that case.
    /// </summary>
    public bool TryLookVideo(AppHintRewardAd instance)
    {
        var result = false;
        if (IsLoaded(instance))
        {
            result = true;
            instance.ShowAd();
        }

        return result;
    }

    public bool IsLoaded(AppHintRewardAd instance)
    {
        var result = false;

        // A null slot counts as not loaded instead of throwing.
        if (instance != null)
            result = instance.IsLoadedWhenShow();

        return result;
    }

    /// <summary>
    /// Clears the callbacks on the same seventeen slots that Setup wires, so their events stop
    /// being dispatched.
    /// </summary>
    private void OnDestroy()
    {
        Destroy(AppHintRewardAd.LoginReward);
        Destroy(AppHintRewardAd.Double);
        Destroy(AppHintRewardAd.GetInk);
        Destroy(AppHintRewardAd.GiftInk);
        Destroy(AppHintRewardAd.Hint);
        Destroy(AppHintRewardAd.SupplyInk);
        Destroy(AppHintRewardAd.ChallengeMode);
        Destroy(AppHintRewardAd.InkBottlesShop);
        Destroy(AppHintRewardAd.LuckySpin);
        Destroy(AppHintRewardAd.ChapterReward);
        Destroy(AppHintRewardAd.Hint3Fail);
        Destroy(AppHintRewardAd.ChallengeContinue);
        Destroy(AppHintRewardAd.ChallengeContinue2);
        Destroy(AppHintRewardAd.ChallengeReward);
        Destroy(AppHintRewardAd.PlayingFreeCoins);
        Destroy(AppHintRewardAd.WatchCommunity);
        Destroy(AppHintRewardAd.NoAds);
    }

    private void Init(AppHintRewardAd obj, string video_loaded, string video_rewarded, string video_closed, string video_clicked)
    {
        obj.OnVideoLoaded = () => {
            Reg.EventDispatcher.DispatchEvent(video_loaded);
        };
        obj.OnVideoRewarded = () => {
            // The rewarded event carries an empty string as data, while the other three events are
            // dispatched without data.
            Reg.EventDispatcher.DispatchEventWith(video_rewarded, System.String.Empty);
        };
        obj.OnVideoClosed = () => {
            Reg.EventDispatcher.DispatchEvent(video_closed);
        };
        obj.OnVideoClicked = () =>
        {
            Reg.EventDispatcher.DispatchEvent(video_clicked);
        };
    }

    private void Destroy(AppHintRewardAd obj)
    {
        // obj must not be null here, since each callback field is written directly.
        obj.OnVideoLoaded = null;
        obj.OnVideoRewarded = null;
        obj.OnVideoClosed = null;
        obj.OnVideoClicked = null;
    }
}
