/*
 * Runs one level or challenge scene: it reads the level from the scene name, builds and wires the
 * nav-bar UI, subscribes to app events, and decides what happens when a ball run ends. Start calls
 * InitScreenshot and SetupUIElements before registering listeners, and OnDestroy removes the same
 * nine listeners, so the two lists must stay matched. GameOver is the hub for results: it freezes
 * input through _isFreeze, scores stars from inkUsed, stops recording and, after timed delays,
 * opens a result dialog, restarts, or hands off to ChallengeGameOver. The guide overlays share the
 * painter toggle and the single hintGuideHand field, while recording state lives in recordFinished
 * and recordCancled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using NatCorderU.Core;
using UnityEngine.UI;
using Utils;


public class GameController : BasePageController
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null between scenes; WakeUpBall reads the
	/// ball's gravity back through it.
	/// </summary>
	public static GameController Instance;
	public Rigidbody2D ballRigidbody;
	public CircleCollider2D ballCollider;
	public GameObject backgroundPrefab;
	/// <summary>
	/// Bodies whose gravity is switched on at launch, either all at once by WakeUpAllGravityObj or
	/// one at a time through the active_gravity event.
	/// </summary>
	[SerializeField] public Rigidbody2D[] rigid2Wakeup;
	/// <summary>
	/// Hint objects revealed in array order, one per OnHintCost call; a null or empty array keeps
	/// the hint button hidden and makes OnHintCost do nothing.
	/// </summary>
	[SerializeField] public GameObject[] hintsGroup;
	/// <summary>
	/// Checkpoints for unlimited-map challenges, in order from the start; GetNearestRebornPoint
	/// picks an index and Start moves the ball to the point whose index SceneNavigator hands back.
	/// </summary>
	[SerializeField] public GameObject[] ChallengeRebornPointGroup;
	public List<Rigidbody2D> rigid2Line;

	[SerializeField] private GameMode gameMode;
	[SerializeField] private GameObject[] challengeCoins;
	/// <summary>
	/// When both camera markers are assigned, Start pans the camera from the start marker to the
	/// stop marker before the ball is followed.
	/// </summary>
	[SerializeField] private GameObject moveCameraStart;
	[SerializeField] private GameObject moveCameraStop;
	private GameObject magnifyGlass = null;
	private GameObject guideObject = null;
	private Text inkText;
	private int currentLevel;
	private StarProgress starProgress;

	private GameObject levelUI;
	private Button recordOn;
	private Button recordOff;
	private Button hintButton;
	private Image hintGuideMaskImage;

	private Button skipButton;
	private GameObject levelProgress;
    private Button freeButton;
    private RectTransform freeButtonTransform;
    private Button eraserButton;

    private Text levelText;
    private Image shopGuideMaskImage;
    private Image eraserGuideMaskImage;
    private Text coinText;
    private Image freeCoinGuideMaskImage;
    private Image hintButtonCostCoins;
	private Image hintButtonLightBg;
	private Image hintWatchVideoMessage;
	private GameObject targetStar;
	private GameObject painter;
	private HintButtonAnim hintButtonAnim;
	private FloatHintAnim floatHintAnim;
	private string screenshotPath;
	/// <summary>
	/// -1 means no checkpoint; set by Start, by GetNearestRebornPoint and by a challenge win, and
	/// passed to RefreshChallenge on restart.
	/// </summary>
	private int lastChallengeRebornIndex = -1;
	private Texture2D texture;
	private RawImage image;
	private int screenshotWidth;
	private int screenshotHeight;
	private Toast toastObject;
	private Coroutine mRecordTaskCoroutine;
	/// <summary>
	/// Set when a run ends or a retry interstitial is showing; back navigation, pause, Restart and
	/// OnBack do nothing while it is true.
	/// </summary>
	private bool _isFreeze = false;
	/// <summary>
	/// Nav-bar height in screen pixels, computed on the first IsPointInsideNavbar call; 0 means not
	/// computed yet.
	/// </summary>
	private float navBarHeight;
	/// <summary>
	/// recordFinished marks a clip stopped at the end of a run and recordCancled one stopped by
	/// leaving or restarting; OnReplay reads them to keep or drop the file.
	/// </summary>
	private bool recordFinished = false;
	private bool recordCancled = false;
	private bool isHintDialogShow;
	/// <summary>
	/// Ink used so far in this run, summed by OnInkConsumed; it sets the star count and is reported
	/// on win, fail and restart.
	/// </summary>
	private int inkUsed;
	private bool isWin = false;
	private bool isPainting = false;
	private bool isShowArcadeModeDialog;
	private GameObject hintGuideHand;
	private Sequence levelInfoSequence;
	private Text levelInfo;
	private GameObject challengeBall;
	private bool isFreeCoinsVideoRewarded;
	/// <summary>
	/// Count of hintsGroup entries already revealed, which is also the index of the next one to
	/// reveal.
	/// </summary>
	private int LevelHintsGainSteps = 0;
	/// <summary>
	/// True while a hint can be taken for free; set by the forced hint guide or the low-level float
	/// hint and cleared by HideHintGuide.
	/// </summary>
	private bool isFreeUseHint = false;
	/// <summary>
	/// True once the eraser guide's fade has finished; the next eraser tap then clears lines at no
	/// cost.
	/// </summary>
	private bool isFreeUseEraser = false;

    /// <summary>
    /// Runs before any Start in the loaded scene, so Instance and rigid2Line exist early; the
    /// LevelUI canvas gets the main camera only if its worldCamera is empty.
    /// </summary>
    protected override void Awake()
	{
		base.Awake();

		Instance = this;
		rigid2Line = new List<Rigidbody2D>();

		Camera.main.gameObject.AddComponent<ResizeCamera>();
		Input.multiTouchEnabled = true;

		levelUI = GameObject.Find("LevelUI");
		if (levelUI != null) {
			var canvas = levelUI.GetComponent<Canvas>();
			if (canvas.worldCamera == null) {
				canvas.worldCamera = Camera.main;
			}
		}
	}

	/// <summary>
	/// Tears down in a set order: any recording is cancelled before the 60-second stop coroutine is
	/// stopped, the level label and hint tweens are stopped, and every listener added in Start is
	/// removed so the dispatcher keeps no callbacks into a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		rigid2Line.Clear();
		Instance = null;
		CancleRecord();
		DestroyRecordCoroutine();
		recordFinished = false;
		if (levelInfoSequence != null) {
			levelInfoSequence.Kill();
		}
		if (floatHintAnim != null) {
			floatHintAnim.StopAnim();
		}
		if (hintButtonAnim != null) {
			hintButtonAnim.StopAnim();
		}
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("start_record", StartRecord);
		Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("playingFreeCoinsVideoRewarded", OnFreeCoinsVideoReward);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("playingFreeCoinsVideoLoaded", OnFreeCoinsVideoLoaded);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("playingFreeCoinsVideoClosed", OnFreeCoinsVideoClosed);
		Reg.EventDispatcher.RemoveEventListener<AppEvent<GameObject>>("catch_coin", OnCatchChallengeCoin);
		Reg.EventDispatcher.RemoveEventListener<AppEvent<string>>("active_gravity", WakeUpGravityObj);
		Reg.EventDispatcher.RemoveEventListener<AppEvent>("show_eraser_guide", ShowEraserGuide);
		Reg.OnHintCost.RemoveListener(OnHintCost);
        Reg.OnLevelStartPainting.RemoveListener(OnLevelStartPainting);
	}

	void Start()
	{
		Scene scene = SceneManager.GetActiveScene();
		// Scene names of the form levelN carry a level id: for Level12 the suffix 12 is parsed and
		// mapped to an order by GetOrderById. A name starting with level but followed by
		// non-digits makes int.Parse throw.
		if (scene.name.ToLower().IndexOf("level") == 0)
		{
			var levelId = scene.name.ToLower().Substring("level".Length);
			currentLevel = GameRecord.GetOrderById(int.Parse(levelId));
			GameRecord.CurrentLevel = currentLevel;
		}
		painter = GameObject.Find("Painter");
		InitScreenshot();
		SetupUIElements();
		// Unlimited maps place the ball on the stored checkpoint when its index is in range, then
		// either pan the camera first or follow the ball at once.
		if (IsUnlimitedMapMode(gameMode))
		{
			var ball = GameObject.Find("Level/Ball");
			var rebornIndex = SceneNavigator.mChallengeRebornIndex;
			if(rebornIndex >= 0 && rebornIndex < ChallengeRebornPointGroup.Length)
			{
				ball.transform.position = ChallengeRebornPointGroup[rebornIndex].transform.position;
				lastChallengeRebornIndex = rebornIndex;
			}
			if(!SceneNavigator.mIsChallenge && UserStrategy.ShouldShowNewChapterInfo())
			{
				Timer.Schedule(0.2f, () => 
				{
					DialogUtil.ShowDialogWithContext("ArcadeModeDialog", new ArcadeModeDialogContext(ArcadeModeType.Boss));
				}, this);
				ChangeLevelInfoColor();
			}

			if (moveCameraStart != null && moveCameraStop != null)
			{
				// Following begins from the action handed to the pan rather than here, so the
				// camera is not driven by both scripts from the start.
				StartMovingCam(moveCameraStart, moveCameraStop, 0.4f, () => StartFollowingBall(ball));
			}
			else
			{
				StartFollowingBall(ball);
			}
		}
		UserStrategy.RecordRetryTimes();
		CoinSetter.isPositionRight = false;
		// A refresh reloads without the slide-in and clears its flag for the next load; a forward
		// navigation slides the level in.
		if (SceneNavigator.mIsRefresh)
		{
			SceneNavigator.mIsRefresh = false;
		}
		else if (SceneNavigator.mIsForward)
		{
			SlideIn();
		}

		// Listeners are added only after UI setup, so events raised earlier are not handled here;
		// each is removed again in OnDestroy.
		Reg.EventDispatcher.AddEventListener<AppEvent>("start_record", StartRecord);
		Reg.EventDispatcher.AddEventListener<AppEvent<string>>("playingFreeCoinsVideoRewarded", OnFreeCoinsVideoReward);
		Reg.EventDispatcher.AddEventListener<AppEvent>("playingFreeCoinsVideoLoaded", OnFreeCoinsVideoLoaded);
		Reg.EventDispatcher.AddEventListener<AppEvent>("playingFreeCoinsVideoClosed", OnFreeCoinsVideoClosed);
		Reg.EventDispatcher.AddEventListener<AppEvent<GameObject>>("catch_coin", OnCatchChallengeCoin);
		Reg.EventDispatcher.AddEventListener<AppEvent<string>>("active_gravity", WakeUpGravityObj);
		Reg.EventDispatcher.AddEventListener<AppEvent>("show_eraser_guide", ShowEraserGuide);
		Reg.OnHintCost.AddListener(OnHintCost);
		Reg.OnLevelStartPainting.AddListener(OnLevelStartPainting);


		// Normal levels set up the guide, ads, dialogs, hint prompts, rating, screenshot downloads
		// and leaderboard; challenges take the else branch and load their own ad slots.
		if (!SceneNavigator.mIsChallenge)
		{
			TryShowUserGuide();
			LoadAd();
			if (Reg.isShowNewChapterInfo) {
				isShowArcadeModeDialog = true;
				Timer.Schedule(0.2f, () => {
					DialogUtil.ShowDialogWithContext("ArcadeModeDialog", new ArcadeModeDialogContext(ArcadeModeType.Chapter));
				}, this);
				Reg.isShowNewChapterInfo = false;
			}
			// Hint timing: a hint requested by the previous scene is granted after 1 s; if the
			// arcade dialog was scheduled at 0.2 s the hint guide waits 2 s; otherwise it runs
			// immediately.
			if (SceneNavigator.mShowHint) {
				Timer.Schedule(1f, () => {
					OnHintCost();
				}, this);
				SceneNavigator.mShowHint = false;
			} else if (isShowArcadeModeDialog) {
				Timer.Schedule(2f, () => {
					ShowHintGuide();
				}, this);
			} else {
				ShowHintGuide();
			}

			if (!SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel(GameRecord.CurrentLevel)){
				// Rating prompt on display levels 16 and 46: the first visit to either counts a
				// win and may show the prompt; after that only level 46 counts a win, and only
				// when ShowRatingIfNecessary returns true. rate_btn_clicked never rises above 1.
				if (GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) == 16 || GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) == 46){
					int clickCount = PlayerPrefs.GetInt("rate_btn_clicked", 0);
					if (clickCount < 1){
						PlayerPrefs.SetInt("rate_btn_clicked", (clickCount + 1));
						PlatformUtils.RecordGameWinForRating();
						PlatformUtils.ShowRatingIfNecessary();
					} else if (GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) == 46 && PlatformUtils.ShowRatingIfNecessary()){
						PlatformUtils.RecordGameWinForRating();
					}
				}
			}
			// Downloads start 5 s in and are skipped once DownloadScreenshotImages has set
			// Reg.isLoadScreenshotImages.
			if (!Reg.isLoadScreenshotImages && !SceneNavigator.mIsChallenge)
			{
				Timer.Schedule(5f, () => {
					DownloadScreenshotImages();
				}, this);
			}

			if (!GameRecord.IsTutorialLevel(GameRecord.CurrentLevel)) {
				Community.CommunityDataHelper.GetLeaderBoardCellInfos(GameRecord.GetRealLevelId(GameRecord.CurrentLevel));
			}
		}
		else
		{
			if (!PlatformUtils.IsOpenChallenge())
			{
				PlatformUtils.RecordOpenChallenge();
			}

			if (Reg.isShowNewChallenge && UserStrategy.ShouldShowNewChallengeInfo()){
				Timer.Schedule(0.2f, () =>{
					DialogUtil.ShowDialogWithContext("ArcadeModeDialog", new ArcadeModeDialogContext(ArcadeModeType.Challenge));
				}, this);
				Reg.isShowNewChallenge = false;
			}

			// Interstitial slot 18 is loaded up front; when strategy allows and it is ready, it is
			// shown 0.5 s in, the challenge retry count is reset and the slot is reloaded.
			if(!AppInterstialAd.isAdLoaded(18) ) {
				AppInterstialAd.LoadAd(18);
			}
			if (UserStrategy.IsShowChallengeInterstialAd() && AppInterstialAd.isAdLoaded(18) ){
				Timer.Schedule(0.5f, () => {
					AppInterstialAd.ShowAd(18);
					GameRecord.ChallengeRetryCount = 0;
					AppInterstialAd.LoadAd(18);
				}, this);
			}
			// Chapters 2 and above use the ChallengeContinue2 ad slot, earlier chapters
			// ChallengeContinue.
			if(ChallengeInfos.Instance.GetCurrentChapterId() >= 2){
				if (!AppHintRewardAd.ChallengeContinue2.IsLoaded()) {
					AppHintRewardAd.ChallengeContinue2.LoadAd();
				}
			}
			else if (!AppHintRewardAd.ChallengeContinue.IsLoaded()) {
				AppHintRewardAd.ChallengeContinue.LoadAd();
			}
			if(!AppHintRewardAd.ChallengeReward.IsLoaded()) {
				AppHintRewardAd.ChallengeReward.LoadAd();
			}
		}
	}
	
	/// <summary>
	/// Back closes the first open guide in the order hint, shop, eraser, free coin; with none open
	/// it shows the pause dialog unless frozen. It returns true on every path, marking back as
	/// handled.
	/// </summary>
	protected override bool HandleBackEvent(){
		if (hintGuideMaskImage.gameObject.active) {
			HideHintGuide();
			return true;
		}
		if (shopGuideMaskImage.gameObject.active) {
			HideShopGuide();
			return true;
		}
		if (eraserGuideMaskImage.gameObject.active) {
			HideEraserGuide();
			return true;
		}
		if (freeCoinGuideMaskImage.gameObject.active) {
			HideFreeCoinGuide();
			return true;
		}
		if (!_isFreeze){
			DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext(SceneNavigator.mIsChallenge));
		}
		return true;
	}

	/// <summary>
	/// Nothing is downloaded when a screenshot for the level at order 21 is bundled in Resources.
	/// The first load fetches the first two chapters and the chapter list on first launch,
	/// otherwise the current and next chapter; later loads fetch the next chapter when
	/// CurrentChapter has id 1 or more. The flag is set on every path, so Start does not schedule
	/// this again.
	/// </summary>
	private void DownloadScreenshotImages(){
		if (Resources.Load<Texture2D>("Screenshots/" + GameRecord.GetRealLevelId(21)) != null){
			Reg.isLoadScreenshotImages = true;
			return;
		}
		if (UserStrategy.IsFirstLoadScreenImage())
		{
			if(UserStrategy.IsFirstLaunch())
			{
				PlatformUtils.DownloadScreenshotFile(GameRecord.GetFirstTwoChapterLevelIds());
				PlatformUtils.DownloadScreenshotFile(GameRecord.GetChapterListLevelIds());
			}
			else
			{
				PlatformUtils.DownloadScreenshotFile(GameRecord.GetCurrentAndNextChapterListLevelIds());
			}
			UserStrategy.RecordIsNotFirstLoadScreenImage();
		}
		else if (GameRecord.CurrentChapter != null && GameRecord.CurrentChapter.id >= 1)
		{
			PlatformUtils.DownloadScreenshotFile(GameRecord.GetNextChapterLevelIds());
		}
		Reg.isLoadScreenshotImages = true;
	}
	
	/// <summary>
	/// Nothing loads on tutorial levels. The chapter reward ad loads only on a chapter's last
	/// level, GetInk only when the level has hints and coins are below HINT_COST, and interstitial
	/// slot 2 is checked 3 s later.
	/// </summary>
	private void LoadAd() {
		if (!GameRecord.IsTutorialLevel(currentLevel)) {
			if (SceneNavigator.mIsChallenge) {
				if (!AppHintRewardAd.ChallengeMode.IsLoaded()) {
					AppHintRewardAd.ChallengeMode.LoadAd();
				}
			} else {
				if (!AppHintRewardAd.Double.IsLoaded()) {
					AppHintRewardAd.Double.LoadAd();
				}
			}
			if (!AppHintRewardAd.Hint.IsLoaded()) {
				AppHintRewardAd.Hint.LoadAd();
			}
			if (!AppHintRewardAd.ChapterReward.IsLoaded()) {
				var chapter = GameRecord.GetChapterByLevel(currentLevel);
				if (currentLevel == chapter.GetLastLevel()) {
					AppHintRewardAd.ChapterReward.LoadAd();
				}
			}
			Timer.Schedule(3f, ()=> {
				if (UserStrategy.IsLoadInterstialAd() && !AppInterstialAd.isAdLoaded(2))
				{
					AppInterstialAd.LoadAd(2);
				}
			}, this);
			if (hintsGroup != null && hintsGroup.Length > 0 && GameRecord.CoinsVolume < GameRecord.HINT_COST) {
				AppHintRewardAd.GetInk.LoadAd();
			}
            if (!AppHintRewardAd.PlayingFreeCoins.IsLoaded()) {
                AppHintRewardAd.PlayingFreeCoins.LoadAd();
            }
		}
	}

	/// <summary>
	/// Adds a new FollowBall to the main camera on each call. In vertical mode x is locked and the
	/// view is shifted: with orthographicSize 5 the view is 10 units tall, 10 / 4 - 1.6 = 0.9, so
	/// the offset is (0, -0.9).
	/// </summary>
	private void StartFollowingBall(GameObject ball)
	{
		var script = Camera.main.gameObject.AddComponent<FollowBall>();
		if (gameMode == GameMode.ContinuousVertical)
		{
			var offset = System.Convert.ToSingle(Camera.main.orthographicSize * 2) / 4 - 1.6f;
			script.SetIsMoveX(false);
			script.SetMoveOffset(0, -offset);
		}
		script.StartFollowing(ball.transform);
	}

	private void StopFlollowing()
	{
		var script = Camera.main.GetComponent<FollowBall>();
		if (script != null) script.StopFollowing();
	}

	/// <summary>
	/// Uses the same vertical offset as StartFollowingBall; action is handed to StartMoving, and
	/// Start uses it to begin following the ball.
	/// </summary>
	private void StartMovingCam(GameObject from, GameObject to, float speed, System.Action action)
	{
		var script = Camera.main.gameObject.AddComponent<CameraSmoothlyMove>();
		if (gameMode == GameMode.ContinuousVertical)
		{
			var offset = System.Convert.ToSingle(Camera.main.orthographicSize * 2) / 4 - 1.6f;
			script.SetIsMoveX(false);
			script.SetMoveOffset(0, -offset);
		}
		script.StartMoving(from, to, speed, action);
	}

	/// <summary>
	/// Slides the level in from the right while the RawImage under TransitionCanvas(Clone) moves
	/// left by the screen width; the canvas is destroyed when that tween completes, and without it
	/// nothing moves. World objects use integer -screenWdith/100: at 1080 px wide they start 10
	/// units to the right and tween back, while UI children shift by the full pixel width.
	/// </summary>
	void SlideIn()
	{
		if(SceneNavigator.mIsChallenge)
		{
			SlideInChallenge();
			return;
		}
		var screenWdith = -Screen.width;
		var levelGameObject = GameObject.Find("Level");
		var backgroundClone = GameObject.Find("Background(Clone)");
		var transitionObject = GameObject.Find("TransitionCanvas(Clone)");
		if (transitionObject == null)
			return;
		var rawImage = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
		if (rawImage == null)
			return;

		if (levelGameObject != null){
			Vector2 levelGameObjectPosition = levelGameObject.transform.position;
			levelGameObjectPosition.x += -screenWdith/100;
			levelGameObject.transform.position = levelGameObjectPosition;
			levelGameObject.transform.DOMoveX(levelGameObjectPosition.x + screenWdith/100, TransitionHelper.PageTransitionDuration);
		}

		if (backgroundClone != null){
			Vector2 backgroundPosition = backgroundClone.transform.position;
			backgroundPosition.x += -screenWdith/100;
			backgroundClone.transform.position = backgroundPosition;
			backgroundClone.transform.DOMoveX(backgroundPosition.x + screenWdith/100, TransitionHelper.PageTransitionDuration);
		}

		if(levelUI != null) {
			foreach(Transform child in levelUI.transform) {
				Vector2 levelUIChildPosition = child.position;
				levelUIChildPosition.x += -screenWdith;
				child.position = levelUIChildPosition;
				child.DOMoveX(levelUIChildPosition.x + screenWdith, TransitionHelper.PageTransitionDuration);
			}
		}

		if (inkText != null) {
			var inkUIObject = inkText.gameObject;
			Vector2 inkUIObjectPosition = inkUIObject.transform.position;
			inkUIObjectPosition.x += -screenWdith;
			inkUIObject.transform.position = inkUIObjectPosition;
			inkUIObject.transform.DOMoveX(inkUIObjectPosition.x + screenWdith, TransitionHelper.PageTransitionDuration);
		}

		rawImage.transform.DOMoveX(rawImage.transform.position.x + screenWdith, TransitionHelper.PageTransitionDuration).OnComplete(() => {
			Destroy(transitionObject);
		});
	}

		/// <summary>
		/// Vertical version for challenges, taking twice the page transition time: with a 2340 px
		/// screen, world objects start 23 units up and the RawImage moves down by the full height.
		/// LevelUI children are not shifted on this path.
		/// </summary>
		void SlideInChallenge()
	{
		var screenHeight = -Screen.height;
		var levelGameObject = GameObject.Find("Level");
		var backgroundClone = GameObject.Find("Background(Clone)");
		var transitionObject = GameObject.Find("TransitionCanvas(Clone)");
		if (transitionObject == null)
			return;
		var rawImage = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
		if (rawImage == null)
			return;

		if (levelGameObject != null){
			Vector2 levelGameObjectPosition = levelGameObject.transform.position;
			levelGameObjectPosition.y += -screenHeight/100;
			levelGameObject.transform.position = levelGameObjectPosition;
			levelGameObject.transform.DOMoveY(levelGameObjectPosition.y + screenHeight/100, 2*TransitionHelper.PageTransitionDuration);
		}

		if (backgroundClone != null){
			Vector2 backgroundPosition = backgroundClone.transform.position;
			backgroundPosition.y += -screenHeight/100;
			backgroundClone.transform.position = backgroundPosition;
			backgroundClone.transform.DOMoveY(backgroundPosition.y + screenHeight/100, 2*TransitionHelper.PageTransitionDuration);
		}

		if (inkText != null) {
			var inkUIObject = inkText.gameObject;
			Vector2 inkUIObjectPosition = inkUIObject.transform.position;
			inkUIObjectPosition.y += -screenHeight;
			inkUIObject.transform.position = inkUIObjectPosition;
			inkUIObject.transform.DOMoveY(inkUIObjectPosition.y + screenHeight, 2*TransitionHelper.PageTransitionDuration);
		}

		rawImage.transform.DOMoveY(rawImage.transform.position.y + screenHeight, 2*TransitionHelper.PageTransitionDuration).OnComplete(() => {
			Destroy(transitionObject);
		});
	}

	/// <summary>
	/// Instantiates the level's guide prefab under LevelUI when one exists; WakeUpBall fades it out
	/// when the ball is released.
	/// </summary>
	void TryShowUserGuide()
	{
		GameObject prefab = LevelGuideManager.Instance.GetLevelPrefab(currentLevel);
		if (prefab != null)
		{
			guideObject = Instantiate<GameObject>(prefab, levelUI.transform);
		}
	}

	/// <summary>
	/// With force false a hand points at the hint button for 3 s, if UserStrategy allows it. With
	/// force true the hint mask fades in after 1 s, the hand appears when the fade ends, the next
	/// hint becomes free and the painter is turned off. Nothing happens while the shop guide is
	/// open or the hint button is hidden.
	/// </summary>
	void TryShowHintGuideHand(bool force)
	{
		if (!force && !UserStrategy.ShouldShowHintHand(currentLevel)) {
			return;
		}
		if (shopGuideMaskImage != null && shopGuideMaskImage.gameObject.activeSelf) {
			return;
		}
		if (hintButton != null && hintButton.gameObject.activeSelf) {
			if (force && hintGuideMaskImage != null) {
				coinText.gameObject.SetActive(false);
				UnityUtil.SetAlpha(hintGuideMaskImage, 0);
				var whiteBg = hintGuideMaskImage.transform.Find("WhiteBg").GetComponent<Image>();
				UnityUtil.SetAlpha(whiteBg, 0);
				hintGuideMaskImage.gameObject.SetActive(true);
				// The hint button is re-enabled in the fade's OnComplete, so it cannot be tapped
				// while the mask is still fading in.
				hintButton.interactable = false;
				Timer.Schedule(1f, () => {
					Sequence hintImageSequence = DOTween.Sequence();
					hintImageSequence.Append(hintGuideMaskImage.DOFade(0.8f, 0.8f));
					hintImageSequence.Join(whiteBg.DOFade(1f, 0.8f));
					hintImageSequence.Play();
					hintImageSequence.OnComplete(() => {
						hintButton.interactable = true;
						var hintGuideHandPrefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
						hintGuideHand = Instantiate<GameObject>(hintGuideHandPrefab, hintButton.transform);
						if (hintGuideHand)
						{
							// Moves the hand 0.15 right and 0.6 up in world units from the button;
							// every guide hand in this class uses the same offset.
							hintGuideHand.transform.position = new Vector3(hintGuideHand.transform.position.x + 0.15f, hintGuideHand.transform.position.y + 0.6f, hintGuideHand.transform.position.z);
						}
					});
					// Unscaled update lets this fade run even when timeScale is 0.
					hintImageSequence.SetUpdate(true);
				}, this);
			} else {
				var hintGuideHandPrefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
				hintGuideHand = Instantiate<GameObject>(hintGuideHandPrefab, hintButton.transform);
				if (hintGuideHand)
				{
					hintGuideHand.transform.position = new Vector3(hintGuideHand.transform.position.x + 0.15f, hintGuideHand.transform.position.y + 0.6f, hintGuideHand.transform.position.z);
				}
			}
			if (force) {
				isFreeUseHint = true;
				if (painter != null)
					painter.SetActive(false);
			} else {
				Timer.Schedule(3f, () => {
					if (hintGuideHand) {
						Destroy(hintGuideHand);
					}
				}, this);
			}
			UserStrategy.SetHintHandShown();
		}
	}

	/// <summary>
	/// Finds nav-bar objects by path and caches them in fields; later methods assume these lookups
	/// succeeded. Order matters: freeCoinGuideMaskImage is found before ShowFreeCoinGuide,
	/// eraserButton before the hint button check, and coinText before ShowShopGuide.
	/// </summary>
	private void SetupUIElements()
	{
		if (backgroundPrefab != null)
		{
			var background = Instantiate(backgroundPrefab) as GameObject;
			if (IsUnlimitedMapMode(gameMode))
			{
				// Unlimited maps stretch the background sprite to 120 x 120 units and lower it by
				// 40 units.
				background.GetComponent<SpriteRenderer>().size = new Vector2(120, 120);
				background.transform.position -= new Vector3(0, 40);
			}
		}

		targetStar = GameObject.Find("Level/Target");

		var restartButton = GameObject.Find("LevelUI/NavBar/RestartButton");

		if (restartButton != null){
			restartButton.GetComponent<Button>().onClick.AddListener(OnRestartClicked);
		}

		var backButton = GameObject.Find("LevelUI/NavBar/BackButton");
		if (backButton != null){
			backButton.GetComponent<Button>().onClick.AddListener(OnBackClicked);
		}

		var pauseButton = GameObject.Find("LevelUI/NavBar/PauseButton");
		if (pauseButton != null){
			pauseButton.GetComponent<Button>().onClick.AddListener(OnPauseClicked);
		}

		var inkButton = GameObject.Find("LevelUI/NavBar/InkButton");
		if (inkButton != null){
			inkButton.GetComponent<Button>().onClick.AddListener(OnInkButtonClicked);

			inkText = GameObject.Find("LevelUI/NavBar/InkButton/InkText").GetComponent<Text>();
			OnInkDidChange();
		}

		recordOff = GameObject.Find("LevelUI/NavBar/RecordOffButton").GetComponent<Button>();

		if (recordOff != null){
            recordOff.onClick.AddListener(onRecordOffClick);
		}

		recordOn = GameObject.Find("LevelUI/NavBar/RecordButton").GetComponent<Button>();

		if (recordOn != null){
            recordOn.onClick.AddListener(onRecordOnClick);
		}

		// Tutorial levels hide both record buttons and the ink counter. With community enabled,
		// the visible button follows Reg.videoRecordStatus: RecordButton when on, RecordOffButton
		// when off. Otherwise both are hidden.
		if (GameRecord.IsTutorialLevel(currentLevel)){
			recordOn.gameObject.SetActive(false);
			recordOff.gameObject.SetActive(false);
			inkText.transform.parent.gameObject.SetActive(false);
		} else if (UserStrategy.ShouldShowCommunity()){
			if (Reg.videoRecordStatus){
				recordOff.gameObject.SetActive(false);
				recordOn.gameObject.SetActive(true);
			}
			else{
				recordOff.gameObject.SetActive(true);
				recordOn.gameObject.SetActive(false);
			}
		} else{
			recordOff.gameObject.SetActive(false);
			recordOn.gameObject.SetActive(false);
		}

        var freeButtonContainer = GameObject.Find("LevelUI/NavBar/FreeButtonContainer");
        if (freeButtonContainer != null){
            freeButtonContainer.SetActive(UserStrategy.ShouldShowFreeCoinBtn());
        }

        Transform navBarTransform = GameObject.Find("LevelUI/NavBar").transform;

        freeCoinGuideMaskImage = navBarTransform.Find("FreeCoinGuideMaskImage").GetComponent<Image>();

        if (UserStrategy.ShouldShowFreeCoinBtnGuide()) {
            ShowFreeCoinGuide();
        }

        freeButton = GameObject.Find("LevelUI/NavBar/FreeButtonContainer/FreeButton").GetComponent<Button>();
        if (freeButton != null){
            freeButtonTransform = freeButton.GetComponent<RectTransform>();
            freeButton.onClick.AddListener(OnFreeButtonClick);
            // The free-coin button sits at anchored y 0 when its ad can be shown and at y 200
            // otherwise; ShowFreeCoinsButton later animates between the same two values.
            var value = 0f;
			bool isLoadSuccess = AppHintRewardAd.PlayingFreeCoins.IsLoadedWhenShow();
			if(!isLoadSuccess){
				value = 200f;
			}
            freeButtonTransform.anchoredPosition = new Vector2(0, value);
        }

		if (!SceneNavigator.mIsChallenge)
		{
			var starProgressObject = levelUI.transform.Find("NavBar/StarProgress");
			if (starProgressObject != null)
			{
				var levelInfo = GameRecord.GetLevelInfo(currentLevel);
				starProgress = starProgressObject.GetComponent<StarProgress>();
				if (levelInfo != null) {
					// The star bar gets the two ink thresholds used to score stars; without level
					// info it is hidden and OnInkConsumed skips it.
					starProgress.SetTargetLength(levelInfo.TwoStarInk, levelInfo.ThreeStarInk);
				} else {
					starProgress.gameObject.SetActive(false);
				}
			}
		}

        eraserButton = GameObject.Find("LevelUI/NavBar/EraserButton").GetComponent<Button>();
        // The eraser is shown only in unlimited-map modes, and the check below hides the hint
        // button whenever the eraser is visible.
        eraserButton.gameObject.SetActive(IsUnlimitedMapMode(gameMode));
        eraserButton.onClick.AddListener(OnEraserClicked);

        eraserGuideMaskImage = navBarTransform.Find("EraserGuideMaskImage").GetComponent<Image>();

        hintButton = GameObject.Find("LevelUI/NavBar/HintButton").GetComponent<Button>();
		hintGuideMaskImage = navBarTransform.Find("HintGuideMaskImage").GetComponent<Image>();
		hintButtonCostCoins = GameObject.Find("LevelUI/NavBar/HintButton/HintImage/Image").GetComponent<Image>();
		hintButtonLightBg = GameObject.Find("LevelUI/NavBar/HintButton/LightBg").GetComponent<Image>();
		hintWatchVideoMessage = GameObject.Find("LevelUI/NavBar/NoCoinsRemind").GetComponent<Image>();
		if (hintButton != null) {
			hintButtonAnim = hintButton.GetComponent<HintButtonAnim>();
			// The click listener is attached only when the button is shown here, so a hidden hint
			// button never gets a handler.
			if (UserStrategy.ShouldShowLevelHintBtn() && hintsGroup != null && hintsGroup.Length > 0) {
				hintButton.gameObject.SetActive(true);
				PlatformUtils.ReportRealTimeEvent("hintBtn", "show");
				hintButton.onClick.AddListener(OnHintButtonClick);
			} else {
				hintButton.gameObject.SetActive(false);
			}
			if (eraserButton.gameObject.activeSelf) {
				hintButton.gameObject.SetActive(false);
			}
		}

        var floatHintContainer = GameObject.Find("LevelUI/NavBar/FloatHintContainer");
        if (floatHintContainer) {
            floatHintAnim = floatHintContainer.GetComponent<FloatHintAnim>();
        }

		skipButton = levelUI.transform.Find("SkipButton").GetComponent<Button>();
		if (skipButton != null)
		{
			// The skip button is shown only on tutorial levels, though its listener is attached
			// either way.
			skipButton.gameObject.SetActive(GameRecord.IsTutorialLevel(currentLevel));
			skipButton.GetComponent<Button>().onClick.AddListener(OnSkipTutorialClicked);
		}

		levelProgress = GameObject.Find("LevelUI/LevelProgress");

		shopGuideMaskImage = navBarTransform.Find("ShopGuideMaskImage").GetComponent<Image>();
		
		coinText = navBarTransform.Find("CoinText").GetComponent<Text>();
		coinText.gameObject.GetComponent<Button>().onClick.AddListener(OnCoinTextClicked);
		if (UserStrategy.ShouldShowShopGuide() && shopGuideMaskImage != null) {
			ShowShopGuide();
		} else {
			shopGuideMaskImage.gameObject.SetActive(false);
		}

		if (SceneNavigator.mIsChallenge) {
			SetUpChallengeUIElement();
		} else {
			// Normal levels show pause instead of back. Tutorials show a progress bar; other
			// levels show their display number and play the fade in and out.
			GameObject.Find("LevelUI/NavBar/PauseButton").SetActive(true);
			GameObject.Find("LevelUI/NavBar/BackButton").SetActive(false);
			if (GameRecord.IsTutorialLevel(GameRecord.CurrentLevel)) {
				levelProgress.SetActive(true);
				LevelProgressSetter levelProgressSetter = levelProgress.GetComponent<LevelProgressSetter>();
				if (levelProgressSetter != null){
					levelProgressSetter.UpdateLevelInfo(GameRecord.CurrentLevel, GameRecord.TutorialLevelCount);
				}
			} else {
				levelProgress.SetActive(false);
				levelText = levelUI.transform.Find("LevelInfo/LevelText").GetComponent<Text>();
				if (levelText != null) {
					levelText.text = GameRecord.GetDisplayLevel(GameRecord.CurrentLevel).ToString();
				}
				levelInfo = levelUI.transform.Find("LevelInfo").GetComponent<Text>();
				if (levelInfo != null) {
					levelInfo.gameObject.SetActive(true);
					PlayLevelAnim(levelInfo, levelText);
				}
			}
		}
	}

	/// <summary>
	/// Recolours both level labels when the new-chapter dialog is scheduled; levelText is expected
	/// to be set whenever levelInfo is.
	/// </summary>
	private void ChangeLevelInfoColor()
	{
		if (levelInfo != null)
		{
			Color unlockTextColor;
			unlockTextColor = new Color();
			ColorUtility.TryParseHtmlString("#FF6000", out unlockTextColor);
			levelText.color = unlockTextColor;
			levelInfo.color = unlockTextColor;
		}
	}

	/// <summary>
	/// Stops the label animation and hides the label; Screenshot and StartRecord call this before
	/// capturing.
	/// </summary>
	private void HideLevelInfo()
	{
		if (levelInfoSequence != null) {
			levelInfoSequence.Kill();
		}
		if (levelInfo != null) {
			levelInfo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Timeline: a 0.5 s wait, a 0.8 s fade in, a 1.2 s hold and a 0.8 s fade out, 3.3 s in total.
	/// Unscaled update keeps it running while timeScale is 0.
	/// </summary>
	private void PlayLevelAnim(Text levelInfo, Text levelText)
	{
		UnityUtil.SetAlpha(levelInfo, 0);
		UnityUtil.SetAlpha(levelText, 0);
		levelInfoSequence = DOTween.Sequence();
		levelInfoSequence.AppendInterval(0.5f);
		var showTextSequence = DOTween.Sequence();
		showTextSequence.Join(levelInfo.DOFade(1, 0.8f));
		showTextSequence.Join(levelText.DOFade(1, 0.8f));
		levelInfoSequence.Append(showTextSequence);
		levelInfoSequence.AppendInterval(1.2f);
		var hideTextSequence = DOTween.Sequence();
		hideTextSequence.Join(levelInfo.DOFade(0, 0.8f));
		hideTextSequence.Join(levelText.DOFade(0, 0.8f));
		levelInfoSequence.Append(hideTextSequence);
		levelInfoSequence.Play();
		levelInfoSequence.SetUpdate(true);
	}

	/// <summary>
	/// Hides normal-level controls, shows the challenge title and, on a chapter's last level,
	/// spawns a target star where the portal stood. CoinText stays visible only on unlimited maps.
	/// </summary>
	private void SetUpChallengeUIElement()
	{
		freeButton.gameObject.SetActive(false);
		hintButton.gameObject.SetActive(false);
		recordOff.gameObject.SetActive(false);
		recordOn.gameObject.SetActive(false);
		levelProgress.SetActive(false);

		Transform navBarTransform = GameObject.Find("LevelUI/NavBar").transform;
		navBarTransform.Find("StarProgress").gameObject.SetActive(false);
		navBarTransform.Find("RestartButton").gameObject.SetActive(true);
		if (!IsUnlimitedMapMode(gameMode)) {
			navBarTransform.Find("CoinText").gameObject.SetActive(false);
		}
		navBarTransform.Find("PauseButton").gameObject.SetActive(true);
		navBarTransform.Find("BackButton").gameObject.SetActive(false);
		var challengeTitle = navBarTransform.Find("ChallengeTitle").GetComponent<Text>();
		challengeTitle.text = $"{ChallengeInfos.Instance.GetCurrentChallengeName()} {ChallengeInfos.Instance.GetCurrentChapter()}";
		challengeTitle.gameObject.SetActive(true);

		challengeBall = GameObject.Find("Level/Ball");
		var level = GameObject.Find("Level").GetComponent<Transform>();
		var portalObj = GameObject.Find("Level/Portal");
		Portal portal = null;
		if(portalObj != null){
        	portal = portalObj.GetComponent<Portal>();
		}
		if(portal != null && ChallengeInfos.Instance.IsCurrentLevelChapterLast()){
			var targetPrefab = Resources.Load<GameObject>("Prefabs/Target");
			Vector2 portalPosition = portal.transform.position;
			portal.transform.position = portalPosition;
			targetStar = Instantiate<GameObject>(targetPrefab, portalPosition, Quaternion.identity, level);
			//Move portal away from origin level, because you will lose sight of it when follewing the ball
			portal.transform.position = Vector3.one * 100000f;
		}

		// Except on a chapter's first level and on unlimited maps, the ball starts at zero scale
		// and grows in through a portal clone after 0.6 s.
		if(!ChallengeInfos.Instance.IsCurrentLevelChapterStart() && !IsUnlimitedMapMode(gameMode)) {
			var ballScale = challengeBall.transform.localScale;
			challengeBall.transform.localScale = new Vector3(0, 0, 1);
			Timer.Schedule(0.6f, () => {
				BallInAnim(challengeBall, ballScale, portal, level);
			}, this);
		}

		SetupChallengeProgress(navBarTransform);
	}

	/// <summary>
	/// The progress row is shown only in chapter 1. The first four images are dots, each lit when
	/// its index is below the current level in the chapter; the fifth is the star, lit only when
	/// that value is 5. With 3, dots 1 to 3 are lit, dot 4 is off and the star is off.
	/// </summary>
	private void SetupChallengeProgress(Transform navBarTransform)
	{
		var currentChapterId = ChallengeInfos.Instance.GetCurrentChapterId();
		var challengeProgress = navBarTransform.Find("ChallengeProgress");
		challengeProgress.gameObject.SetActive(currentChapterId == 1);

		var currentLevelInChapter = ChallengeInfos.Instance.GetCurrentLevelInChapter();
		Image[] progressCirclesAndStar = new Image[5] {
			challengeProgress.Find("Level1").GetComponent<Image>(),
			challengeProgress.Find("Level2").GetComponent<Image>(),
			challengeProgress.Find("Level3").GetComponent<Image>(),
			challengeProgress.Find("Level4").GetComponent<Image>(),
			challengeProgress.Find("Level5").GetComponent<Image>()
		};	
		for (int i = 0; i < progressCirclesAndStar.Length - 1; i++)
		{
			if(i < currentLevelInChapter)
			{
				progressCirclesAndStar[i].sprite = Resources.Load<Sprite>("Images/ic_challenge_progress_circle_on");
			}
			else
			{
				progressCirclesAndStar[i].sprite = Resources.Load<Sprite>("Images/ic_challenge_progress_circle_off");
			}
		}
		progressCirclesAndStar[progressCirclesAndStar.Length - 1].sprite = 
			currentLevelInChapter == progressCirclesAndStar.Length ? 
			Resources.Load<Sprite>("Images/ic_star") : 
			Resources.Load<Sprite>("Images/ic_challenge_progress_star_off");
	}

	/// <summary>
	/// Lifts the ball 1.2 units and spawns a portal clone there. The portal grows for 0.3 s, the
	/// ball grows for 0.67 s from 0.3 s, the ball drops back 1.2 units from 0.5 s to 1.17 s, then
	/// the portal shrinks for 0.3 s and is deactivated.
	/// </summary>
	private void BallInAnim(GameObject ball, Vector3 ballScale, Portal portalPrefab, Transform levelContainer)
	{
		Vector2 ballPositon = ball.transform.position;
		ballPositon.y += 1.2f;
		ball.transform.position = ballPositon;

		var ballPortal = Instantiate<Portal>(portalPrefab, ballPositon, Quaternion.identity, levelContainer);
		ballPortal.SetJume(true);
		var portalScale = ballPortal.transform.localScale;
		ballPortal.transform.localScale = new Vector3(0, 0, 1);
		var sq = DOTween.Sequence();
		sq.Append(ballPortal.transform.DOScale(portalScale, 0.3f).SetEase(Ease.InExpo));
		sq.Append(ball.transform.DOScale(ballScale, 0.67f).SetEase(Ease.OutExpo));
		sq.Insert(0.5f, ball.transform.DOMoveY(ballPositon.y - 1.2f, 0.67f).SetEase(Ease.OutExpo));
		sq.Append(ballPortal.gameObject.transform.DOScale(0, 0.3f));
		sq.OnComplete(() =>
		{
			ballPortal.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// Both Continuous and ContinuousVertical count; the camera offset code checks
	/// ContinuousVertical on its own.
	/// </summary>
	private bool IsUnlimitedMapMode(GameMode mode)
	{
		return mode == GameMode.Continuous || mode == GameMode.ContinuousVertical;
	}

	/// <summary>
	/// When a retry interstitial is due it is shown, input is frozen and the reload waits 0.5 s;
	/// otherwise the level reloads at once. Does nothing while frozen.
	/// </summary>
	void Restart()
	{
		if (!_isFreeze)
		{
			if (UserStrategy.IsShowInterstialAdWhenRetry()){
				bool isShowIntAd = IsShowInterstitialAd();
				if (isShowIntAd){
					DoShowInterstitialAd();
					_isFreeze = true;
					Timer.Schedule(0.5f, () => {
						SceneNavigator.RefreshLevel(currentLevel);
					}, this);
				} else {
					SceneNavigator.RefreshLevel(currentLevel);
				}
			} else {
				SceneNavigator.RefreshLevel(currentLevel);
			}
		}
	}

	void GotoLevel(int level)
	{
		SceneNavigator.GotoLevel(level);
	}

	/// <summary>
	/// Pulses the light behind the hint button when this level is the one stored in
	/// GameRecord.retryLevel, otherwise hides it; SetLoops(-1) repeats the pulse without end.
	/// </summary>
	private void showHintLightAnim(){
		if (GameRecord.retryLevel == GameRecord.CurrentLevel) {
			hintButtonLightBg.gameObject.SetActive(true);
			Sequence hintLightSequence = DOTween.Sequence();
			hintLightSequence.Append(hintButtonLightBg.DOFade(0.2f, 0.6f));
			hintLightSequence.AppendInterval(0.1f);
			hintLightSequence.Append(hintButtonLightBg.DOFade(1, 0.85f));
			hintLightSequence.AppendInterval(0.45f);
			hintLightSequence.SetLoops(-1);
		} else {
			hintButtonLightBg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Returns the ink icon's world position; if the icon is missing, returns (width / 2, height -
	/// 60) instead.
	/// </summary>
	public Vector3 GetInkStarPosition()
	{
		var starInkTextObject = GameObject.Find("LevelUI/NavBar/InkButton/InkText/InkImage");
		if (starInkTextObject != null)
		{
			return starInkTextObject.transform.position;
		}

		return new Vector3(Screen.width / 2, Screen.height - 60);
	}

	/// <summary>
	/// Recording is cancelled and switched off even while frozen; only the navigation is skipped
	/// then. Challenges open ChallengeClearDialog instead of going back.
	/// </summary>
	public void OnBackClicked()
	{
		CancleRecord();
		Reg.videoRecordStatus = false;
		if (!_isFreeze)
		{
			if (SceneNavigator.mIsChallenge) {
				DialogUtil.ShowDialog("ChallengeClearDialog");
			} else {
				SceneNavigator.GoBack();
			}
		}
	}

	public void OnPauseClicked()
	{
		CancleRecord();
		Reg.videoRecordStatus = false;
		if (!_isFreeze)
		{
			DialogUtil.ShowDialogWithContext("PauseDialog", new PauseDialogContext(SceneNavigator.mIsChallenge));
		}
	}

	public void OnInkButtonClicked()
	{
		ShopDialog.ShowDialog(false);
	}

	/// <summary>
	/// Logs the abandoned attempt with its ink before restarting; GameOver calls RestartLevel
	/// directly and skips this log.
	/// </summary>
	public void OnRestartClicked(){
		if (_isFreeze) {
			return;
		}
		UserBehaviour.Instance.RecordUnfinishedLevel(currentLevel, inkUsed);
		RestartLevel();
	}

	/// <summary>
	/// Challenges reload at the last checkpoint and count a retry; normal levels cancel recording,
	/// go through Restart and count a failure.
	/// </summary>
	public void RestartLevel(){
		if(SceneNavigator.mIsChallenge)
		{
			SceneNavigator.RefreshChallenge(ChallengeInfos.Instance.currentLevelId, lastChallengeRebornIndex);
			UserStrategy.RecordChallengeRetryTimes();
		}
		else{
			CancleRecord();
			Restart();
			UserStrategy.RecordCurLevelFailureTimes(true);
		}
	}

	/// <summary>
	/// On a tutorial chapter's last level it opens the win page with three stars; on other tutorial
	/// levels it moves on one level. Outside tutorial chapters it does nothing.
	/// </summary>
	public void OnSkipTutorialClicked()
	{
		if (GameRecord.CurrentChapter.IsTutorial) {
			if (GameRecord.CurrentChapter.GetLastLevel() == currentLevel) {
				var context = new WinPageDialogContext(true, inkUsed, 3, 3, false, false);
				ShowWinPage(context);
			} else {
				SceneNavigator.GotoLevel(currentLevel+1);
			}
		}
	}

	/// <summary>
	/// A tap during the eraser guide is free and resumes time; otherwise it costs ERASER_COST
	/// coins, or opens the shop when coins are short. Both clearing paths destroy every object
	/// tagged Line.
	/// </summary>
	public void OnEraserClicked()
	{
		if (isFreeUseEraser) {
			isFreeUseEraser = false;
			HideEraserGuide();
			GameObject[] tags = GameObject.FindGameObjectsWithTag("Line");
			foreach (GameObject tag in tags){
				Destroy(tag);
			}
            Time.timeScale = 1;
			return;
		}
		if (GameRecord.CoinsVolume >= GameRecord.ERASER_COST) {
			GameRecord.CostCoins(GameRecord.ERASER_COST);
			GameObject[] tags = GameObject.FindGameObjectsWithTag("Line");
			foreach (GameObject tag in tags){
				Destroy(tag);
			}
			FadeUpAway.ShowText(levelUI.transform, "-" + GameRecord.ERASER_COST);
			PlatformUtils.ReportEvent("continuous", "eraser", "use");
		} else {
			DialogUtil.ShowDialog("ShopDialog");
			PlatformUtils.ReportEvent("continuous", "eraser", "popshop");
		}
	}

	/// <summary>
	/// Closes the shop guide when CPlayerPrefs.IsFirstOpenShop is true and the guide is open; it
	/// does nothing else.
	/// </summary>
	public void OnCoinTextClicked() {
		if (CPlayerPrefs.IsFirstOpenShop() && shopGuideMaskImage != null && shopGuideMaskImage.gameObject.activeSelf) {
			HideShopGuide();
		}
	}

	/// <summary>
	/// A point counts as inside when it falls in the visible float-hint box or within the nav bar's
	/// height from the top of the screen.
	/// </summary>
	public bool IsPointInsideNavbar(Vector3 point)
	{
		var containerObject = GameObject.Find("NavBar");
		var floatHintContainer = containerObject.transform.Find("FloatHintContainer");
		if (floatHintContainer != null && floatHintContainer.gameObject.activeSelf) {
			Vector3 floatHintContainerPoint = floatHintContainer.InverseTransformPoint(point);
			if (((RectTransform)floatHintContainer).rect.Contains(floatHintContainerPoint)) {
				return true;
			}
		}
		if (navBarHeight <= 0){
			var levelUIObject = levelUI;
			var canvasScaler = levelUIObject.GetComponent<CanvasScaler>();
			var navBar = levelUIObject.transform.Find("NavBar").GetComponent<RectTransform>();
			// Scales the reference height to pixels: a 150-unit bar at a 1920 reference on a 2400
			// px screen gives 150 * 2400 / 1920 = 187.5 px.
			navBarHeight = navBar.rect.size.y * Screen.height / canvasScaler.referenceResolution.y;
		}
		var screenPoint = Camera.main.WorldToScreenPoint(point);
		// Screen y grows upward, so Screen.height minus y is the distance from the top edge.
		return Screen.height - screenPoint.y < navBarHeight;
	}

	/// <summary>
	/// Starts the run: fades out the level guide, wakes the ball with gravity 1, wakes other bodies
	/// and broadcasts the ball's new gravity scale.
	/// </summary>
	public void WakeUpBall(){
		if (guideObject != null) {
			CanvasGroup canvasGroup = guideObject.GetComponent<CanvasGroup>();
			canvasGroup.DOFade(0, 1.0F);
			guideObject = null;
		}
		ballRigidbody.WakeUp();
		ballRigidbody.gravityScale = 1;
		WakeUpAllGravityObj();
        Reg.EventDispatcher.DispatchEventWith("ball_gravity_scale", Instance.ballRigidbody.gravityScale);
    }

	private void WakeUpAllGravityObj(){
		GameObject gravityTriggerContainer = GameObject.Find("GravityTriggerContainer");
		// Bodies are woken here only when the scene has no GravityTriggerContainer; with one, they
		// wait for active_gravity events.
		if (gravityTriggerContainer == null && rigid2Wakeup != null && rigid2Wakeup.Length > 0) {
			foreach (Rigidbody2D rigid in rigid2Wakeup){
				if (rigid != null) {
					rigid.WakeUp();
					rigid.gravityScale = 1;
				}
			}
		}
	}

	/// <summary>
	/// Wakes the first body whose name is a prefix of the event data: data Box2Trigger wakes a body
	/// named Box if it comes before Box2 in the array.
	/// </summary>
	private void WakeUpGravityObj(AppEvent<string> evt){
		string reachGravityPointName = evt.data;
		foreach (Rigidbody2D rigid in rigid2Wakeup) {
			if (rigid != null && reachGravityPointName.StartsWith(rigid.gameObject.name)) {
				rigid.WakeUp();
				rigid.gravityScale = 1;
				break;
			}
		}
	}

	/// <summary>
	/// Shows infinite or current ink through ShopHelper.FormatInk; does nothing on levels without
	/// the ink button.
	/// </summary>
	public void OnInkDidChange()
	{
		if (inkText != null)
			inkText.text = $"{Shop.ShopHelper.FormatInk(GameRecord.IsInfiniteInkVolume, GameRecord.InkVolume)}";
	}

	/// <summary>
	/// Keeps a running total rather than the last stroke, so the star bar and GameOver see all ink
	/// used in this attempt.
	/// </summary>
	public void OnInkConsumed(int inkNumber)
	{
		inkUsed += inkNumber;
		if (starProgress != null) {
			starProgress.UpdateLineLength(inkUsed);
		}
	}

	public void OnNewLinePainted(int lineCount)
	{
	}

	/// <summary>
	/// Same order as the hint button but at a fixed 100 coins with no first-use reminder. A free
	/// hint closes the hint guide, which clears isFreeUseHint, so only one hint is free.
	/// </summary>
	public void OnFloatHintClick(){
		PlatformUtils.ReportRealTimeEvent("float_hint", "click", GameRecord.GetLevelName(currentLevel));
        if (isFreeUseHint) {
			HideHintGuide();
			OnHintCost();
        } else if (LevelHintsGainSteps >= hintsGroup.Length) {
            PlatformUtils.showToastAndroid("No more steps!");
        } else if (GameRecord.CoinsVolume >= 100) {
            GameRecord.CostCoins(100);
			OnHintCost();
			CPlayerPrefs.SetUsedHint(true);
        } else {
            DialogUtil.ShowDialog("ShopDialog");
        }
	}

	/// <summary>
	/// While shown_cost_coins_for_hint is false, a player with enough coins sees HintRemindDialog
	/// and is not charged. The light behind the button is turned off only after a coin purchase or
	/// the shop path, because the other paths return first.
	/// </summary>
	public void OnHintButtonClick()
	{
        PlatformUtils.ReportRealTimeEvent("hintBtn", "click");
        if (isFreeUseHint) {
			HideHintGuide();
			OnHintCost();
			return;
        } else if (LevelHintsGainSteps >= hintsGroup.Length) {
            PlatformUtils.showToastAndroid("No more steps!");
            return;
		} else if (GameRecord.CoinsVolume >= GameRecord.HINT_COST) {
			if (!CPlayerPrefs.GetBool("shown_cost_coins_for_hint", false)) {
				DialogUtil.ShowDialog("HintRemindDialog");
				return;
			} else {
				GameRecord.CostCoins(GameRecord.HINT_COST);
				OnHintCost();
				CPlayerPrefs.SetUsedHint(true);
			}
		} else {
			DialogUtil.ShowDialog("ShopDialog");
		}
		hintButtonLightBg.gameObject.SetActive(false);
	}

	/// <summary>
	/// Freezes input and stops drawing, then either records a win and moves on, or picks a
	/// checkpoint and decides how to continue.
	/// </summary>
	public void ChallengeGameOver(bool isWin)
	{
		_isFreeze = true;
		this.isWin = isWin;
		Reg.isWin = isWin;
		if (painter != null)
			painter.SetActive(false);
		if (isWin) {
			lastChallengeRebornIndex = -1;
			// Challenge finishes report inkUsed; the other seven fields are zero.
			var param = $"{inkUsed}@{0}@{0}@{0}@{0}@{0}@{0}@{0}";
			PlatformUtils.ReportRealTimeEvent("level_finish", GameRecord.GetLevelName(currentLevel), param);

			// On a chapter's last level: confetti at the target now, then after 2 s the win is
			// recorded and the scene changes, to the challenge list when currentLevelOrder is 1,
			// otherwise GotoChallenge with the intro flag set. Other levels record the win at once
			// and change scene after 1 s.
			if (ChallengeInfos.Instance.IsCurrentLevelChapterLast()) {
				Timer.Schedule(2f, () => {
					ChallengeInfos.Instance.Win();
					if (ChallengeInfos.Instance.currentLevelOrder == 1) {
						SceneNavigator.GotoChanllengeList(false, true);
					} else {
						SceneNavigator.GotoChallenge(true);
						Reg.isShowNewChallenge = true;
					}
				}, this);
				if(targetStar != null)
				{
					var particlePrefab = Resources.Load<ParticleSystem>("Effects/Confetti/Confetti");
					if(particlePrefab != null)
					{
						var particleSystem = Instantiate(particlePrefab);
						particleSystem.transform.position = targetStar.transform.position;
						particleSystem.Play();
					}
				}
			} else {
				ChallengeInfos.Instance.Win();
				Timer.Schedule(1f, () => {
					SceneNavigator.GotoChallenge(true);
				}, this);
			}
		} else {
			// The checkpoint is chosen now, while the ball is still where it failed; the decision
			// follows 1 s later.
			GetNearestRebornPoint();
			Timer.Schedule(1f, () => {
				ChallengeFailed();
			}, this);
		}
	}

	/// <summary>
	/// Walks the checkpoints in order and keeps the index of the last point in the leading run
	/// above the ball; a null point or one not above the ball ends the walk. With points at y 20,
	/// 30, 10 and the ball at 15 the result is 1; if the first point is not above the ball it stays
	/// -1.
	/// </summary>
	private void GetNearestRebornPoint()
	{
		lastChallengeRebornIndex = -1;
		for (int i = 0; i < ChallengeRebornPointGroup.Length; i++)
		{
			var point = ChallengeRebornPointGroup[i];
			if(point != null)
			{
				if(challengeBall.transform.position.y < point.transform.position.y)
				{
					lastChallengeRebornIndex = i;
					continue;
				}
			}
			break;
		}
	}

	/// <summary>
	/// A failure on a chapter's first level replays the challenge and counts a retry; otherwise the
	/// continue dialog is offered when allowed, else ChallengeClearDialog.
	/// </summary>
	private void ChallengeFailed()
	{
		if (ChallengeInfos.Instance.IsCurrentLevelChapterStart()) {
			SceneNavigator.GotoChallenge(true);
			UserStrategy.RecordChallengeRetryTimes();
		} else if (ChallengeInfos.Instance.IsShowContinue()) {
			ShowContinueDialog();
		} else {
			DialogUtil.ShowDialog("ChallengeClearDialog");
		}
	}
	
	/// <summary>
	/// Entry point for the end of a run. It freezes input and stops the camera follow before
	/// anything else, so later steps run on a still view.
	/// </summary>
	public void GameOver(bool isWin)
	{
		_isFreeze = true;

		if (IsUnlimitedMapMode(gameMode))
		{
			StopFlollowing();
		}

		if (SceneNavigator.mIsChallenge) {
			ChallengeGameOver(isWin);
			return;
		}

        // Marks the first loss on display levels 2 to 20; ShowHintGuide reads this flag to force
        // the hint guide on a later load.
        if (!isWin && GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) > 1 && GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) <= 20 && !CPlayerPrefs.GetBool("is_first_fail", false)) {
            CPlayerPrefs.SetBool("is_first_fail", true);
            CPlayerPrefs.Save();
        }
        this.isWin = isWin;
		Reg.isWin = isWin;
		// The previous best is read before UpdateStarInfo, so the result dialog compares against
		// the old record.
		LevelInfo info = GameRecord.GetLevelInfo(currentLevel);
		var historyHighStar = GameRecord.StarInfo.GetLevelStar(currentLevel);
		var starCount = 0;
		// Stars from ink used: with TwoStarInk 300 and ThreeStarInk 200, 350 ink gives 1 star, 250
		// gives 2 and 150 gives 3. A loss scores 0. On a win GetLevelInfo must return a value.
		if (isWin) {
			if (inkUsed > info.TwoStarInk) {
				starCount = 1;
			} else if (inkUsed > info.ThreeStarInk) {
				starCount = 2;
			} else {
				starCount = 3;
			}
		}

		if (isWin && !SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel(currentLevel)){
			UserStrategy.RecordNone3StarPassedLevel(false, starCount);
		}

		if (isWin)
		{
			UserBehaviour.Instance.RecordFloatHintShow(false);
			GameRecord.StarInfo.UpdateStarInfo(currentLevel, starCount);
			
			GameRecord.Win(currentLevel);

			// The screenshot coroutine runs alongside the rest of this method and saves the
			// capture only on a win.
			StartCoroutine(Screenshot(isWin));
			UserBehaviour.Instance.RecordWinLevel(currentLevel, inkUsed);
			var param = $"{inkUsed}@{UserBehaviour.Instance.GetTotalConsumedInk(currentLevel)}@{UserBehaviour.Instance.GetRetryCount(currentLevel)}@{starCount}" +
				$"@{UserBehaviour.Instance.GetUseHintCount(currentLevel)}@{GameRecord.CoinsVolume}@{UserBehaviour.Instance.GetPassCount(currentLevel)}" + 
				$"@{UserBehaviour.Instance.GetPassTotalInk(currentLevel)}";
			PlatformUtils.ReportRealTimeEvent("level_finish", GameRecord.GetLevelName(currentLevel), param);
		}
		else
		{
			AppHintRewardAd.Hint3Fail.LoadAd();
			UserBehaviour.Instance.RecordFailLevel(currentLevel, inkUsed);
		}

		// Recording stops before the result dialog so that recordFinished, set by StopRecord,
		// reaches the win page context.
		StopRecord();
		DestroyRecordCoroutine();

		if (skipButton != null)
		{
			skipButton.transform.DOMoveY(skipButton.transform.position.y - 400, 0.4f);
			levelProgress.transform.DOMoveY(skipButton.transform.position.y - 400, 0.4f);
		}

		if (painter != null)
			painter.SetActive(false);
		bool isShowIntAd = false;
		// The interstitial is considered on every win and on losses only when retry ads are on; it
		// is shown at 1.0 s, before the result step at 1.2 s.
		if (isWin || UserStrategy.IsShowInterstialAdWhenRetry())
		{
			isShowIntAd = IsShowInterstitialAd();
			if (isShowIntAd)
			{
				Timer.Schedule(1.0f, () => {
					DoShowInterstitialAd();
				}, this);
			}
		}

		// At 1.2 s, tutorials go to the next level, or to the win page on a chapter's last level,
		// and replay on a loss. Other levels restart 0.3 s later on a loss, open the win page for
		// 3 stars, or the more-solution dialog for fewer.
		Timer.Schedule(1.2f, () => {
			recordOff.gameObject.SetActive(false);
			recordOn.gameObject.SetActive(false);
			var context = new WinPageDialogContext(isWin, inkUsed, historyHighStar, starCount, recordFinished, isShowIntAd);
			if (GameRecord.IsTutorialLevel(currentLevel)) {
				if (isWin) {
					if (GameRecord.CurrentChapter.GetLastLevel() == currentLevel) {
						ShowWinPage(context);
					} else {
						SceneNavigator.GotoLevel(GameRecord.CurrentLevel + 1);
					}
				} else {
					SceneNavigator.GotoLevel(GameRecord.CurrentLevel);
				}
			} else {
				if (!isWin) {
					Timer.Schedule(0.3f, () => {
						// _isFreeze is cleared first because Restart does nothing while frozen.
						_isFreeze = false;
						RestartLevel();
					}, this);
				} else if (starCount == 3) {
					ShowWinPage(context);
				} else {
					UserStrategy.RecordPlayNone3StarTimes();
					ShowMoreSolutionDialog(context);
				}
				if (isWin){
					GameRecord.retryLevel = 0;
				}
			}
		}, this);
		// Removes the hint drawings tagged Ink at once, while the result step waits.
		TryHideHint();
	}

	private void TryHideHint()
	{
		GameObject[] linePoints = GameObject.FindGameObjectsWithTag("Ink");
		foreach(GameObject point in linePoints){
			Destroy(point);
		}
	}
	
	/// <summary>
	/// Never in challenges or tutorials; otherwise needs strategy approval, a loaded slot 2 and no
	/// active no-ads window.
	/// </summary>
	private bool IsShowInterstitialAd()
	{
		if (SceneNavigator.mIsChallenge || GameRecord.IsTutorialLevel(currentLevel)) {
			return false;
		}
		if (UserStrategy.IsShowInterstialAd() && AppInterstialAd.isAdLoaded(2) && !CPlayerPrefs.IsInNoAdsTime()){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Sets no_ads_entery_in_win_page, shows slot 2, resets the retry counter and loads the next
	/// ad.
	/// </summary>
	private void DoShowInterstitialAd(){
		if (!CPlayerPrefs.GetBool("no_ads_entery_in_win_page", false))
		{
			CPlayerPrefs.SetBool("no_ads_entery_in_win_page", true);
		}
		AppInterstialAd.ShowAd(2);
		GameRecord.retryCount = 0;
		AppInterstialAd.LoadAd(2);
	}

	/// <summary>
	/// Challenges pay a flat 500. Otherwise the basic ink cost is scaled by rewardProportions[1]
	/// when ink used is at most 70% of it, else by [2], then capped at [0]. With basic 100, 60 ink
	/// and proportions {50, 0.8, 0.4}: 60 &lt;= 70 gives 80, capped to 50. Zero ink counts as 1.
	/// </summary>
	private int GetReward()
	{
		if (SceneNavigator.mIsChallenge)
		{
			return 500;
		}
		var rewardProportions = ConfigController.GetWinPageRewardParam();
		var basicLevelCost = GameRecord.GetBasicLevelCostInk(GameRecord.CurrentLevel);
		var inkused = inkUsed < 1 ? 1 : inkUsed;
		var coinsReward = inkused <= basicLevelCost * 0.7 ? (int)(basicLevelCost * rewardProportions[1]) : (int)(basicLevelCost * rewardProportions[2]);
		coinsReward = Math.Min(coinsReward, (int)rewardProportions[0]);
		return coinsReward;
	}

	private void ShowContinueDialog()
	{
		DialogUtil.ShowDialog("ChallengeContinueDialog");
	}

	private void ShowWinPage(WinPageDialogContext context)
	{
		DialogUtil.ShowDialogWithContext("WinPageDialog", context);
	}

	/// <summary>
	/// Falls back to the plain win page when the continue page is off; otherwise opens the
	/// more-solution dialog with the star count and resets continueRetryCount.
	/// </summary>
	private void ShowMoreSolutionDialog(WinPageDialogContext winContext)
	{
		if (!UserStrategy.IsShowContinuePage())
		{
			DialogUtil.ShowDialogWithContext("WinPageDialog", winContext);
			return;
		}
		NewMoreSolutionDialogContext context = new NewMoreSolutionDialogContext(currentLevel, winContext.StarCount, winContext);
		DialogUtil.ShowDialogWithContext("NewMoreSolutionDialog", context);
		GameRecord.continueRetryCount = 0;
	}

	/// <summary>
	/// Reuses the toast already on screen; ToastDidDismiss clears the reference so the next call
	/// creates a new one.
	/// </summary>
	private void ShowToast(string toast)
	{
		if (toastObject != null)
		{
			toastObject.UpdateToast(toast);
		}
		else
		{
			toastObject = Toast.ShowToast(toast, ToastDidDismiss);
		}
	}

	private void ToastDidDismiss()
	{
		toastObject = null;
	}

	/// <summary>
	/// Cached once in Start; Screenshot later uses this folder and size.
	/// </summary>
	private void InitScreenshot(){
		screenshotPath = Reg.passedImgSavedPath;
		screenshotWidth = Utils.Size.width;
		screenshotHeight = Utils.Size.height;
	}
	
	/// <summary>
	/// Waits 0.2 s and for the end of a frame, since ReadPixels copies the rendered frame. It reads
	/// a Utils.Size rectangle from the bottom-left, applies it 0.8 s later and, on a win, caches
	/// the texture and writes it as JPEG under Reg.passedImgSavedPath.
	/// </summary>
	private IEnumerator Screenshot(bool isWin)
	{
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForEndOfFrame();
		HideLevelInfo();
		this.texture = new Texture2D(screenshotWidth, screenshotHeight, TextureFormat.RGB24, false);	

		//获取屏幕数据，在第 0,0 位置写入一个 width*height 大小的图片。
		this.texture.ReadPixels(new Rect(0, 0, screenshotWidth, screenshotHeight), 0, 0, false);
		// 等待0.8秒后保存图片
		yield return new WaitForSeconds(0.8f);
		// 将图片数据应用到Texture2D中,这样我们就可以直接使用他了。
		this.texture.Apply();
		yield return null;

		if (isWin) {
			string path = System.IO.Path.Combine(screenshotPath, Utils.ImageUtil.GetPassedScreenshotFileName(isWin, GameRecord.GetRealLevelId(GameRecord.CurrentLevel)));
			LevelImageCache.Instance.CacheImage(path, this.texture);
			byte[] img = texture.EncodeToJPG();
			yield return null;
			Utils.FileUtil.SaveBin(path, img);
		}
	}

	/// <summary>
	/// Lays the texture full-screen on the first canvas found and fades it: each 0.02 s step lowers
	/// alpha by 0.1 and scale by 0.03, so it is gone after about ten steps.
	/// </summary>
	IEnumerator ShotEffect(Texture2D texture)
	{
		float alpha = 1;
		float scale = 1;
		yield return new WaitForEndOfFrame();
		// Create an image of this texture to act as the screenshot
		image = new GameObject("Screenshot").AddComponent<RawImage>();
		// Set this image as a child of the canvas
		image.transform.SetParent(FindObjectOfType<Canvas>().transform);
		image.transform.localPosition = Vector3.zero;
		image.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
		// Set the texture to be that of the screenshot
		image.texture = texture;

		while (image.color.a > 0) 
		// Fade away the screenshot
		{
			yield return new WaitForSeconds(0.02f);
			// Fade the source image away
			image.color = new Color(1, 1, 1, alpha -= 0.1f);
			// Shrink the image
			image.transform.localScale = new Vector3(scale -= 0.01f, scale -= 0.01f, scale -= 0.01f);
		}
		Destroy(image.gameObject);
	}

	/// <summary>
	/// Turns recording off and goes back, unless frozen.
	/// </summary>
	public void OnBack()
	{
		if (!_isFreeze)
		{
            Reg.videoRecordStatus = false;
            SceneNavigator.GoBack();
		}
	}

	public void OnNextLevelClick()
	{
		GotoLevel(currentLevel + 1);
	}

	/// <summary>
	/// Shows the free-coin ad and slides the button out; OnFreeCoinsVideoLoaded slides it back in
	/// when the loaded event fires.
	/// </summary>
	public void OnFreeButtonClick()
	{	
        AppHintRewardAd.PlayingFreeCoins.ShowAd();
        ShowFreeCoinsButton(false);
    }
	
    /// <summary>
    /// A visible RecordButton means recording is on; tapping it turns recording off and swaps in
    /// RecordOffButton. onRecordOffClick is the reverse.
    /// </summary>
    public void onRecordOnClick()
    {
        SoundHelper.Button();
        Reg.videoRecordStatus = false;
        recordOff.gameObject.SetActive(true);
        recordOn.gameObject.SetActive(false);
        PlatformUtils.showToastAndroid("Turn off Video Recording");
    }

    public void onRecordOffClick()
    {
        SoundHelper.Button();
        Reg.videoRecordStatus = true;
        recordOff.gameObject.SetActive(false);
        recordOn.gameObject.SetActive(true);
        PlatformUtils.showToastAndroid("Turn on Video Recording");
    }

    /// <summary>
    /// Reveals the next hint object and counts it; with three hints the first call shows index 0
    /// and the toast Step 1/3, and after the third call nothing more is revealed. Single-hint
    /// levels get no toast. When coins are below HINT_COST the GetInk ad is loaded and, once
    /// shown_nav_bar_cost_coins_for_hint is set, the cost icon is hidden.
    /// </summary>
    public void OnHintCost(){
		if (hintsGroup != null && hintsGroup.Length > 0) {
			//如果显示数量小于容器中的道具数量，继续添加
			if (LevelHintsGainSteps < hintsGroup.Length) {
				hintsGroup[LevelHintsGainSteps].gameObject.SetActive(true);
				LevelHintsGainSteps += 1;
				if (hintsGroup.Length > 1) {
					PlatformUtils.showToastAndroid($"Step {LevelHintsGainSteps}/{hintsGroup.Length}");
				}
				UserBehaviour.Instance.RecordUseHint(currentLevel);
            }
          
			if (GameRecord.CoinsVolume < GameRecord.HINT_COST){
				if (CPlayerPrefs.GetBool("shown_nav_bar_cost_coins_for_hint", false)) {
					hintButtonCostCoins.gameObject.SetActive(false);
				}
				AppHintRewardAd.GetInk.LoadAd();
			}
           
		}
	}

	private void OnLevelStartPainting()
	{
		isPainting = true;
	}

	/// <summary>
	/// The flag is set during the ad and read when it closes, so the collect dialog opens once per
	/// rewarded view.
	/// </summary>
	public void OnFreeCoinsVideoReward(AppEvent<string> appEvent)
	{
		this.isFreeCoinsVideoRewarded = true;
	}

	/// <summary>
	/// Slides the free-coin button in on non-tutorial levels.
	/// </summary>
	public void OnFreeCoinsVideoLoaded(AppEvent appEvent)
	{
        if (!GameRecord.IsTutorialLevel(currentLevel))
        {
            ShowFreeCoinsButton(true);
        }
	}

    private void ShowFreeCoinsButton(bool isShow)
    {
        freeButtonTransform.DOAnchorPosY(isShow ? 0 : 200, 0.3f);
    }

	public void OnFreeCoinsVideoClosed(AppEvent appEvent)
	{
		if (isFreeCoinsVideoRewarded) {
			DialogUtil.ShowDialog("CollectVideoFreeCoinsDialog");
			isFreeCoinsVideoRewarded = false;
		}
	}

	/// <summary>
	/// Shows the +COINS_IN_GAME floater only; the coin total is not changed here. Null data is
	/// ignored.
	/// </summary>
	private void OnCatchChallengeCoin(AppEvent<GameObject> eve)
	{
		if(eve.data == null)
		{
			return;
		}
		FadeUpAway.ShowText(levelUI.transform, "+" + GameRecord.COINS_IN_GAME);
	}
    
	/// <summary>
	/// Recording starts only when recording is toggled on, ink is not empty, no run has finished,
	/// the device allows it and nothing is recording. The guards but the ink one also appear in
	/// StopRecord and CancleRecord, so a clip that used up the ink is still stopped.
	/// </summary>
	public void StartRecord(AppEvent appEvent){
		if (!Reg.videoRecordStatus) {
			return;
		}
		if (GameRecord.InkVolume == 0) {
			return;
		}
		if (recordFinished) {
			return;	
		}
		if (!PlatformUtils.IsDeviceEnableRecord()) {
			return;
		}
		if (NatCorderU.Core.Replay.IsRecording) {
			return;
		}
		HideLevelInfo();
		// Records at 30 fps below full size: half up to 1080 px wide (1080x2340 gives 540x1170), a
		// third above it (1440x3120 gives 480x1040). OnReplay receives the file path when
		// recording stops.
		if (Screen.width <= 1080) {
			Replay.StartRecording(Camera.main, new Configuration(Screen.width / 2, Screen.height / 2, 30), OnReplay);
		} else {
			Replay.StartRecording(Camera.main, new Configuration(Screen.width / 3, Screen.height / 3, 30), OnReplay);
		}
		// Starts the 60-second cap, after which StopRecord ends the clip as finished.
		StopRecordTask();
    }

    /// <summary>
    /// Marks the clip as a finished run before stopping, so OnReplay keeps the file; later calls
    /// return early on recordFinished.
    /// </summary>
    public void StopRecord(){
		if (!Reg.videoRecordStatus) {
			return;
		}
		if (recordFinished) {
			return;
		}
		if (!PlatformUtils.IsDeviceEnableRecord()) {
			return;
		}
		if (!NatCorderU.Core.Replay.IsRecording) {
			return;
		}
		recordFinished = true;
        Replay.StopRecording();
	}

	/// <summary>
	/// Marks the clip cancelled so OnReplay discards it; skipped once a clip is already finished or
	/// cancelled.
	/// </summary>
	private void CancleRecord(){
		if (!Reg.videoRecordStatus) {
			return;
		}
		if (recordFinished || recordCancled) {
			return;	
		}
		if (!PlatformUtils.IsDeviceEnableRecord()) {
			return;
		}
		if (!NatCorderU.Core.Replay.IsRecording) {
			return;
		}
		recordCancled = true;
		Replay.StopRecording();
	}

	/// <summary>
	/// A cancelled clip clears the video cache and resets its flag. A finished one replaces any
	/// file at GetVideoFilePath. In both non-cancelled cases Reg.videoRecordStatus ends up false,
	/// so StartRecord does nothing until recording is toggled on again.
	/// </summary>
	private void OnReplay(string path){
		if (!Reg.videoRecordStatus) {
			return;
		}
		if (recordCancled) {
			PlatformUtils.ClearVideoCacheFile();
			recordCancled = false;
			return;
		}
		if (recordFinished) {
			string newPath = Utils.ImageUtil.GetVideoFilePath();
			if (System.IO.File.Exists(newPath)) {
				Utils.FileUtil.DeleteFile(newPath);
			}
			Utils.FileUtil.MoveFile(path, newPath);
		}
		Reg.videoRecordStatus = false;
	}
		
	/// <summary>
	/// Keeps the coroutine handle so DestroyRecordCoroutine can stop the timer.
	/// </summary>
	public void StopRecordTask(){
		mRecordTaskCoroutine = StartCoroutine(StopRecordDelayTask(60));
	}

	private IEnumerator StopRecordDelayTask(long timeDelay)
	{
		yield return new WaitForSeconds(timeDelay);
		this.StopRecord();
	}

	private void DestroyRecordCoroutine()
	{
		if (mRecordTaskCoroutine != null) 
		{
			StopCoroutine(mRecordTaskCoroutine);
			mRecordTaskCoroutine = null;
		}
	}
	
	/// <summary>
	/// On levels after a first early loss the hint guide is forced once. Otherwise the retry count
	/// picks a milder prompt: one retry starts the plain button animation, more retries start the
	/// stronger one and may add the float hint.
	/// </summary>
	private void ShowHintGuide() {
		int retryCount = UserBehaviour.Instance.GetRetryCountForShowHint(currentLevel);
		if (GameRecord.GetDisplayLevel(GameRecord.MaxPassedLevel) <= 20 && CPlayerPrefs.GetBool("is_first_fail", false) && !CPlayerPrefs.GetBool("is_show_first_fail_hint_guide", false)) {
			TryShowHintGuideHand(true);
			CPlayerPrefs.SetBool("is_show_first_fail_hint_guide", true);
			CPlayerPrefs.Save();
		} else if (retryCount == 1) {
			if (hintButton != null && hintButton.gameObject.activeSelf && hintButtonAnim != null) {
				hintButtonAnim.StartAnim(false);
			}
		} else if (retryCount > 1) {
			if (hintButton != null && hintButton.gameObject.activeSelf && hintButtonAnim != null) {
				hintButtonAnim.StartAnim(true);
			}
            if (!UserStrategy.IsTutorialLevel(GameRecord.CurrentLevel)){
                int displayLevel = GameRecord.GetDisplayLevel(GameRecord.CurrentLevel);
                int retryInterval = UserBehaviour.Instance.GetRandomRetryIntervalForShowHint(currentLevel);
                if (displayLevel < 30 && UserBehaviour.Instance.GetUseHintCount(currentLevel) == 0) {
                    // Shown on every second retry from the random interval: with interval 3,
                    // retries 3, 5 and 7 show it, 4 and 6 do not. The hint it offers is free.
                    if (floatHintAnim && retryCount >= retryInterval && (retryCount - retryInterval) % 2 == 0) {
                        Timer.Schedule(1f, () => {
							isFreeUseHint = true;
                            floatHintAnim.StartAnim(true);
							PlatformUtils.ReportRealTimeEvent("float_hint", "show", GameRecord.GetLevelName(currentLevel));
                            floatHintAnim.RegisterClickListener(OnFloatHintClick);
                        }, this);
                    }
                } else if (displayLevel >= 30 && UserBehaviour.Instance.GetUseHintCount(currentLevel) == 0 
                    && !UserBehaviour.Instance.IsFloatHintShow() && floatHintAnim && retryCount >= retryInterval) {
                    // From display level 30 the float hint appears only once, as tracked by
                    // IsFloatHintShow, and its hint costs coins.
                    Timer.Schedule(1f, () => {
						isFreeUseHint = false;
                        floatHintAnim.StartAnim(false);
						PlatformUtils.ReportRealTimeEvent("float_hint", "show", GameRecord.GetLevelName(currentLevel));
                        floatHintAnim.RegisterClickListener(OnFloatHintClick);
                        UserBehaviour.Instance.RecordFloatHintShow(true);
                    }, this);
                }
            } 
		}
	}

    private int GetRandomCount(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Skipped while the hint guide is up. Otherwise drawing is disabled, the mask fades in after 1
    /// s and a hand points at the mask's own FreeButton, which opens the free-coin dialog.
    /// </summary>
    private void ShowFreeCoinGuide() {
        if (hintGuideMaskImage != null && hintGuideMaskImage.gameObject.activeSelf) {
            return;
        }
        var freeButton = freeCoinGuideMaskImage.gameObject.transform.Find("FreeButton").GetComponent<Button>();
        freeButton.onClick.AddListener(OnFreeCoinGuideClick);
        if (painter != null)
            painter.SetActive(false);
        UnityUtil.SetAlpha(freeCoinGuideMaskImage, 0);
        var whiteBg = freeCoinGuideMaskImage.transform.Find("WhiteBg").GetComponent<Image>();
        UnityUtil.SetAlpha(whiteBg, 0);
        freeCoinGuideMaskImage.gameObject.SetActive(true);
        freeButton.interactable = false;
        Timer.Schedule(1f, () => {
            Sequence hintImageSequence = DOTween.Sequence();
            hintImageSequence.Append(freeCoinGuideMaskImage.DOFade(0.8f, 0.8f));
            hintImageSequence.Join(whiteBg.DOFade(1f, 0.8f));
            hintImageSequence.Play();
            hintImageSequence.OnComplete(() => {
                freeButton.interactable = true;
                var hintGuideHandPrefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
                hintGuideHand = Instantiate<GameObject>(hintGuideHandPrefab, freeButton.transform);
                if (hintGuideHand)
                {
                    hintGuideHand.transform.position = new Vector3(hintGuideHand.transform.position.x + 0.15f, hintGuideHand.transform.position.y + 0.6f, hintGuideHand.transform.position.z);
                }
            });
            hintImageSequence.SetUpdate(true);
        }, this);
    }

    private void OnFreeCoinGuideClick() {
        HideFreeCoinGuide();
        DialogUtil.ShowDialog("CollectVideoFreeCoinsDialog");
    }

    /// <summary>
    /// Like the other hide methods, re-enables the painter and destroys the shared hand, whichever
    /// guide created it.
    /// </summary>
    private void HideFreeCoinGuide() {
        freeCoinGuideMaskImage.gameObject.SetActive(false);
        if (painter != null)
            painter.SetActive(true);
        if (hintGuideHand != null) {
            hintGuideHand.gameObject.SetActive(false);
            Destroy(hintGuideHand);
            hintGuideHand = null;
        }
    }

	/// <summary>
	/// Disables drawing and the coin button, fades the shop mask in after 1 s, then re-enables the
	/// button and adds the hand over coinText.
	/// </summary>
	private void ShowShopGuide() {
		if (painter != null)
			painter.SetActive(false);
		UnityUtil.SetAlpha(shopGuideMaskImage, 0);
		var whiteBg = shopGuideMaskImage.transform.Find("WhiteBg").GetComponent<Image>();
		UnityUtil.SetAlpha(whiteBg, 0);
		shopGuideMaskImage.gameObject.SetActive(true);
		coinText.GetComponent<Button>().interactable = false;
		Timer.Schedule(1f, () => {
			Sequence hintImageSequence = DOTween.Sequence();
			hintImageSequence.Append(shopGuideMaskImage.DOFade(0.8f, 0.8f));
			hintImageSequence.Join(whiteBg.DOFade(1f, 0.8f));
			hintImageSequence.Play();
			hintImageSequence.OnComplete(() => {
				coinText.GetComponent<Button>().interactable = true;
				var hintGuideHandPrefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
				hintGuideHand = Instantiate<GameObject>(hintGuideHandPrefab, coinText.transform);
				if (hintGuideHand)
				{
					hintGuideHand.transform.position = new Vector3(hintGuideHand.transform.position.x + 0.15f, hintGuideHand.transform.position.y + 0.6f, hintGuideHand.transform.position.z);
				}
			});
			hintImageSequence.SetUpdate(true);
		}, this);
	}

	private void HideShopGuide() {
		shopGuideMaskImage.gameObject.SetActive(false);
		if (painter != null)
			painter.SetActive(true);
		if (hintGuideHand != null) {
			hintGuideHand.gameObject.SetActive(false);
			Destroy(hintGuideHand);
			hintGuideHand = null;
		}
	}

	/// <summary>
	/// Also restores coinText, which the forced hint guide hid, and ends the free hint.
	/// </summary>
	private void HideHintGuide() {
		isFreeUseHint = false;
		hintGuideMaskImage.gameObject.SetActive(false);
		if (hintGuideHand != null) {
			hintGuideHand.gameObject.SetActive(false);
			Destroy(hintGuideHand);
			hintGuideHand = null;
		}
		if (painter != null)
			painter.SetActive(true);
		coinText.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fades in over 0.4 s with no delay, then adds the hand, arms the free erase and pauses time;
	/// the guide is recorded as shown only at that point.
	/// </summary>
	private void ShowEraserGuide(AppEvent appEvent) {
		if (!UserStrategy.ShouldShowEraserGuide()) {
			return;
		}
		if (painter != null)
			painter.SetActive(false);
		UnityUtil.SetAlpha(eraserGuideMaskImage, 0);
		var whiteBg = eraserGuideMaskImage.transform.Find("WhiteBg").GetComponent<Image>();
		UnityUtil.SetAlpha(whiteBg, 0);
		eraserGuideMaskImage.gameObject.SetActive(true);
		Sequence hintImageSequence = DOTween.Sequence();
        hintImageSequence.Append(eraserGuideMaskImage.DOFade(0.8f, 0.4f));
        hintImageSequence.Join(whiteBg.DOFade(1f, 0.4f));
        hintImageSequence.Play();
        hintImageSequence.OnComplete(() => {
			var hintGuideHandPrefab = Resources.Load<GameObject>("Prefabs/Guides/HintGuideHand");
			hintGuideHand = Instantiate<GameObject>(hintGuideHandPrefab, eraserButton.transform);
			if (hintGuideHand)
			{
				hintGuideHand.transform.position = new Vector3(hintGuideHand.transform.position.x + 0.15f, hintGuideHand.transform.position.y + 0.6f, hintGuideHand.transform.position.z);
			}
            isFreeUseEraser = true;
            // The game is paused while the eraser guide waits for a tap. HideEraserGuide, on that
            // tap or on back, sets timeScale back to 1. The mask tweens use SetUpdate(true) so they
            // still run while paused.
            Time.timeScale = 0;
			CPlayerPrefs.SetShowEraserGuide(true);
		});
		hintImageSequence.SetUpdate(true);
	}

	/// <summary>
	/// Together with the free erase tap, this is how timeScale returns to 1 after the eraser guide
	/// paused the game.
	/// </summary>
	private void HideEraserGuide() {
		isFreeUseEraser = false;
		Time.timeScale = 1;
		eraserGuideMaskImage.gameObject.SetActive(false);
		if (painter != null)
			painter.SetActive(true);
		if (hintGuideHand != null) {
			hintGuideHand.gameObject.SetActive(false);
			Destroy(hintGuideHand);
			hintGuideHand = null;
		}
	}
}
