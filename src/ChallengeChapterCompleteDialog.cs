/*
 * Pops up a challenge-chapter completion panel that pauses the game and leads back to the
 * challenge list or on to the next challenge. ShowWithContext packs the challenge name and chapter
 * number into a context and opens the dialog. Show grows the panel from zero, sets timeScale to 0
 * and fills in the icon and texts. Close restores time, sets the static isClosed flag and turns
 * off the OnDestroy fallback before closing.
 */
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine;

public class ChallengeChapterCompleteDialogContext : DialogContext {
    public ChallengeChapterCompleteDialogContext(string challengeName, int chapter) : base(null) {
        this.ChallengeName = challengeName;
        this.Chapter = chapter;
    }

    public string ChallengeName { get; protected set; }
    public int Chapter { get; protected set; }
}

public class ChallengeChapterCompleteDialog : Dialog<ChallengeChapterCompleteDialogContext> {
    
    [SerializeField]
    private Transform dialogContainer;

    [SerializeField]
    private Button menuButton;
    [SerializeField]
    private Button nextButton;

    [SerializeField]
    private Image challengeIcon;
    [SerializeField]
    private Text title;
    [SerializeField]
    private Text message;

    /// <summary>
    /// Static, so other code can poll whether the last shown dialog has closed; Show clears it and
    /// Close sets it.
    /// </summary>
    public static bool isClosed;
    private Sequence tweener;

    private bool resumeGameOnDestroy = true;

    private bool noRemindAgain = true;

    public static void ShowWithContext(string challengeName,int chapter) {
        DialogUtil.ShowDialogWithContext<ChallengeChapterCompleteDialogContext>(DIALOG_ID.ChallengeChapterCompleteDialog, new ChallengeChapterCompleteDialogContext(challengeName, chapter));
    }

    public override void Show() {
        base.Show();
        // Vector3.forward has zero x and y, so the panel starts invisible. The unscaled tween then
        // grows it to full size while time is paused.
        dialogContainer.localScale = Vector3.forward;
        tweener = DOTween.Sequence();
        tweener.Append(dialogContainer.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack));
        tweener.SetUpdate(true);

        Time.timeScale = 0.0f;
        isClosed = false;
        setupUI();
    }

    void setupUI() {
        var challengeSprite = ChallengeInfos.GetChallengeSprite(dialogContext.ChallengeName);
        if(challengeSprite != null) {
            // When no sprite is found, the icon keeps the one it already has.
            challengeIcon.sprite = challengeSprite;
        }
        title.text = dialogContext.ChallengeName;
        message.text = string.Format("CHALLENGE {0} COMPLETE!",  dialogContext.Chapter);
    }

    void OnDestroy() {
        if(resumeGameOnDestroy) {
            Time.timeScale = 1f;
        }
    }

    public override void Close() {
        tweener.Kill();
        tweener = null;
        isClosed = true;
        Time.timeScale = 1f;
        // Time was already resumed above, so the OnDestroy fallback is switched off.
        resumeGameOnDestroy = false;
        base.Close();
    }

    public void OnMenuBtnClick() {
        SceneNavigator.GotoChanllengeList(false,true);
        Close();
    }

    public void OnNextBtnClick() {
        // A currentLevelOrder of 1 routes to the challenge list; any other value starts the
        // challenge scene through GotoChallenge.
        if(ChallengeInfos.Instance.currentLevelOrder == 1) {
            SceneNavigator.GotoChanllengeList(false, true);
        } else {
            SceneNavigator.GotoChallenge(true);
        }
        Close();
    }
}
