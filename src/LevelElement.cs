/*
 * Fills one level cell with its display number, passed and locked overlays, three star sprites, a
 * gameCenter button and a screenshot, and passes the bound LevelCellInfo to a registered callback
 * when clicked. The gameCenter button calls PlatformUtils.ShowGameCenter with the level. The
 * screenshot search uses the passed-screenshot file only for passed levels, then the general
 * screenshot file, then a Resources texture. Each texture found is cached in LevelImageCache, and
 * a download is requested when neither file exists.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class LevelElement : MonoBehaviour
{
    public Text levelText; // level number
    public GameObject passedImage;
    public GameObject lockedImage;
    public RawImage screenshotImage;

    public Button gameCenter;
    public Image star1;
    public Image star2;
    public Image star3;
    public Sprite starFill;
    public Sprite starEmpty;

    private LevelCellInfo info;
    private System.Action<LevelCellInfo> clickCallback;

    void Start()
    {
        // The listener is added in Start and removed in OnDestroy so the button keeps no reference
        // after destruction.
        gameCenter.onClick.AddListener(OnGameCenterClicked);
    }

    private void OnDestroy()
    {
        gameCenter.onClick.RemoveListener(OnGameCenterClicked);
    }

    public void SetLevelListInfo(LevelCellInfo levelCellInfo)
    {
        info = levelCellInfo;
        // chapterInfo is used without a null check further down, so each level given here must
        // belong to a chapter GameRecord knows.
        ChapterInfo chapterInfo = GameRecord.GetChapterByLevel(info.Level);
        levelText.text = GameRecord.GetDisplayLevel(levelCellInfo.Level).ToString();
        passedImage.SetActive(info.IsPassed);
        lockedImage.SetActive(info.IsLocked);

        int star = info.Star;
        // The button shows for any passed level in challenge mode, or in any mode for a passed
        // non-tutorial level with all 3 stars.
        if ((SceneNavigator.mIsChallenge && info.IsPassed) || (!GameRecord.IsTutorialLevel(info.Level) && info.IsPassed && star == 3))
        {
            gameCenter.gameObject.SetActive(true);
        }
        else
        {
            gameCenter.gameObject.SetActive(false);
        }

        // Sprites fill by star count, e.g. 2 stars gives filled, filled, empty.
        star1.sprite = star > 0 ? starFill : starEmpty;
        star2.sprite = star > 1 ? starFill : starEmpty;
        star3.sprite = star > 2 ? starFill : starEmpty;
        // The stars are set but hidden in challenge mode and in tutorial chapters.
        if (SceneNavigator.mIsChallenge || chapterInfo.IsTutorial)
        {
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
        }
        else
        {
            star1.gameObject.SetActive(true);
            star2.gameObject.SetActive(true);
            star3.gameObject.SetActive(true);
        }

        setScreenshotImg();
    }

    public void RegisterClickListener(System.Action<LevelCellInfo> callback)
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

    private void OnGameCenterClicked()
    {
        this.onGameCenterClick(info.Level);
    }

    public void onGameCenterClick(int level)
    {
        PlatformUtils.ShowGameCenter(false, level, false, string.Empty, string.Empty, 0);
    }

    public void setScreenshotImg()
    {
        // Screenshot paths use the real level id, not the display level.
        int realLevel = GameRecord.GetRealLevelId(info.Level);
        var path = Utils.ImageUtil.GetPassedScreenshotFilePath(true, realLevel);
        var texture = LevelImageCache.Instance.GetCachedImage(path);
        // An unpassed level skips its passed screenshot even when the file exists.
        if (info.IsPassed && File.Exists(path))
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
        // The incoming path and texture are replaced at once; only levelId is used.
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
                // The Resources image is shown now and a download is requested; this call never
                // displays the downloaded file.
                LoadAndShowFromResoures(path, levelId, texture);
                Utils.FileUtil.DownloadScreenshotFile(levelId);
            }
        }
    }

    private void LoadAndShowFromResoures(string path, int levelId, Texture2D texture)
    {
        // "Screenshots/<levelId>" is both the Resources path and the cache key.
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
                // Hiding the image and clearing its texture keeps a stale screenshot off the cell.
                screenshotImage.gameObject.SetActive(false);
                screenshotImage.texture = null;
            }
        }
    }
}
