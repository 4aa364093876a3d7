/**
 * 章节解锁中间提示框。
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/**
 *  dialog上下文
 *  */
public class UnlockChapterDialogContext : DialogContext
{
	/// <summary>
	/// Passes null as the base's from value; the flag chooses between a pay-with-coins button and a
	/// plain OK button.
	/// </summary>
	public UnlockChapterDialogContext (ChapterInfo chapterInfo, int missingStarCount, bool isEnabelCostCoin) : base(null)
	{
		this.ChapterInfo = chapterInfo;
		this.MissingStarCount = missingStarCount;
		this.IsEnabelCostCoin = isEnabelCostCoin;
	}

	public ChapterInfo ChapterInfo { get; private set; }

	/** 达到下一章解锁条件所缺少的星数。 */

	public int MissingStarCount { get; private set; }

	public bool IsEnabelCostCoin { get; private set; }

	
}

public class UnlockChapterDialog : Dialog<UnlockChapterDialogContext>
{

	[SerializeField]
	private Transform dialogContainer;
	[SerializeField]
	private Button okButton;
	[SerializeField]
	private Button coinButton;
	[SerializeField]
	private Text missingStarText;
	[SerializeField]
	private Text coinText;
	[SerializeField]
	private Text messageText;


    private Sequence tweener;
    private int costCoin = 0;
    public static bool isClosed = false;
    private bool resumeGameOnDestroy = true;

    public override void Show()
    {
        base.Show();
        // Vector3.forward is (0,0,1), so x and y start at zero and the OutBack tween pops the
        // panel up to full size on unscaled time.
        dialogContainer.localScale = Vector3.forward;
        missingStarText.text = dialogContext.MissingStarCount.ToString();
        // The message points at the chapter before ChapterInfo.id.
        messageText.text = string.Format("Get more stars from the chapter{0}", dialogContext.ChapterInfo.id - 1);
        okButton.gameObject.SetActive(!dialogContext.IsEnabelCostCoin);
        coinButton.gameObject.SetActive(dialogContext.IsEnabelCostCoin);


        tweener = DOTween.Sequence();
        tweener.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        tweener.SetUpdate(true);

        int needStar = dialogContext.ChapterInfo.UnlockNextChapterStarNum - dialogContext.ChapterInfo.Star;
        // The price is 400 coins per star still needed, capped at 1500: 3 stars cost 1200, while 4
        // stars would cost 1600 and become 1500. It is computed from ChapterInfo's own star
        // counts, not from MissingStarCount.
        costCoin = System.Math.Min(1500, needStar * 400);
        coinText.text = costCoin.ToString();
        isClosed = false;
    }

    public void OnCloseClicked()
    {
        Close();
    }

    public void OnOKButtonClick()
    {
        Close();
    }

    public void OnCoinButtonClick()
    {
        // With enough coins this charges the price, jumps to the first level after the chapter's
        // last level, raises maxUnlockedChapter when that level's chapter is found, saves and
        // closes. Otherwise the shop opens and this dialog stays open.
        if (GameRecord.CoinsVolume >= costCoin)
        {//足够金币
            GameRecord.CostCoins(costCoin);
            int level = dialogContext.ChapterInfo.GetLastLevel() + 1;
            SceneNavigator.GotoLevel(level,true);

            ChapterInfo chapterInfo = GameRecord.GetChapterByLevel(level);
            if(chapterInfo != null)
            {
                GameRecord.StarInfo.maxUnlockedChapter = chapterInfo.id;
            }

            GameRecord.Save();
            Close();
        }
        else
        {
            //弹出商店对话框
            ShopDialog.ShowDialog(true);
        }
    }

    public override void Close()
    {
        tweener.Kill();
        tweener = null;
        // Static, so other code can see that the last unlock dialog was dismissed.
        isClosed = true;
        resumeGameOnDestroy = false;
        base.Close();
    }
}
