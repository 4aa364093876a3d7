/*
 * Fills one chapter cell with its name, display level range, lock overlays, star progress and a
 * screenshot, and passes the bound ChapterInfo to a registered callback when clicked. The
 * screenshot is searched in order: the passed-screenshot file, then the general screenshot file,
 * then a Resources texture. Each texture found is stored in LevelImageCache under the key it was
 * found by. When neither file exists, a download is also requested for that level.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ChapterElement : MonoBehaviour
{
    public Text chapterText;
    public Text levelInfoText;
    public GameObject passedImage;
    public GameObject lockedImage;
    public GameObject unlockInfo;
    public RawImage screenshotImage;
    public Text starNumToUnlock;
    public Text passedText;

    /// <summary>
    /// Set by SetChapterListInfo; OnButtonClicked and setScreenshotImg read it, so they must only
    /// run after a chapter has been bound.
    /// </summary>
    private ChapterInfo info;
    private System.Action<ChapterInfo> clickCallback;

    public void SetChapterListInfo(ChapterInfo chapterCellInfo)
    {
        info = chapterCellInfo;
        chapterText.text = chapterCellInfo.Name;

        // The range label is hidden for the chapter starting at level 1; otherwise it spans first
        // to last level, e.g. startLevel 11 with LevelCount 10 shows the display levels of 11 and
        // 20.
        if (chapterCellInfo.startLevel == 1)
        {
            levelInfoText.gameObject.SetActive(false);
        }
        else
        {
            levelInfoText.gameObject.SetActive(true);
            levelInfoText.text = GameRecord.GetDisplayLevel(chapterCellInfo.startLevel) + "-"
                + GameRecord.GetDisplayLevel(chapterCellInfo.startLevel + chapterCellInfo.LevelCount - 1);
        }

        passedImage.SetActive(false);

        // first chapter always available
        if (info.id == 1)
        {
            lockedImage.SetActive(false);
            unlockInfo.SetActive(false);
        }
        else
        {
            lockedImage.SetActive(info.IsLocked);
            unlockInfo.SetActive(info.IsLocked);
        }

        if (info.IsTutorial)
        {
            passedText.gameObject.SetActive(false);

        }
        else
        {
            passedText.gameObject.SetActive(true);
            // Shows earned stars against unlockNextChapterStarNum, e.g. "7/9".
            passedText.text = string.Format("{0}/{1}", info.Star, info.unlockNextChapterStarNum);
        }

        // The chapter holding level startLevel - 1 is the one before this chapter; its
        // UnlockNextChapterStarNum fills starNumToUnlock, and the label is emptied when no chapter
        // holds that level.
        ChapterInfo preChapterInfo = GameRecord.GetChapterByLevel(info.startLevel - 1);
        if (preChapterInfo != null)
        {
            starNumToUnlock.text = string.Format("{0}", preChapterInfo.UnlockNextChapterStarNum);
        }
        else
        {
            starNumToUnlock.text = string.Empty;
        }

        setScreenshotImg();
    }

    public void RegisterClickListener(System.Action<ChapterInfo> callback)
    {
        clickCallback = callback;
    }

    public void OnButtonClicked()
    {
        if (clickCallback != null)
        {
            clickCallback(info);
        }
    }

    //加载截图
    public void setScreenshotImg()
    {
        // The screenshot shown for a chapter is the one for its starting level id.
        int realLevel = info.StartLevelId;
        var path = Utils.ImageUtil.GetPassedScreenshotFilePath(true, realLevel);
        var texture = LevelImageCache.Instance.GetCachedImage(path);
        // A cached texture is reused only when the file still exists; otherwise the file is loaded
        // from disk and cached under its path.
        if (File.Exists(path))
        {
            screenshotImage.gameObject.SetActive(true);
            if (texture != null)
            {
                screenshotImage.texture = texture;
            }
            else
            {
                Texture2D newTexture = Utils.ImageUtil.LoadImageFromFile(path);
                screenshotImage.texture = newTexture;
                LevelImageCache.Instance.CacheImage(path, newTexture);
            }
        }
        else
        {
            LoadAndShowFromAndroidPath(path, realLevel, texture);
        }
    }

    private void LoadAndShowFromAndroidPath(string path, int levelId, Texture2D texture)
    {
        // The incoming path and texture are replaced at once, so only levelId matters to this
        // method.
        path = Utils.ImageUtil.GetScreenshotFilePath(true, levelId);
        texture = LevelImageCache.Instance.GetCachedImage(path);
        if (texture != null)
        {
            screenshotImage.gameObject.SetActive(true);
            screenshotImage.texture = texture;
        }
        else
        {
            if (File.Exists(path))
            {
                screenshotImage.gameObject.SetActive(true);
                Texture2D newTexture = Utils.ImageUtil.LoadImageFromFile(path);
                screenshotImage.texture = newTexture;
                LevelImageCache.Instance.CacheImage(path, newTexture);
            }
            else
            {
                // The Resources image is shown first and a download is then requested; nothing in
                // this call displays the downloaded file.
                LoadAndShowFromResoures(path, levelId, texture);
                Utils.FileUtil.DownloadScreenshotFile(levelId);
            }
        }
    }

    private void LoadAndShowFromResoures(string path, int levelId, Texture2D texture)
    {
        // The Resources path "Screenshots/<levelId>" also serves as the cache key, kept apart from
        // the file-path keys.
        path = "Screenshots/" + levelId;
        texture = LevelImageCache.Instance.GetCachedImage(path);
        if (texture != null)
        {
            screenshotImage.gameObject.SetActive(true);
            screenshotImage.texture = texture;
        }
        else
        {

            texture = Utils.ImageUtil.LoadTextureFromResoures(path);
            if (texture != null)
            {
                screenshotImage.gameObject.SetActive(true);
                screenshotImage.texture = texture;
                LevelImageCache.Instance.CacheImage(path, texture);
            }
            else
            {
                // When nothing is found, the image is hidden and its texture cleared so the cell
                // shows no stale screenshot.
                screenshotImage.gameObject.SetActive(false);
                screenshotImage.texture = null;
            }
        }
    }
}
