/*
 * Shows the chapter list as a grid that recycles its views. Every chapter after the first record
 * gets an empty container, but only containers in visible rows hold a ChapterElement. Scrolling
 * calls CalculateVisibleRowRange, which sets the row range, and then AdjustCurrentCells, which
 * moves elements between containers through a pool and rebinds them. minCellIndex and maxCellIndex
 * hold the half-open range of containers that currently have an element. Start scrolls to the
 * current chapter, slides the page in and may show a login reward dialog.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class ChapterListController : BasePageController
{
    public Transform scrollContent;
    public ChapterElementContainer containerPrefab;
    public ChapterElement chapterElementPrefab;
    public GameObject comingSoonPrefab;

    public ScrollRect scrollRect;
    public GridLayoutGroup gridLayoutGroup;

    /// <summary>
    /// Entry i describes container i; both lists leave out the first chapter record.
    /// </summary>
    private List<ChapterInfo> chapterInfos;
    private List<ChapterElementContainer> cellContainers;
    private List<ChapterElement> cellReusePool;

    /// <summary>
    /// Both start at 0, so the first adjustment fills every visible container.
    /// </summary>
    private int minCellIndex;
    private int maxCellIndex;
    private int minRowIndex;
    private int maxRowIndex;

    private void Start()
    {
        var chapters = GameRecord.GetChapterInfos();
        // At least one chapter record is needed, or GetRange throws.
        chapterInfos = chapters.GetRange(1, chapters.Count - 1);
        cellContainers = new List<ChapterElementContainer>();
        cellReusePool = new List<ChapterElement>();
        int chapterCount = chapterInfos.Count;
        for (int i = 0; i < chapterCount; i++)
        {
            var container = Instantiate(containerPrefab, scrollContent);
            container.transform.SetParent(scrollContent);
            cellContainers.Add(container);
        }
        // The "coming soon" entry is added after all containers, so it is the last grid child.
        Instantiate(comingSoonPrefab, scrollContent);
        
        // The chapter id is used as a row offset; see ScrollToChapter.
        ScrollToChapter(GameRecord.CurrentChapter.id);
        // The visible range is computed on a short timer instead of directly in Start.
        Timer.Schedule(0.01f, () =>
        {
            CalculateVisibleRowRange();
            AdjustCurrentCells();
        }, this);

        SlideIn ();
        CoinSetter.isPositionRight = true;
        ShowWelcomDialog();
    }

	private void ShowWelcomDialog()
	{
		if (Reg.mIsLogin == false)
		{//已进入了首页但还没显示登录奖励dialog
			// On first launch no reward dialog is shown, but the flag below is still set, so this
			// check runs only once while Reg.mIsLogin stays true.
			if (UserStrategy.IsFirstLaunch () == false)
			{
				var reward = PlatformUtils.getLoginRewardStar ();
				if (reward > 0)
				{
					// Random.Range with floats gives 0 to 1, so the loading dialog shows for 1 to
					// 2 seconds before the welcome-back dialog.
					var time = 1 + Random.Range (0, 1f);
					LoadingDialog.ShowDialog (time, () => {
						WelcomeBackDialog.ShowDialog ();
					});
				}
			}
			Reg.mIsLogin = true;
		}


	}

    private void SlideIn()
    {
        int distance = SceneNavigator.mIsForward ? -Screen.width : Screen.width;
        var img = GameObject.Find("/Canvas/Bg");
        var headArea = GameObject.Find("/Canvas/HeadArea");
        var grid = GameObject.Find("/Canvas/Scroll View");
        var transitionObject = GameObject.Find("TransitionCanvas(Clone)");
        // Without the transition canvas nothing moves; each page object that is missing is skipped
        // on its own.
        if (transitionObject == null)
            return;

        var transitionImage = transitionObject.transform.Find("RawImage").GetComponent<RawImage>();
        if (transitionImage == null)
        {
            return;
        }

        if (img != null)
        {
            var v = (Vector2)img.transform.position;
            v.x += -distance;
            img.transform.position = v;
            img.transform.DOMoveX(v.x + distance, TransitionHelper.PageTransitionDuration);
        }
        if (headArea != null)
        {
            var v = (Vector2)headArea.transform.position;
            v.x += -distance;
            headArea.transform.position = v;
            headArea.transform.DOMoveX(v.x + distance, TransitionHelper.PageTransitionDuration);
        }
        if (grid != null)
        {
            var v = (Vector2)grid.transform.position;
            v.x += -distance;
            grid.transform.position = v;
            grid.transform.DOMoveX(v.x + distance, TransitionHelper.PageTransitionDuration);
        }
        transitionImage.transform.DOMoveX(transitionImage.transform.position.x + distance, TransitionHelper.PageTransitionDuration).OnComplete(
               () =>
               {
                   Destroy(transitionObject);
               }
           );
    }
    private void OnCellClicked(ChapterInfo cellInfo)
    {
        if (!cellInfo.IsLocked)
        {
            SceneNavigator.GotoLevelList(true, cellInfo.startLevel);
        }
        else
        {
            // The chapter holding the level just before this chapter's start level is the previous
            // chapter. If it needs 30 stars and has 24, the unlock dialog is shown with a
            // shortfall of 6.
            var lastChapter = GameRecord.GetChapterByLevel(cellInfo.startLevel - 1);
            if (lastChapter.UnlockNextChapterStarNum - lastChapter.Star > 0)
            {
                var context = new UnlockChapterDialogContext(lastChapter, lastChapter.UnlockNextChapterStarNum - lastChapter.Star, false);
                DialogUtil.ShowDialogWithContext<UnlockChapterDialogContext>("UnlockChapterDialog", context);
                return;
            }
            // This is reached when the previous chapter already has enough stars.
            PlatformUtils.showToastAndroid("Please pass all levels of the last chapter");
        }
    }
    public void OnBackClicked()
    {
        SceneNavigator.GoBack();
    }
    public void OnInkButtonClicked()
    {
        ShopDialog.ShowDialog(true);
    }
    /// <summary>
    /// Bound to the ScrollRect's value-changed event; the value itself is not used.
    /// </summary>
    public void OnValueChanged(Vector2 value)
    {
        CalculateVisibleRowRange();
        AdjustCurrentCells();
    }
    private void AdjustCurrentCells() 
    {
        // Rows become cell indices. With a cell pitch of 300, a viewport of 1000 and y 450, rows 1
        // to 5 (exclusive) give, at 3 columns, cells 3 to 15 (exclusive).
        int newMinCellIndex = minRowIndex * GetCellColumnCount();
        int newMaxCellIndex = maxRowIndex * GetCellColumnCount();
        // Overscrolling above the top makes anchorY negative, and a row of -1 would give a
        // negative cell index.
        newMinCellIndex = Mathf.Max(newMinCellIndex, 0);

        if (newMinCellIndex == minCellIndex && newMaxCellIndex == maxCellIndex)
            return;

        // This recycles containers that scrolled off the top: from the old minimum up to the new
        // minimum, but never past the old maximum.
        for (int i = minCellIndex; i < newMinCellIndex && i < maxCellIndex; i++)
        {
            RecycleCell(i);
        }
        // This recycles containers that scrolled off the bottom. Starting at the old minimum at
        // the earliest avoids recycling twice when the ranges do not overlap.
        for (int i = Mathf.Max(newMaxCellIndex, minCellIndex); i < maxCellIndex; i++)
        {
            RecycleCell(i);
        }
        // Only containers that were outside the old range take a pooled or new element, but every
        // visible element is rebound to its chapter and click handler.
        for (int i = newMinCellIndex; i < cellContainers.Count && i < newMaxCellIndex; i++)
        {
            var container = cellContainers[i];
            if (i < minCellIndex || i >= maxCellIndex)
            {
                var element = GetCellElement(i);
                container.Element = element;
            }
            var info = chapterInfos[i];
            container.Element.SetChapterListInfo(info);
            container.Element.RegisterClickListener(OnCellClicked);
        }

        // maxCellIndex can be larger than the container count; RecycleCell checks for that.
        minCellIndex = newMinCellIndex;
        maxCellIndex = newMaxCellIndex;
    }
    private void CalculateVisibleRowRange() {
        float viewportHeight = scrollRect.viewport.rect.height;
        float anchorY = scrollRect.content.anchoredPosition.y;
        float totalHeight = scrollRect.content.rect.height;

        // Truncation rounds toward zero, and maxRowIndex adds one so a partly visible bottom row
        // is included.
        minRowIndex = (int)(anchorY / GetCellHeight());
        maxRowIndex = (int)((anchorY + viewportHeight) / GetCellHeight()) + 1;
    }
    private int GetCellColumnCount() {
        return this.gridLayoutGroup.constraintCount;
    }
    private float GetCellHeight() {
        // The row pitch is the cell height plus the vertical spacing.
        return this.gridLayoutGroup.cellSize.y + this.gridLayoutGroup.spacing.y;
    }
    private void ScrollToChapter(int chapter)
    {
        var anchorPos = scrollRect.content.anchoredPosition;
        // The content is scrolled so the given chapter sits about two rows below the top. Chapter
        // 5 with a pitch of 300 gives y 900; chapters 1 and 2 give 0.
        anchorPos.y = Mathf.Max(0, (chapter - 2) * GetCellHeight());
        scrollRect.content.anchoredPosition = anchorPos;
    }
    private ChapterElement GetCellElement(int cellIndex) {
        var container = cellContainers[cellIndex];
        // The pool is used last-in first-out; a reused element is moved under the target container
        // and its anchored position is reset to zero.
        if (cellReusePool.Count > 0) {
            var reusedElement = cellReusePool[cellReusePool.Count - 1];
            cellReusePool.RemoveAt(cellReusePool.Count - 1);
            reusedElement.transform.SetParent(container.transform);
            reusedElement.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
            return reusedElement;
        }
        else {
            return Instantiate(chapterElementPrefab, container.transform);
        }
    }
    private void RecycleCell(int cellIndex) {
        // Containers past the end of the list are ignored.
        if (cellIndex >= cellContainers.Count)
            return;
        var container = cellContainers[cellIndex];
        if (container.Element != null) {
            cellReusePool.Add(container.Element);
            container.Element = null;
        }
    }
}
