/*
 * Asks the player to confirm spending coins on a hint while the game is frozen. Show pops the
 * panel in and sets Time.timeScale to 0. Close puts time back to 1, and OnDestroy does the same if
 * Close was never reached. The static isClosed flag lets other code see whether the dialog has
 * closed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HintRemindDialog : Dialog
{
    public static bool isClosed = false;
    [SerializeField]
    private Transform dialogContainer;

    [SerializeField]
    private Image noRemindYesImage;

    protected float duration = 0.45f;

    private bool hasReward;
    private bool shownWatchADLoading;
    private bool isShowRewardAnim;
    private int multiple;
    private int initReward;
    private bool isRewarded;
    private bool isClickVideoBtn;
    private bool resumeGameOnDestroy = true;
    /// <summary>
    /// Starts true, so the "shown_cost_coins_for_hint" preference is written unless the player
    /// turns it off with OnNoRemindClicked.
    /// </summary>
    private bool noRemindAgain = true;
    private Sequence tweener;

    public override void Show()
    {
        base.Show();
        initReward = 500;
        // Vector3.forward is (0,0,1), so the panel starts with zero width and height and grows to
        // full size.
        dialogContainer.localScale = Vector3.forward;
        tweener = DOTween.Sequence();
        tweener.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        // Runs on unscaled time; otherwise the pop-in would not play, because timeScale is set to
        // 0 just below.
        tweener.SetUpdate(true);

        Time.timeScale = 0;
        isClosed = false;

    }

    private void OnDestroy()
    {
        if (resumeGameOnDestroy)
        {
            Time.timeScale = 1;
        }
    }

    public void OnCloseClicked()
    {
        Close();
    }

    public void OnCostButtonClick()
    {
        if (noRemindAgain)
        {
            CPlayerPrefs.SetBool("shown_cost_coins_for_hint", true);
            CPlayerPrefs.Save();
        }
        GameRecord.CostCoins(GameRecord.HINT_COST);
        Reg.OnHintCost.Invoke();
        CPlayerPrefs.SetUsedHint(true);
        Close();
    }

    public void OnNoRemindClicked()
    {
        noRemindAgain = !noRemindAgain;
        noRemindYesImage.gameObject.SetActive(noRemindAgain);
    }

    public override void Close()
    {
        tweener.Kill();
        tweener = null;
        isClosed = true;

        Time.timeScale = 1;
        // Time is already restored here, so OnDestroy skips restoring it again.
        resumeGameOnDestroy = false;

        base.Close();
    }
}
