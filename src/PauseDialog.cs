/*
 * Pauses the game by setting Time.timeScale to 0 and offers resume, retry, sound, level-list and
 * home, plus a switch between normal and challenge play. In a challenge, a button back to the
 * normal level is shown. Outside a challenge, from display level 17 on, a button into the
 * challenge list is shown, styled after the current challenge. Each navigation handler closes the
 * dialog first, and OnDestroy sets time back to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the dialog whether it was opened during a challenge.
/// </summary>
public class PauseDialogContext : DialogContext
{
    public PauseDialogContext(bool isChallenge, string from = null) : base(from)
    {
        IsChallenge = isChallenge;
    }

    public bool IsChallenge { get; protected set; }
}

public class PauseDialog : Dialog<PauseDialogContext>
{
    [SerializeField]
    protected Image maskImage;

    [SerializeField]
    protected RectTransform panelTransform;

    [SerializeField]
    protected GameObject levelsButton;

    [SerializeField]
    protected GameObject retryButton;

    [SerializeField]
    protected GameObject resumeButton;

    [SerializeField]
    protected Image soundIcon;

    [SerializeField]
    protected Sprite soundOn;

    [SerializeField]
    protected Sprite soundOff;

    [Header("go normal btn")]
    [SerializeField]
    protected GameObject goNormalLevelBtn;
    [SerializeField]
    private Text levelText;

    [Header("go challenge btn")]
    [SerializeField]
    protected GameObject goChallengeBtn;
    [SerializeField]
    private Image challengeIcon;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text progressText;
    [SerializeField]
    private Image line;
    [SerializeField]
    private Image itemBg;
    [SerializeField]
    private Image playBg;
    
    public override void Show()
    {
        base.Show();

        soundIcon.sprite = GameOptions.Instance.IsSoundOn ? soundOn : soundOff;

        if (dialogContext.IsChallenge)
        {
            goNormalLevelBtn.SetActive(true);
            goChallengeBtn.SetActive(false);

            // The challenge flag is cleared only while the level text is built, then set back to
            // true, the value for this branch.
            SceneNavigator.mIsChallenge = false;
            levelText.text = "Go to level " + GameRecord.GetDisplayLevel(GameRecord.CurrentLevel);
            SceneNavigator.mIsChallenge = true;
        }
        else if (GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) >= 17)
        {
            goNormalLevelBtn.SetActive(false);
            goChallengeBtn.SetActive(true);

            SetChallengeGuideUI();
        }

        // The panel starts flat and grows; SetUpdate(true) lets the tween run on unscaled time
        // after timeScale is set to 0 below.
        panelTransform.localScale = Vector3.forward;
        panelTransform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetUpdate(true);

        Time.timeScale = 0;
    }

    private void SetChallengeGuideUI()
    {
        ChallengeConfig nextLevelChallenge = ChallengeInfos.Instance.GetCurrentChallengeConfig();
        // Falls back to the first configured challenge when there is no current one.
        if (nextLevelChallenge == null)
        {
            nextLevelChallenge = ChallengeInfos.Instance.Challenges[0];
        }
        string challengeName = nextLevelChallenge.name;
        // Null or empty names are kept as they are, since calling ToUpper on null would throw.
        nameText.text = string.IsNullOrEmpty(challengeName) ? challengeName : challengeName.ToUpper();
        int playChapter = ChallengeInfos.Instance.GetPlayingChapter(nextLevelChallenge.id);
        progressText.text = LocalizedText.Text("challenge") + " " + playChapter;
        Sprite challengeIconSprite = ChallengeInfos.GetChallengeSprite(challengeName);
        // Each sprite is swapped only when one is found for the challenge name; otherwise the
        // prefab's sprite stays.
        if (challengeIconSprite != null)
        {
            challengeIcon.sprite = challengeIconSprite;
        }

        var sprite = ChallengeInfos.GetChallengeItemBgSprite(challengeName);
        if (sprite != null)
        {
            itemBg.sprite = sprite;
        }
        var lineSprite = ChallengeInfos.GetChallengeItemLineSprite(challengeName);
        if (lineSprite != null)
        {
            line.sprite = lineSprite;
        }
        var playBgSprite = ChallengeInfos.GetChallengeItemPlayBgSprite(challengeName);
        if (playBgSprite != null)
        {
            playBg.sprite = playBgSprite;
        }
    }

    private void OnDestroy()
    {
        // Restores normal time whichever button closed the dialog.
        Time.timeScale = 1;
    }

    public void OnLevelListClicked()
    {
        Close();
        // In a challenge, the level list button goes to the challenge list.
        if (dialogContext.IsChallenge)
        {
            SceneNavigator.GotoChanllengeList(false, true);
        }
        else
        {
            UserBehaviour.Instance.RecordFloatHintShow(false);
            SceneNavigator.GotoLevelList(false, GameRecord.CurrentLevel);
        }
    }

    public void OnRetryClicked()
    {
        Close();
        GameController.Instance.OnRestartClicked();
    }

    public void OnResumeClicked()
    {
        Close();
    }

    public void OnHomeClicked()
    {
        Close();
        UserBehaviour.Instance.RecordFloatHintShow(false);
        SceneNavigator.GoHome();
    }

    public void OnSoundClicked()
    {
        GameOptions.Instance.ToggleSound();
        soundIcon.sprite = GameOptions.Instance.IsSoundOn ? soundOn : soundOff;
    }

    public void OnNormalLevelClicked()
    {
        Close();
        // Leaves challenge mode before loading the current normal level.
        SceneNavigator.mIsChallenge = false;
        SceneNavigator.GotoLevel(GameRecord.CurrentLevel, true);
    }

    public void OnChallengeClicked()
    {
        Close();
        UserBehaviour.Instance.RecordFloatHintShow(false);
        SceneNavigator.GotoChanllengeList(false, true);
    }
}
