/*
 * Shows a scrollable grid of level cells for one chapter, or for every level in challenge mode.
 * Start picks the level range, sizes cells to the screen aspect, creates an empty container per
 * level and scrolls to the target level; a short timer then attaches the first cell views. Each
 * later scroll change recomputes the visible rows, attaches views only to containers in those rows
 * and pools the rest, while the next-chapter button and chapter header follow the offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Utils;

public class LevelListController : BasePageController
{
    public Text titleText;

    public Text normalChapterText;

    public Transform scrollContent;

    public LevelElementContainer containerPrefab;

    public LevelElement levelElementPrefab;

    public GameObject comingSoonPrefab;

    public ScrollRect scrollRect;

    public GridLayoutGroup gridLayoutGroup;

    public Button nextChapterButton;

    public Text nextChapterText;

    public Text chapterTitle;

    public GameObject progressGroup;

    public Image starProgress;

    public Image levelProgress;

    public GameObject chapterTitleBg;

    private RectTransform nextChapterButtonRectTransform;

    private RectTransform chapterTitleRectTransform;

    private RectTransform chapterProgressRectTransform;

    private RectTransform chapterTitleBgRectTransform;

    private float lastOffset;

    /// <summary>
    /// The 1-based level number of the first cell; cell i shows level startLevel + i.
    /// </summary>
    private int startLevel = 1;

    private int levelCnt = 10;

    private List<LevelCellInfo> levelInfos;

    /// <summary>
    /// One container per level, created up front; only containers in visible rows hold a
    /// LevelElement.
    /// </summary>
    private List<LevelElementContainer> cellContainers;

    private List<LevelElement> cellReusePool;

    /// <summary>
    /// Cells in [minCellIndex, maxCellIndex) currently have views attached; both start at 0, which
    /// is an empty range.
    /// </summary>
    private int minCellIndex;

    private int maxCellIndex;

    /// <summary>
    /// The rows in view, computed from the scroll offset; maxRowIndex is one past the last partly
    /// visible row and can exceed the data.
    /// </summary>
    private int minRowIndex;

    private int maxRowIndex;

    private bool isTutorial;

    private ChapterInfo chapterInfo;

    private void Start()
    {
        if (SceneNavigator.mIsChallenge)
        {
            titleText.text = LocalizedText.Text("challenges");
            titleText.gameObject.SetActive(true);
            // Challenge mode lists every level from level 1 and leaves chapterInfo null.
            levelInfos = GameRecord.GetLevelInfos();
            levelCnt = levelInfos.Count;
            startLevel = 1;
            chapterTitle.gameObject.SetActive(false);
        }
        else
        {
            chapterInfo = GameRecord.GetChapterByLevel(SceneNavigator.mTargetLevel);
            isTutorial = chapterInfo.IsTutorial;
            levelCnt = chapterInfo.LevelCount;
            startLevel = chapterInfo.startLevel;
            // GetRange is zero-based, hence startLevel - 1: startLevel 11 with 10 levels takes
            // indices 10 to 19, which are levels 11 to 20.
            levelInfos = GameRecord.GetLevelInfos().GetRange(startLevel - 1, levelCnt);
            titleText.text = chapterInfo.Name;
            normalChapterText.text = chapterInfo.Name;
            if (isTutorial)
            {
                nextChapterText.text = GameRecord.GetChapterByLevel(startLevel).IsPassed ? LocalizedText.Text("next_chapter") : LocalizedText.Text("skip");
                progressGroup.SetActive(false);
                chapterTitleBg.SetActive(false);
            }
        }

        cellContainers = new List<LevelElementContainer>();
        cellReusePool = new List<LevelElement>();

        nextChapterButtonRectTransform = nextChapterButton.GetComponent<RectTransform>();
        chapterTitleRectTransform = chapterTitle.GetComponent<RectTransform>();
        chapterProgressRectTransform = progressGroup.GetComponent<RectTransform>();
        chapterTitleBgRectTransform = chapterTitleBg.GetComponent<RectTransform>();

        var cellSize = gridLayoutGroup.cellSize;
        // Cell height follows the screen aspect: height / width × (cell width − 112) + 210. For
        // 1920 by 1080 and a 400-wide cell, this gives 1.778 × 288 + 210 = 722.
        cellSize.y = (float)Utils.Size.height / (float)Utils.Size.width * (cellSize.x - 112) + 210;
        gridLayoutGroup.cellSize = cellSize;

        var count = levelInfos.Count;
        for (int i = 0; i < count; i++)
        {
            var containerGo = GameObject.Instantiate<LevelElementContainer>(containerPrefab, scrollContent);
            containerGo.transform.SetParent(scrollContent);
            cellContainers.Add(containerGo);
        }
        
        // In challenge mode the || short-circuits, so the null chapterInfo is never read. A
        // chapter ending on the last level also gets the coming-soon block and loses the
        // next-chapter button.
        if (SceneNavigator.mIsChallenge || chapterInfo.GetLastLevel() == GameRecord.MaxLevelCount)
        {
            GameObject.Instantiate(comingSoonPrefab, scrollContent);
            nextChapterButton.gameObject.SetActive(false);
        }
        else
        {
            nextChapterButton.gameObject.SetActive(true);
        }

        // chapterInfo is null only in challenge mode, where the progress group is hidden and top
        // padding is 120; tutorial chapters use 200, and other chapters keep the layout's own
        // padding.
        if (chapterInfo != null)
        {
            StarProgressSetter starProgressSetter = starProgress.GetComponent<StarProgressSetter>();
            if (starProgressSetter != null)
            {
                starProgressSetter.UpdateProgressInfo(true, chapterInfo.Star, chapterInfo.UnlockNextChapterStarNum);
            }

            StarProgressSetter levelProgressSetter = levelProgress.GetComponent<StarProgressSetter>();
            if(levelProgressSetter != null)
            {
                levelProgressSetter.UpdateProgressInfo(false, chapterInfo.GetPassLevelOfThisChapter(), chapterInfo.LevelCount);
            }

            if (isTutorial)
            {
                gridLayoutGroup.padding.top = 200;
            }
        }
        else
        {
            progressGroup.SetActive(false);
            gridLayoutGroup.padding.top = 120;
        }

        ScrollToLevel(SceneNavigator.mTargetLevel);

        // this is a workaround
        Timer.Schedule(0.01f, () => {
            CalculateVisibleRowRange(new Vector2(0, 1));
            AdjustCurrentCells();
        }, this);

        SlideIn();

        OnHandledFromNotification();

        // A one-shot flag: it shows the unlock dialog for the current chapter with the stars still
        // missing (needed minus earned), then clears the flag.
        if (Reg.isShowUnlockChapterDialog)
        {
            var currentChapterInfo = GameRecord.GetChapterByLevel(startLevel);
            var unlockChapterDialogContext = new UnlockChapterDialogContext(currentChapterInfo, currentChapterInfo.UnlockNextChapterStarNum - currentChapterInfo.Star, true);
            DialogUtil.ShowDialogWithContext("UnlockChapterDialog", unlockChapterDialogContext);
            Reg.isShowUnlockChapterDialog = false;
        }
    }

    /// <summary>
    /// Checks three notification sources in a fixed order and acts on at most one per call; each
    /// Reg flag makes a source fire once. Each one opens the game center for a level, with that
    /// level's passed screenshot path and the video path.
    /// </summary>
    private void OnHandledFromNotification()
    {
        if (!Reg.isFromHintNotify && PlatformUtils.IsFromHintVideoNotify())
        {
            SceneNavigator.mIsChallenge = false;
            Reg.isFromHintNotify = true;
            var levelNum = GameRecord.MaxPassedLevel + 1;
            var screenshotPath = Utils.ImageUtil.GetPassedScreenshotFilePath(true, GameRecord.GetRealLevelId(levelNum));
            var videoFilePath = Utils.ImageUtil.GetVideoFilePath();
            PlatformUtils.ShowGameCenter(true, levelNum, false, screenshotPath, videoFilePath, 0);
            return;
        }
        if (!Reg.isFromGamePlayNotify && PlatformUtils.IsFromGamePlayNotify())
        {
            SceneNavigator.mIsChallenge = false;
            Reg.isFromGamePlayNotify = true;
            var levelNum = PlatformUtils.GetRecommendLevel() + GameRecord.TutorialLevelCount;
            var screenshotPath = Utils.ImageUtil.GetPassedScreenshotFilePath(true, GameRecord.GetRealLevelId(levelNum));
            var videoFilePath = Utils.ImageUtil.GetVideoFilePath();
            PlatformUtils.ShowGameCenter(true, levelNum, false, screenshotPath, videoFilePath, 0);
            return;
        }
        if (!Reg.isFromVideoCommentNotify && PlatformUtils.IsFromVideoLikeNotify())
        {
            SceneNavigator.mIsChallenge = false;
            Reg.isFromVideoCommentNotify = true;
            var levelNum = GameRecord.GetOrderById(PlatformUtils.GetVideoLikeNotifyDisplayLevel());
            var screenshotPath = Utils.ImageUtil.GetPassedScreenshotFilePath(true, GameRecord.GetRealLevelId(levelNum));
            var videoFilePath = Utils.ImageUtil.GetVideoFilePath();
            PlatformUtils.ShowGameCenter(true, levelNum, false, screenshotPath, videoFilePath, 0);
            return;
        }
    }

    private void SlideIn()
    {
        // Going forward gives a negative width, so the page parts start one width to the right and
        // slide left into place while the screenshot exits left; going back mirrors this.
        int screenWidth = SceneNavigator.mIsForward ? -Screen.width : Screen.width;

        //model
        GameObject backGround = GameObject.Find("/Canvas/Bg");
        GameObject headAreaModel = GameObject.Find("/Canvas/HeadArea");
        GameObject scrollModel = GameObject.Find("/Canvas/Scroll View");

        //transition
        GameObject transitionObject = GameObject.Find("TransitionCanvas(Clone)");
        if (transitionObject == null) { return; }
        RawImage curShot = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        if (curShot == null) { return; }

        //change position
        if (backGround != null)
        {
            Vector2 pos = backGround.transform.position;
            pos.x += -screenWidth;
            backGround.transform.position = pos;
            backGround.transform.DOMoveX(pos.x + screenWidth, TransitionHelper.PageTransitionDuration);
        }
        if (headAreaModel != null)
        {
            Vector2 pos = headAreaModel.transform.position;
            pos.x += -screenWidth;
            headAreaModel.transform.position = pos;
            headAreaModel.transform.DOMoveX(pos.x + screenWidth, TransitionHelper.PageTransitionDuration);
        }
        if (scrollModel != null)
        {
            Vector2 pos = scrollModel.transform.position;
            pos.x += -screenWidth;
            scrollModel.transform.position = pos;
            scrollModel.transform.DOMoveX(pos.x + screenWidth, TransitionHelper.PageTransitionDuration);
        }

        //destroy after finishing animation
        curShot.transform.DOMoveX(curShot.transform.position.x + screenWidth, TransitionHelper.PageTransitionDuration).OnComplete(() => { Destroy(transitionObject); });
    }

    private void OnCellClicked(LevelCellInfo cellInfo)
    {
        if (!cellInfo.IsLocked)
        {
            SceneNavigator.GotoLevel(cellInfo.Level, true);
            Reg.icClickRetry = false;
        }
    }

    /// <summary>
    /// Called when back button clicked.
    /// </summary>
    public void OnBackClicked()
    {
        SceneNavigator.GoBack();
    }

    public void OnInkButtonClicked()
    {
        ShopDialog.ShowDialog(true);
    }

    /// <summary>
    /// Ignored in challenge mode. A tutorial counts its last level as won and opens the list after
    /// it. Otherwise: with all levels passed it opens the chapter list, a passed chapter opens the
    /// next one, unplayed levels give a toast, and a chapter whose levels are all passed but which
    /// is not itself passed opens the unlock dialog with the missing stars.
    /// </summary>
    public void OnNextChapterClicked()
    {
        if (SceneNavigator.mIsChallenge)
        {
            return;
        }
        if (isTutorial)
        {
            GameRecord.Win(GameRecord.TutorialLevelCount);
            SceneNavigator.GotoLevelList(true, GameRecord.TutorialLevelCount + 1);
        }
        else
        {
            if (GameRecord.MaxPassedLevel == GameRecord.MaxLevelCount)
            {
                SceneNavigator.GotoChapterList(true);
            }
            else
            {
                var chapterInfo = GameRecord.GetChapterByLevel(startLevel);
                if (chapterInfo.IsPassed)
                {
                    // A chapter of levels 11 to 20 (startLevel 11, levelCnt 10) opens the list at
                    // level 21.
                    SceneNavigator.GotoLevelList(true, startLevel + levelCnt);
                }
                else
                {
                    if(chapterInfo.GetLastLevel() > GameRecord.MaxPassedLevel)
                    {
                        PlatformUtils.showToastAndroid(LocalizedText.Text("pass_all_levels"));
                    }
                    else
                    {
                        var unlockChapterDialogContext = new UnlockChapterDialogContext(chapterInfo, chapterInfo.UnlockNextChapterStarNum - chapterInfo.Star, true);
                        DialogUtil.ShowDialogWithContext("UnlockChapterDialog", unlockChapterDialogContext);
                    }
                }
            }
        }
    }

    public void OnValueChanged(Vector2 value)
    {
        CalculateVisibleRowRange(value);
        AdjustCurrentCells();
    }

    /// <summary>
    /// Turns the row range into a half-open cell range using the column count, recycles views that
    /// leave it and attaches views that enter it; 2 columns with rows 3 to 7 give cells 6 to 13.
    /// </summary>
    private void AdjustCurrentCells()
    {
        var firstCellIndex = minRowIndex * GetCellColumnCount();
        var lastCellIndex = maxRowIndex * GetCellColumnCount();

        // prevent negative row index
        firstCellIndex = Mathf.Max(firstCellIndex, 0);

        if (firstCellIndex == minCellIndex && lastCellIndex == maxCellIndex)
        {
            return;
        }

        // recycle cells outside firstCellIndex
        for (var i = minCellIndex; i < firstCellIndex && i < maxCellIndex; i++)
        {
            RecycleCell(i);
        }

        // recycle cells outside lastCellIndex
        for (var i = Mathf.Max(lastCellIndex, minCellIndex); i < maxCellIndex; i++)
        {
            // Starting no lower than the old start keeps cells below it, which held no view, out
            // of this loop.
            RecycleCell(i);
        }

        // create cell elements
        for (var i = firstCellIndex; i < cellContainers.Count && i < lastCellIndex; i++)
        {
            var cellContainer = cellContainers[i];
            
            // Only cells outside the old range get a new view; cells already inside keep theirs,
            // yet every cell in range gets its info and click listener set again.
            if (i < minCellIndex || i >= maxCellIndex)
            {
                var cellElement = GetCellElement(i);
                cellContainer.Element = cellElement;
            }

            var cellInfo = levelInfos[i];
            cellContainer.Element.SetLevelListInfo(cellInfo);
            cellContainer.Element.RegisterClickListener(OnCellClicked);
        }

        // Stored unclamped, so maxCellIndex can pass the container count; RecycleCell ignores such
        // indices.
        minCellIndex = firstCellIndex;
        maxCellIndex = lastCellIndex;
    }

    /// <summary>
    /// The content's anchored y is the distance scrolled; minus the top padding it is the offset
    /// into the rows. With offset 1000, padding 120, pitch 400 and viewport 1600, the min row is
    /// 880 / 400 = 2 and the max row is 2480 / 400 + 1 = 7.
    /// </summary>
    private void CalculateVisibleRowRange(Vector2 value)
    {
        var viewportHeight = scrollRect.viewport.rect.height;
        var offset = scrollRect.content.anchoredPosition.y;
        var contentHeight = scrollRect.content.rect.height;

        UpdateNextChapterButton(viewportHeight, offset, contentHeight);
        UpdateChapterTitlePosition(viewportHeight, offset, contentHeight);

        var y = offset - gridLayoutGroup.padding.top;

        minRowIndex = (int)(y / GetCellHeight());
        maxRowIndex = (int)((y + viewportHeight) / GetCellHeight()) + 1;
    }

    /// <summary>
    /// Content − viewport − offset is the distance left to the bottom, so the button reaches y 70
    /// only when fully scrolled; content 3000, viewport 1600 and offset 1000 give 70 − 400 = −330.
    /// </summary>
    private void UpdateNextChapterButton(float viewportHeight, float offset, float contentHeight)
    {
        if (SceneNavigator.mIsChallenge)
        {
            return;
        }
        var y = 70 - (contentHeight - viewportHeight - offset);
        nextChapterButtonRectTransform.anchoredPosition = new Vector2(0, y);
    }

    /// <summary>
    /// Each y is the offset minus a fixed amount, so the title, progress group and background move
    /// in step with the content.
    /// </summary>
    private void UpdateChapterTitlePosition(float viewportHeight, float offset, float contentHeight)
    {
        if (SceneNavigator.mIsChallenge)
        {
            return;
        }
        var y = offset - chapterTitleRectTransform.rect.height / 2 - 12;
        chapterTitleRectTransform.anchoredPosition = new Vector2(0, y);
        y = offset - chapterTitleRectTransform.rect.height - 22;
        chapterProgressRectTransform.anchoredPosition = new Vector2(0, y);
        y = offset - chapterTitleBgRectTransform.rect.height / 2 - 22;
        chapterTitleBgRectTransform.anchoredPosition = new Vector2(0, y);
    }

    private int GetCellColumnCount()
    {
        return gridLayoutGroup.constraintCount;
    }

    private float GetCellHeight()
    {
        return gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y;
    }

    /// <summary>
    /// Integer division by 2 turns the position within the list into a row: target 15 with
    /// startLevel 11 gives 4 / 2 = row 2, two row pitches down.
    /// </summary>
    private void ScrollToLevel(int level)
    {
        var offset = scrollRect.content.anchoredPosition;
        offset.y = (level - startLevel) / 2 * GetCellHeight();
        scrollRect.content.anchoredPosition = offset;
    }

    /// <summary>
    /// Pops the newest pooled view, moves it under this cell's container and zeroes its anchored
    /// position; with an empty pool a new one is created inside the container.
    /// </summary>
    private LevelElement GetCellElement(int cellIndex)
    {
        var cellContainer = cellContainers[cellIndex];

        if (cellReusePool.Count > 0)
        {
            var reused = cellReusePool[cellReusePool.Count - 1];
            cellReusePool.RemoveAt(cellReusePool.Count - 1);
            reused.transform.SetParent(cellContainer.transform);
            reused.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            return reused;
        }

        return GameObject.Instantiate(levelElementPrefab, cellContainer.transform);
    }

    /// <summary>
    /// Indices past the last container are skipped, since the computed range can run past the data.
    /// The view is only pooled and unlinked here; this method neither deactivates nor reparents it,
    /// and it stays put until GetCellElement reuses it.
    /// </summary>
    private void RecycleCell(int cellIndex)
    {
        if (cellIndex >= cellContainers.Count)
        {
            return;
        }

        var cellContainer = cellContainers[cellIndex];

        if (cellContainer.Element != null)
        {
            cellReusePool.Add(cellContainer.Element);
            cellContainer.Element = null;
        }
    }
}
