/*
 * Holds the player's level progress, coins, ink settings and star record as static state, filled
 * once by the static constructor from the level config, PlayerPrefs and a cached progress file.
 * Levels are addressed by 1-based orders into LevelOrder, which joins the chapters' level ids in
 * config order. Many members branch on SceneNavigator.mIsChallenge: there the normal-mode progress
 * getters read -1, their setters ignore writes, and ids come from ChallengeInfos.Instance. Win
 * raises the passed-level record and then calls Save, which persists the current level and the
 * StarInfos file. The screenshot-id helpers share downloadScreenshotLevelIds, so no id is handed
 * out twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;


public class GameRecord
{
    /// <summary>
    /// Challenge mode asks the current challenge for its count; normal mode counts every order in
    /// LevelOrder, tutorial levels included.
    /// </summary>
    public static int MaxLevelCount
    {
        get { return SceneNavigator.mIsChallenge ? ChallengeInfos.Instance.currentChallenge.GetLevelCount() : LevelOrder.Count; }
    }

    /// <summary>
    /// Normal-mode progress; challenge-mode setters return early, so these keep their values while
    /// a challenge is played.
    /// </summary>
    private static int mNormalCurrentLevel;
    private static int mNormalMaxPassedLevel;

    /// <summary>
    /// Written to PlayerPrefs and saved at once, but only when the value actually changes.
    /// </summary>
    public static int MaxRewardReceivedChapter
    {
        get { return rewardReceivedChapter; }

        set
        {
            if (rewardReceivedChapter != value)
            {
                rewardReceivedChapter = value;
                PlayerPrefs.SetInt("max_reward_received_chapter", value);
                PlayerPrefs.Save();
            }
        }
    }

    private static int rewardReceivedChapter;

    /// <summary>
    /// Kept in memory only; Save writes it to PlayerPrefs under the mode's key.
    /// </summary>
    public static int CurrentLevel
    {
        get
        {
            return SceneNavigator.mIsChallenge ? -1 : mNormalCurrentLevel;
        }
        set
        {
            if (SceneNavigator.mIsChallenge)
            {
                return;
            }

            mNormalCurrentLevel = value;
        }
    }


    public static ChapterInfo CurrentChapter
    {
        get { return GetChapterByLevel(CurrentLevel); }
    }

    /// <summary>
    /// One past MaxPassedLevel, but never below the first order after the tutorial: with 5 tutorial
    /// levels, a max passed of 3 gives 6 and a max passed of 8 gives 9.
    /// </summary>
    public static int MaxAvailableLevel
    {
        get { return SceneNavigator.mIsChallenge ? -1 : mNormalMaxPassedLevel < TutorialLevelCount ? TutorialLevelCount + 1 : mNormalMaxPassedLevel + 1; }
    }

    public static int MaxPassedLevel
    {
        get { return SceneNavigator.mIsChallenge ? -1 : mNormalMaxPassedLevel; }
        set
        {
            if (SceneNavigator.mIsChallenge)
            {
                return;
            }

            mNormalMaxPassedLevel = value;
        }
    }

    public const string progressFileName = "/progress.dat";

    public const string PREF_COINS_VOLUME = "coins_volume";

    public static int InkVolume { get; private set; }

    public static bool IsInfiniteInkVolume { get; private set; }

    /// <summary>
    /// Orders 1 through TutorialLevelCount are tutorial levels; in challenge mode nothing is.
    /// </summary>
    public static bool IsTutorialLevel(int level)
    {
        return !SceneNavigator.mIsChallenge && level <= TutorialLevelCount;
    }

    /// <summary>
    /// Numbering restarts after the tutorial: with 5 tutorial levels, order 8 shows as 3, while
    /// tutorial orders and challenge levels keep their number.
    /// </summary>
    public static int GetDisplayLevel(int level)
    {
        if (!SceneNavigator.mIsChallenge && level > TutorialLevelCount) return level - TutorialLevelCount;
        return level;
    }

    public static int retryCount = 0;
    public static int ChallengeRetryCount = 0;
    public static int retryLevel = 0;
    public static int continueRetryCount = 0;

    /// <summary>
    /// Cache for GetLevelInfos in normal mode, built on the first call and returned as the same
    /// list afterwards.
    /// </summary>
    private static List<LevelCellInfo> cellInfos;
    /// <summary>
    /// Level ids in play order, chapter after chapter; index i holds order i + 1.
    /// </summary>
    private static List<int> LevelOrder = new List<int>();

    /// <summary>
    /// Ids already returned by a screenshot helper; entries are only ever added here.
    /// </summary>
    private static List<int> downloadScreenshotLevelIds = new List<int>();
    /// <summary>
    /// Keyed by level id, so a later config entry with the same id replaces the earlier one.
    /// </summary>
    private static Dictionary<int, LevelInfo> levelInfos = new Dictionary<int, LevelInfo>();
    private static List<LevelCellInfo> challengeCellInfos;
    public static List<ChapterInfo> ChapterInfos = new List<ChapterInfo>();

    /// <summary>
    /// Sum of LevelCount over the tutorial chapters, recomputed on every LoadLevelConfig.
    /// </summary>
    public static int TutorialLevelCount { get; set; }
    public static StarInfos StarInfo { get; set; }

    /// <summary>
    /// LoadLevelConfig must run first: the migration below needs TutorialLevelCount, and
    /// LoadStarInfo looks up chapters through GetChapterByLevel.
    /// </summary>
    static GameRecord()
    {
        LoadLevelConfig();
        // A default of -1 marks a key that has never been written, which triggers the migration
        // from the old keys below.
        mNormalCurrentLevel = PlayerPrefs.GetInt("new_current_level", -1);
        mNormalMaxPassedLevel = PlayerPrefs.GetInt("new_max_passed_level", -1);
        // n is how many saved level numbers past the old 10-level tutorial block shift down when
        // old progress is migrated; with 5 tutorial levels, n is 5.
        var n = StarInfos.TutorialLevelCountInList - TutorialLevelCount;
        // Reads the old keys and shifts any number past the 10-level block down by n, never below
        // 10: with 5 tutorial levels an old 30 becomes 25 and an old 14 becomes 10.
        if (mNormalCurrentLevel == -1 || mNormalMaxPassedLevel == -1)
        {
            mNormalCurrentLevel = PlayerPrefs.GetInt("current_level", 1);
            mNormalMaxPassedLevel = PlayerPrefs.GetInt("max_passed_level", 0);
            if (mNormalCurrentLevel > StarInfos.TutorialLevelCountInList)
            {
                mNormalCurrentLevel = Math.Max(mNormalCurrentLevel - n, StarInfos.TutorialLevelCountInList);
            }

            if (mNormalMaxPassedLevel > StarInfos.TutorialLevelCountInList)
            {
                mNormalMaxPassedLevel = Math.Max(mNormalMaxPassedLevel - n, StarInfos.TutorialLevelCountInList);
            }
        }


        // Fixed floors, not derived from TutorialLevelCount: a new player starts at order 6 with
        // orders up to 5 counted as passed.
        if (mNormalCurrentLevel < 6)
        {
            mNormalCurrentLevel = 6;
        }

        if (mNormalMaxPassedLevel < 5)
        {
            mNormalMaxPassedLevel = 5;
        }

        rewardReceivedChapter = PlayerPrefs.GetInt("max_reward_received_chapter");


        InkVolume = PlayerPrefs.GetInt("ink_volume", ConfigController.GetInitInkVolume());
        IsInfiniteInkVolume = CPlayerPrefs.GetBool("is_infinite_ink", false);

        // First-run balance is 100000 with infinite ink, otherwise HINT_COST (200).
        CoinsVolume = PlayerPrefs.GetInt(PREF_COINS_VOLUME, IsInfiniteInkVolume ? 100000 : HINT_COST);


        // Runs after the floors above, so a rebuilt StarInfos grants stars for at least orders 1
        // to 5.
        LoadStarInfo();
        PlatformUtils.RecordMaxLevelCount(LevelOrder.Count);
        UserStrategy.RecordNone3StarPassedLevel(true, 0);
    }

    /// <summary>
    /// Clears levelInfos, ChapterInfos, LevelOrder and TutorialLevelCount before refilling, so a
    /// repeat call does not duplicate entries. Each chapter starts where the previous one ended:
    /// chapters of 5 and 20 levels get startLevel 1 and 6, and the next one 26.
    /// </summary>
    public static void LoadLevelConfig()
    {
        var jsonTextFile = Resources.Load<TextAsset>("Config/level_config");
        var json = JSON.Parse(jsonTextFile.text);
        var challengeConfig = json["challenge_config"];
        if (challengeConfig != null)
        {
            new ChallengeInfos(challengeConfig);
        }

        levelInfos.Clear();
        var levels = json["levels"].AsArray;
        foreach (JSONNode jsonNode in levels)
        {
            LevelInfo levelInfo = LevelInfo.ParseLevelInfo(jsonNode);
            if (levelInfo != null)
            {
                levelInfos[levelInfo.Id] = levelInfo;
            }
        }

        ChapterInfos.Clear();
        LevelOrder.Clear();
        TutorialLevelCount = 0;
        int startLevel = 1;
        var chapters = json["chapters"].AsArray;
        foreach (JSONNode chapter in chapters)
        {
            ChapterInfo chapterInfo = new ChapterInfo(chapter, startLevel);
            ChapterInfos.Add(chapterInfo);
            startLevel += chapterInfo.LevelCount;
            LevelOrder.AddRange(chapterInfo.levels);
            if (chapterInfo.IsTutorial)
            {
                TutorialLevelCount += chapterInfo.LevelCount;
            }
        }
    }

    /// <summary>
    /// Star progress comes from the cached file; when there is none or loading throws, every order
    /// up to mNormalMaxPassedLevel is rebuilt with 3 stars.
    /// </summary>
    private static void LoadStarInfo()
    {
        try
        {
            StarInfo = CacheUtil<StarInfos>.Load(progressFileName);
            if (StarInfo == null)
            {
                StarInfo = new StarInfos();
                for (int i = 1; i <= mNormalMaxPassedLevel; ++i)
                {
                    StarInfo.UpdateStarInfo(i, 3);
                }
            }
            else
            {
                // starNumPerChapter is not serialized, so a loaded object must have its chapter
                // totals recomputed.
                StarInfo.CalcChapterAndTotalStar();
            }
        }
        catch (Exception)
        {
            StarInfo = new StarInfos();
            for (int i = 1; i <= mNormalMaxPassedLevel; ++i)
            {
                StarInfo.UpdateStarInfo(i, 3);
            }
        }
    }

    /// <summary>
    /// Logs levels whose two-star ink limit is not above the three-star limit, and ids that appear
    /// more than once in LevelOrder, except id 0.
    /// </summary>
    private static void VerifyLevels()
    {
        var invalidLevels = levelInfos.Values.Where(g => g.TwoStarInk <= g.ThreeStarInk).Select(y => y.Id).ToList();
        foreach (var invalidLevel in invalidLevels)
        {
            Debug.LogError("Level" + invalidLevel + " : 2star Ink <= 3star Ink");
        }

        var duplicatedLevels = LevelOrder.GroupBy(x => x).Where(g => g.Count() > 1).Select(y => y.Key).ToList();
        foreach (var duplicatedLevel in duplicatedLevels)
        {
            if (duplicatedLevel != 0)
            {
                Debug.LogError(duplicatedLevel + " appear 1+ times in level list");
            }
        }
    }

    /// <summary>
    /// Logs chapter ids used more than once, chapters without levels, and chapters whose unlock
    /// star count exceeds 3 per level, e.g. over 30 for 10 levels.
    /// </summary>
    private static void VerifyChapters()
    {
        var invalidChapters = ChapterInfos.GroupBy(x => x.id).Where(g => g.Count() > 1).Select(y => y).ToList();
        foreach (var invalidChapter in invalidChapters)
        {
            Debug.LogError("chapterId = " + invalidChapter.Key + " has duplicated config");
        }

        var emptyChapters = ChapterInfos.Where(g => g.LevelCount < 1).Select(y => y.Name).ToList();
        foreach (var emptyChapter in emptyChapters)
        {
            Debug.LogError(emptyChapter + " is empty, no level in this chapter");
        }

        var invalidUnlockConditions = ChapterInfos.Where(g => g.LevelCount * 3 < g.UnlockNextChapterStarNum).Select(y => y.Name).ToList();
        foreach (var invalidChapter in invalidUnlockConditions)
        {
            Debug.LogError(invalidChapter + " vaild unlock_next_condition");
        }
    }

    /// <summary>
    /// Only exactly 0 counts as empty, and infinite ink always overrides it.
    /// </summary>
    public static bool IsNoInk()
    {
        return InkVolume == 0 && !IsInfiniteInkVolume;
    }

    public const int BASIC_COINS_REWARDED = 40;
    public const int MORE_COINS_REWARDED_EVERY_CHAPTER = 20;
    public const int HINT_COST = 200;
    public const int ERASER_COST = 100;
    public const int COINS_IN_GAME = 10;

    /// <summary>
    /// Indexed by star count 0 to 3; three stars give the full reward.
    /// </summary>
    public static readonly int[] PercentRewardForStars = { 0, 25, 60, 100 };
    
    /// <summary>
    /// The record only rises; Save runs whether or not it did, so the current level and stars are
    /// persisted after every win.
    /// </summary>
    public static void Win(int level)
    {
        if (MaxPassedLevel < level)
        {
            MaxPassedLevel = level;
            PlayerPrefs.SetInt(SceneNavigator.mIsChallenge ? "challenge_max_passed_level" : "new_max_passed_level", MaxPassedLevel);

            //大于教程关，打点：当前关卡id，进度
            if (!SceneNavigator.mIsChallenge && !IsTutorialLevel(CurrentLevel))
            {
                PlatformUtils.RecordMaxPassedLevel(GetDisplayLevel(mNormalMaxPassedLevel));
                UserStrategy.ResetCurLevelRetryTimes();
                UserStrategy.RecordPassedLevelInfos();
            }
        }

        Save();
    }


    /// <summary>
    /// PlayerPrefs are written before the star file; a failure on the file is reported as a
    /// save_failed event and not rethrown.
    /// </summary>
    public static void Save()
    {
        PlayerPrefs.SetInt(SceneNavigator.mIsChallenge ? "challenge_current_level" : "new_current_level", CurrentLevel);
        PlayerPrefs.Save();

        try
        {
            CacheUtil<StarInfos>.Save(StarInfo, progressFileName);
        }
        catch (Exception)
        {
            PlatformUtils.ReportEvent("save_failed", progressFileName, string.Empty);
        }
    }

    /// <summary>
    /// One LevelCellInfo per order from 1 to MaxLevelCount, cached separately for each mode; once
    /// built, a list is returned unchanged on later calls.
    /// </summary>
    public static List<LevelCellInfo> GetLevelInfos()
    {
        if (SceneNavigator.mIsChallenge)
        {
            if (challengeCellInfos != null)
            {
                return challengeCellInfos;
            }

            // List capacity must not be negative, so Math.Max keeps it at 0 or more.
            challengeCellInfos = new List<LevelCellInfo>(Math.Max(MaxLevelCount, 0));
            for (int i = 1; i <= MaxLevelCount; i++)
            {
                challengeCellInfos.Add(new LevelCellInfo { Level = i });
            }

            return challengeCellInfos;
        }

        if (cellInfos != null)
        {
            return cellInfos;
        }

        cellInfos = new List<LevelCellInfo>(MaxLevelCount);
        for (int i = 1; i <= MaxLevelCount; i++)
        {
            cellInfos.Add(new LevelCellInfo { Level = i });
        }

        return cellInfos;
    }

    public static List<ChapterInfo> GetChapterInfos()
    {
        return ChapterInfos;
    }

    /// <summary>
    /// Orders are 1-based: order 1 reads LevelOrder[0], and in normal mode an order outside
    /// 1..Count throws. In challenge mode the order is ignored.
    /// </summary>
    public static int GetRealLevelId(int order)
    {
        return SceneNavigator.mIsChallenge ? ChallengeInfos.Instance.currentLevelId : LevelOrder[order - 1];
    }

    /// <summary>
    /// 根据关卡Id获得正常模式下的显示关卡数 不包含挑战赛
    /// </summary>
    /// <param name="levelId"></param>
    /// <returns></returns>
    public static int GetOrderById(int levelId)
    {
        // Challenge mode returns the current challenge order whatever id is passed.
        if (SceneNavigator.mIsChallenge)
        {
            return ChallengeInfos.Instance.currentLevelOrder;
        }

        // Linear scan for the first matching position; an id not in LevelOrder yields 1.
        for (int i = 0; i < LevelOrder.Count; i++)
        {
            if (LevelOrder[i] == levelId)
            {
                return i + 1;
            }
        }

        return 1;
    }

    /// <summary>
    /// D3 pads to three digits: with 5 tutorial levels, tutorial order 3 with id 42 gives T003_042
    /// and order 8 with id 117 gives L003_117.
    /// </summary>
    public static string GetLevelName(int order)
    {
        return SceneNavigator.mIsChallenge ? string.Format("{0}{1:D3}_{2:D3}", ChallengeInfos.Instance.GetCurrentChallengeNamePrefix(), ChallengeInfos.Instance.currentLevelOrder, ChallengeInfos.Instance.currentLevelId) : (IsTutorialLevel(order) ? string.Format("T{0:D3}_{1:D3}", order, GetRealLevelId(order)) : string.Format("L{0:D3}_{1:D3}", GetDisplayLevel(order), GetRealLevelId(order)));
    }

    public static int GetBasicLevelCostInk(int order)
    {
        return 0;
    }

    /// <summary>
    /// Null when the id has no config entry.
    /// </summary>
    public static LevelInfo GetLevelInfo(int order)
    {
        var levelId = GetRealLevelId(order);
        if (levelInfos.ContainsKey(levelId))
        {
            return levelInfos[levelId];
        }

        return null;
    }

    public static bool IsNextLevelUnlocked()
    {
        if (SceneNavigator.mIsChallenge)
        {
            return CurrentLevel <= MaxPassedLevel;
        }

        // In normal mode every level before a chapter's last unlocks its successor; the last one
        // does so only when the chapter IsPassed. A level in no chapter gives false.
        var chapterInfo = GetChapterByLevel(CurrentLevel);
        if (chapterInfo == null)
        {
            return false;
        }

        if (CurrentLevel < chapterInfo.GetLastLevel())
        {
            return true;
        }

        if (CurrentLevel == chapterInfo.GetLastLevel() && chapterInfo.IsPassed)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// First chapter whose inclusive range startLevel..GetLastLevel holds the level; null if none
    /// does.
    /// </summary>
    public static ChapterInfo GetChapterByLevel(int level)
    {
        foreach (var chapterInfo in ChapterInfos)
        {
            if (level >= chapterInfo.startLevel && level <= chapterInfo.GetLastLevel())
            {
                return chapterInfo;
            }
        }

        return null;
    }

    /// <summary>
    /// The next chapter is found through the order just past the end of the chapter holding
    /// MaxPassedLevel. Returns an empty string when either chapter is missing, and the array's
    /// text, possibly empty, otherwise.
    /// </summary>
    public static string GetNextChapterLevelIds()
    {
        var currentChapter = GetChapterByLevel(MaxPassedLevel);
        if (currentChapter != null)
        {
            var levelIds = new JSONArray();
            var nextChapter = GetChapterByLevel(currentChapter.startLevel + currentChapter.LevelCount);
            if (nextChapter != null)
            {
                for (int i = nextChapter.startLevel; i < nextChapter.startLevel + nextChapter.LevelCount; i++)
                {
                    var levelId = GetRealLevelId(i);
                    if (!downloadScreenshotLevelIds.Contains(levelId))
                    {
                        levelIds.Add(levelId);
                        downloadScreenshotLevelIds.Add(levelId);
                    }
                }

                return levelIds.ToString();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// In normal mode this needs at least 20 orders, since GetRealLevelId throws past the end of
    /// LevelOrder.
    /// </summary>
    public static string GetFirstTwoChapterLevelIds()
    {
        var levelIds = new JSONArray();
        // The first 20 orders are fetched.
        for (int i = 0; i < 20; i++)
        {
            var levelId = GetRealLevelId(i + 1);
            if (!downloadScreenshotLevelIds.Contains(levelId))
            {
                levelIds.Add(levelId);
                downloadScreenshotLevelIds.Add(levelId);
            }
        }

        return levelIds.ToString();
    }

    public static bool IsExitsDownloadTask(int realLevelId)
    {
        return downloadScreenshotLevelIds.Contains(realLevelId);
    }

    /// <summary>
    /// 当前章节 + 下一章节
    /// </summary>
    /// <returns></returns>
    public static string GetCurrentAndNextChapterListLevelIds()
    {
        // Unlike GetNextChapterLevelIds, returns the array's text even when no chapter is found.
        var levelIds = new JSONArray();
        var currentChapter = GetChapterByLevel(MaxPassedLevel);
        if (currentChapter != null)
        {
            // Starts at MaxPassedLevel itself: with a chapter spanning orders 6 to 25 and a max
            // passed of 12, orders 12 to 25 are taken.
            for (int i = MaxPassedLevel; i < currentChapter.startLevel + currentChapter.LevelCount; i++)
            {
                var levelId = GetRealLevelId(i);
                if (!downloadScreenshotLevelIds.Contains(levelId))
                {
                    levelIds.Add(levelId);
                    downloadScreenshotLevelIds.Add(levelId);
                }
            }

            var nextChapter = GetChapterByLevel(currentChapter.startLevel + currentChapter.LevelCount);
            if (nextChapter != null)
            {
                for (int i = nextChapter.startLevel; i < nextChapter.startLevel + nextChapter.LevelCount; i++)
                {
                    var levelId = GetRealLevelId(i);
                    if (!downloadScreenshotLevelIds.Contains(levelId))
                    {
                        levelIds.Add(levelId);
                        downloadScreenshotLevelIds.Add(levelId);
                    }
                }

                return levelIds.ToString();
            }
        }

        return levelIds.ToString();
    }

    public static string GetChapterListLevelIds()
    {
        if (ChapterInfos == null)
        {
            ChapterInfos = GetChapterInfos();
        }

        var levelIds = new JSONArray();
        for(int i =0;i<ChapterInfos.Count;i++)
        {
            var levelId = GetRealLevelId(ChapterInfos[i].startLevel);
            if (!downloadScreenshotLevelIds.Contains(levelId))
            {
                levelIds.Add(levelId);
                downloadScreenshotLevelIds.Add(levelId);
            }
        }

        return levelIds.ToString();
    }


    /// <summary>
    /// Each change is written to PREF_COINS_VOLUME, saved, and announced through
    /// Reg.OnCoinCountChanged.
    /// </summary>
    public static int CoinsVolume { get; private set; }

    public static void AddCoins(int coinsToBeAdded)
    {
        CoinsVolume += coinsToBeAdded;
        PlayerPrefs.SetInt(PREF_COINS_VOLUME, CoinsVolume);
        PlayerPrefs.Save();
        Reg.OnCoinCountChanged.Invoke();
    }

    /// <summary>
    /// No balance check is made, so callers must confirm the player can afford the cost first.
    /// </summary>
    public static void CostCoins(int coinsToBeCost)
    {
        CoinsVolume -= coinsToBeCost;
        PlayerPrefs.SetInt(PREF_COINS_VOLUME, CoinsVolume);
        PlayerPrefs.Save();
        Reg.OnCoinCountChanged.Invoke();
    }

    /// <summary>
    /// 根据关卡所在章节 计算可获得硬币的基础数额
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    private static int GetBasicLevelRewardCoins(int order)
    {
        // Base reward rises 20 per chapter from 40: chapter id 3 gives 40 + 2 × 20 = 80. The order
        // must fall inside a chapter, or the null chapter's id access throws.
        var chapterIndex = GetChapterByLevel(order).id;
        return BASIC_COINS_REWARDED + (chapterIndex - 1) * MORE_COINS_REWARDED_EVERY_CHAPTER;
    }

    /// <summary>
    /// 根据当前星数换算可获得的硬币数量
    /// </summary>
    /// <param name="currentStars"></param>
    /// <returns></returns>
    public static int GetRewardCoins(int currentStars)
    {
        int basicCoinsRewarded;

        if (SceneNavigator.mIsChallenge)
        {
            basicCoinsRewarded = 160;
        }
        else
        {
            basicCoinsRewarded = GetBasicLevelRewardCoins(CurrentLevel);
        }

        int preStar = StarInfo.GetLevelStar(CurrentLevel);
        // Only the gain over the best earlier stars pays; going from 1 to 3 stars at base 40 gives
        // 40 × (100 − 25) / 100 = 30.
        int percentDiff = PercentRewardForStars[currentStars] - PercentRewardForStars[preStar];
        // Integer division truncates: base 60 going from 0 to 1 star gives 60 × 25 / 100 = 15.
        var count = basicCoinsRewarded * percentDiff / 100;

        // Replaying for the same or fewer stars gives a difference of 0 or less, which pays
        // nothing.
        return count > 0 ? count : 0;
    }
}
