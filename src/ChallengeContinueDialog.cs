using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offered when a challenge level after the chapter's first is lost: a rewarded video continues
/// from the last reborn point, giving up ends the run with ChallengeClearDialog.
/// </summary>
public class ChallengeContinueDialog : Dialog
{
    [SerializeField]
    private Text leftCountText;

    private AppHintRewardAd continueAd;
    private string videoEvent;
    private bool isRewarded;

    public override void Show()
    {
        base.Show();

        leftCountText.text = ChallengeInfos.Instance.GetLeftContinueCount().ToString();

        // The same slot GameController preloads for the chapter, with its VideoController events.
        if (ChallengeInfos.Instance.GetCurrentChapterId() >= 2)
        {
            continueAd = AppHintRewardAd.ChallengeContinue2;
            videoEvent = "challengeContinue2Video";
        }
        else
        {
            continueAd = AppHintRewardAd.ChallengeContinue;
            videoEvent = "challengeContinueVideo";
        }
        Reg.EventDispatcher.AddEventListener<AppEvent<string>>(videoEvent + "Rewarded", OnVideoRewarded);
        Reg.EventDispatcher.AddEventListener<AppEvent>(videoEvent + "Closed", OnVideoClosed);
    }

    private void OnDestroy()
    {
        Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>(videoEvent + "Rewarded", OnVideoRewarded);
        Reg.EventDispatcher.RemoveEventListener<AppEvent>(videoEvent + "Closed", OnVideoClosed);
    }

    public override bool Closable()
    {
        return false;
    }

    public void OnVideoButtonClicked()
    {
        if (continueAd.IsLoadedWhenShow())
        {
            continueAd.ShowAd();
        }
        else
        {
            continueAd.LoadAd();
            PlatformUtils.showToastNoAds();
        }
    }

    public void OnGiveUpClicked()
    {
        Close();
        DialogUtil.ShowDialog("ChallengeClearDialog");
    }

    private void OnVideoRewarded(AppEvent<string> evt)
    {
        isRewarded = true;
    }

    /// <summary>
    /// Only a rewarded video continues: the continue is counted and the level reloads at the last
    /// reborn point.
    /// </summary>
    private void OnVideoClosed(AppEvent evt)
    {
        if (isRewarded)
        {
            isRewarded = false;
            ChallengeInfos.Instance.RecordContinueCount();
            Close();
            GameController.Instance.RestartLevel();
        }
    }
}
