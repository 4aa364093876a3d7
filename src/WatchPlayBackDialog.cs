/*
 * Offers to spend 200 coins to watch a play-back video of the event type held in the context. Show
 * freezes game time and pops the panel in. A paid click broadcasts "watch_play_video" with that
 * type and then closes. Close and OnDestroy both set Time.timeScale back to 1, so time resumes
 * however the dialog goes away.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WatchPlayBackDialogContext : DialogContext
{
    public WatchPlayBackDialogContext(WatchCommunityEventType type, string from = null) : base(from)
    {
        Type = type;
    }

    public WatchCommunityEventType Type { get; protected set; }
}

public class WatchPlayBackDialog : Dialog<WatchPlayBackDialogContext>
{
    [SerializeField] private Transform dialogContainer;

    private Sequence tweener;
    public static bool isClosed = false;
    bool isClickVideoBtn = false;
    bool isRewarded = false;
    private bool resumeGameOnDestroy = true;

    public override void Show()
    {
        base.Show();
        dialogContainer.localScale = Vector3.forward;


        tweener = DOTween.Sequence();
        tweener.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        tweener.SetUpdate(true);

        Time.timeScale = 0f;
        isClosed = false;
    }
    private void OnDestroy()
    {
        // Close has already restored the time scale and cleared this flag, so this runs only when
        // the object is destroyed without Close.
        if (resumeGameOnDestroy)
        {
            Time.timeScale = 1f;
        }
    }


    #region 界面点击事件

    /// <summary>
    /// 关闭界面的事件。
    /// </summary>
    public void OnCloseClicked()
    {
        Close();
    }

    public void OnCostButtonClick()
    {
        if (GameRecord.CoinsVolume >= 200)
        {
            GameRecord.CostCoins(200);
            Reg.EventDispatcher.DispatchEventWith<WatchCommunityEventType>("watch_play_video", dialogContext.Type);
            Close();
        }
        else
        {
            //弹出商店对话框
            ShopDialog.ShowDialog(true);
        }
    }

    #endregion

    public override void Close()
    {
        tweener.Kill();
        tweener = null;
        isClosed = true;
        Time.timeScale = 1f;
        resumeGameOnDestroy = false;
        base.Close();
    }
}
