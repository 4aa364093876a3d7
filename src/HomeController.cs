/*
 * Runs the home page. Start registers the static instance, leaves challenge mode, loops a fading
 * start prompt, hides entry buttons for a brand-new player or locked challenges, preloads two
 * rewarded ads, and fills the challenge badge and entry text from stored prefs. Button handlers
 * set navigation state and open scenes or dialogs. A launch sequence slides two images in and
 * drops two physics bodies, which are later swapped for particle bursts.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HomeController : BasePageController
{
    [SerializeField]
    private Image helloImage;

    [SerializeField]
    private Image starsImage;

    [SerializeField]
    private Image letterAImage;

    [SerializeField]
    private Image ballImage;

    [SerializeField]
    private Image starImage;

    [SerializeField]
    private Text tapToStartText;

    [SerializeField]
    private Button challengeButton;

    [SerializeField]
    private Text challengeInfoText;

    [SerializeField]
    private Image challengeIcon;

    [SerializeField]
    private ParticleSystem ballParticlePrefab;

    [SerializeField]
    private ParticleSystem starParticlePrefab;

    [SerializeField]
    private Image badge;

    /// <summary>
    /// Static, so it survives home scene reloads; only the first Start clears it.
    /// </summary>
    private static bool launchingGame = true;

    /// <summary>
    /// Set in Start and nulled in OnDestroy, so it is null while no home page exists.
    /// </summary>
    public static HomeController Instance;

    [SerializeField]
    private Button shopButton;

    [SerializeField]
    private Button removeAdButton;

    [SerializeField]
    private Text cointText;

    /// <summary>
    /// Kept so the endless badge pulse can be killed before a restart and on destroy.
    /// </summary>
    private Sequence redDotAnim;

    private void Start()
    {
        Instance = this;
        SceneNavigator.mIsChallenge = false;
        if (launchingGame)
        {
            launchingGame = false;
            PlayTapButtonAnim();
        }
        else
        {
            PlayTapButtonAnim();
        }

        // Both checks must hold; the hidden entries stay hidden for this page, since nothing here
        // shows them again.
        if(CPlayerPrefs.IsFirstTimePlay() && UserStrategy.IsFirstLaunch())
        {
            shopButton.gameObject.SetActive(false);
            removeAdButton.gameObject.SetActive(false);
            cointText.gameObject.SetActive(false);
            challengeButton.gameObject.SetActive(false);
        }

        AppHintRewardAd.GetInk.LoadAd();
        AppHintRewardAd.InkBottlesShop.LoadAd();
        // Runs after the first-launch block, so either condition alone keeps the challenge button
        // hidden.
        if (!UserStrategy.IsChallengeUnlocked())
        {
            challengeButton.gameObject.SetActive(false);
        }

        CoinSetter.isPositionRight = true;

        SetRedDots();
        SetChallengeInfo();
    }

    /// <summary>
    /// The badge is shown and pulsing only while the stored challenge-changed flag is set;
    /// otherwise it is just hidden.
    /// </summary>
    private void SetRedDots()
    {
        bool isChallengeNewChanged = CPlayerPrefs.IsChallengeNewChange();
        if (isChallengeNewChanged)
        {
            badge.gameObject.SetActive(true);
            PlayRedDotAnim(badge);
        }
        else
        {
            badge.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Resets scale to 1, then loops forever: a 0.8 s wait, a pulse to 1.1 and back at 0.2 s each
    /// way, a 0.1 s pause, the pulse again and another 0.1 s pause, for 1.8 s per cycle.
    /// </summary>
    private void PlayRedDotAnim(Image redDot)
    {
        StopRedDotAnim();

        redDot.gameObject.transform.localScale = Vector3.one;
        redDotAnim = DOTween.Sequence();
        redDotAnim.AppendInterval(0.8f);
        redDotAnim.Append(redDot.gameObject.transform.DOScale(1.1f, 0.2f));
        redDotAnim.Append(redDot.gameObject.transform.DOScale(1.0f, 0.2f));
        redDotAnim.AppendInterval(0.1f);
        redDotAnim.Append(redDot.gameObject.transform.DOScale(1.1f, 0.2f));
        redDotAnim.Append(redDot.gameObject.transform.DOScale(1.0f, 0.2f));
        redDotAnim.AppendInterval(0.1f);
        redDotAnim.SetLoops(-1);
    }

    private void StopRedDotAnim()
    {
        if (redDotAnim != null) redDotAnim.Kill();
    }

    private void SetChallengeInfo()
    {
        // 0 means nothing is stored and gives the generic entry text; chapter text needs a
        // positive id whose challenge was never finished and whose config is found.
        int lastChallengeId = PlayerPrefs.GetInt("last_challenge_id", 0);
        if (lastChallengeId > 0 && !ChallengeInfos.Instance.IsEverChallengeFinished(lastChallengeId))
        {
            ChallengeConfig challengeConfig = ChallengeInfos.Instance.GetChallengeConfig(lastChallengeId);
            if (challengeConfig != null)
            {
                Sprite challengeSprite = ChallengeInfos.GetChallengeSprite(challengeConfig.name);
                // A missing sprite keeps the icon's current sprite, but the icon is still shown.
                if (challengeSprite != null)
                {
                    challengeIcon.sprite = challengeSprite;
                }
                challengeIcon.gameObject.SetActive(true);
                challengeInfoText.text = LocalizedText.Text("challenge") + " " + ChallengeInfos.Instance.GetPlayingChapter(challengeConfig.id);
            }
            else
            {
                challengeIcon.gameObject.SetActive(false);
                // With the icon hidden, the text's anchored x is zeroed and its y kept.
                RectTransform rectTransform = challengeInfoText.gameObject.GetComponent<RectTransform>();
                rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);
                challengeInfoText.text = LocalizedText.Text("entry_challenges");
            }
        }
        else
        {
            challengeIcon.gameObject.SetActive(false);
            RectTransform rectTransform = challengeInfoText.gameObject.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2(0, rectTransform.anchoredPosition.y);
            challengeInfoText.text = LocalizedText.Text("entry_challenges");
        }
    }

    /// <summary>
    /// Puts the panel one screen width to the left and tweens it back while the transition
    /// screenshot slides one width right over the same duration; the transition canvas is destroyed
    /// when that tween completes.
    /// </summary>
    private void SlideIn()
    {
        int screenWidth = Screen.width;

        //model
        GameObject model = GameObject.Find("Canvas/Panel");

        //transition
        GameObject transitionObject = GameObject.Find("TransitionCanvas(Clone)");
        // With no transition canvas or image, nothing moves and the panel stays put.
        if (transitionObject == null) { return; }
        RawImage curShot = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        if (curShot == null) { return; }

        //change position
        if (model != null)
        {
            Vector2 pos = model.transform.position;
            pos.x += -screenWidth;
            model.transform.position = pos;
            model.transform.DOMoveX(pos.x + screenWidth, TransitionHelper.PageTransitionDuration);
        }


        //destroy after finishing animation
            curShot.transform.DOMoveX(curShot.transform.position.x + screenWidth, TransitionHelper.PageTransitionDuration).OnComplete(() => { Destroy(transitionObject); });
    }

    /// <summary>
    /// Clearing first-play here means the first-launch hiding in Start no longer applies on later
    /// visits; then challenge mode is cleared and the recorded current level is opened.
    /// </summary>
    public void OnStartClick()
    {
        if (CPlayerPrefs.IsFirstTimePlay())
        {
            CPlayerPrefs.SetFirstTimePlay(false);
        }
        SceneNavigator.mIsChallenge = false;
        UserBehaviour.Instance.RecordFloatHintShow(false);
        SceneNavigator.GotoLevel(GameRecord.CurrentLevel, true);
    }

    public void OnSettingsClicked()
    {
        SceneNavigator.GotoSettings(true);
    }

    public void OnBottleShopClicked()
    {
        DialogUtil.ShowDialog("InkBottlesShopDialog");
    }

    public void OnRemoveAdsClicked()
    {
        DialogUtil.ShowDialog("RemoveAdDialog");
    }

    public void OnLuckySpinClicked()
    {
        DialogUtil.ShowDialog("SpinRewardDialog");
    }

    public void OnInkButtonClicked()
    {
        ShopDialog.ShowDialog(true);
    }

    public void OnChallengeClicked()
    {
        SceneNavigator.mIsChallenge = true;
        SceneNavigator.GotoChanllengeList(true, true);
    }

    /// <summary>
    /// Shifts the hello image 750 units left and the stars image 750 right, then tweens both back
    /// together over 0.3 s. After that it shows the letter image and wakes both bodies with gravity
    /// scale 100 so they fall.
    /// </summary>
    private void PlayLaunchAnimation()
    {
        float offsetX = 750.0f;
        Vector3 originalPos_1 = helloImage.transform.position;
        Vector3 originalPos_2 = starsImage.transform.position;
        originalPos_1.x -= offsetX;
        originalPos_2.x += offsetX;
        helloImage.transform.position = originalPos_1;
        starsImage.transform.position = originalPos_2;

        Sequence seq = DOTween.Sequence();
        seq.Append(helloImage.transform.DOMoveX(originalPos_1.x + offsetX, 0.3f));
        seq.Join(starsImage.transform.DOMoveX(originalPos_2.x - offsetX, 0.3f));
        seq.OnComplete(() => {
            letterAImage.gameObject.SetActive(true);
            Rigidbody2D rigidbody_1 = ballImage.GetComponent<Rigidbody2D>();
            rigidbody_1.WakeUp();
            rigidbody_1.gravityScale = 100.0f;
            Rigidbody2D rigidbody_2 = starImage.GetComponent<Rigidbody2D>();
            rigidbody_2.WakeUp();
            rigidbody_2.gravityScale = 100.0f;
        });
    }

    /// <summary>
    /// Restarts the prompt fade and swaps ball and star for particle bursts at their positions,
    /// each destroyed after 1 s.
    /// </summary>
    public void OnLaunchAnimationFinished()
    {
        PlayTapButtonAnim();
        ballImage.gameObject.SetActive(false);
        starImage.gameObject.SetActive(false);

        // The UI positions are passed as screen points; z is then forced to 0 so the bursts sit on
        // the z = 0 plane.
        Vector3 pos_ball = Camera.main.ScreenToWorldPoint(ballImage.transform.position);
        pos_ball.z = 0;
        Vector3 pos_star = Camera.main.ScreenToWorldPoint(starImage.transform.position);
        pos_star.z = 0;
        ParticleSystem particleObject_1 = GameObject.Instantiate(ballParticlePrefab, pos_ball, Quaternion.identity);
        Destroy(particleObject_1.gameObject, 1.0f);
        ParticleSystem particleObject_2 = GameObject.Instantiate(starParticlePrefab, pos_star, Quaternion.identity);
        Destroy(particleObject_2.gameObject, 1.0f);
        SoundHelper.Hit();
    }

    /// <summary>
    /// Endless prompt fade: 1.2 s out, 0.2 s hold, 1.2 s in and 0.3 s hold, for 2.9 s per cycle;
    /// the sequence is not stored, so nothing here stops it.
    /// </summary>
    private void PlayTapButtonAnim()
    {
        Sequence s = DOTween.Sequence();
        s.Append(tapToStartText.DOFade(0, 1.2f));
        s.AppendInterval(0.2f);
        s.Append(tapToStartText.DOFade(1, 1.2f));
        s.AppendInterval(0.3f);
        s.SetLoops(-1);
    }

    private void OnDestroy()
    {
        Instance = null;
        StopRedDotAnim();
    }
}
