/*
 * Holds the challenge-mode configs parsed from a JSON array, the player's saved progress per
 * challenge, and the position of the level being played: the challenge, level order, level id and
 * continues used. The constructor parses every config, loads progress from a cache file and
 * publishes itself through the static Instance. Win, Restart, MoveToNextLevel and the chapter
 * checks all read currentChallenge, so StartChallenge must run before them. StartChallenge places
 * the player at the first level of the chapter after the last passed one. Win records and saves
 * progress, then advances through MoveToNextLevel. ChallengeConfig carries one challenge's
 * settings, and ChallengeProgress keeps the latest and best passed level orders per challenge id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 挑战模式关卡信息
/// </summary>
/// 
public class ChallengeInfos {
    /// <summary>
    /// 记录进度的文件名
    /// </summary>
    public const string progressFileName = "/ch_progress.dat";

    /// <summary>
    /// 挑战数据
    /// </summary>
    public List<ChallengeConfig> challenges = new List<ChallengeConfig>();
    /// <summary>
    /// 挑战模式进度
    /// </summary>
    private ChallengeProgress progress;

    /// <summary>
    /// 当前开启成功的挑战类型
    /// </summary>
    public ChallengeConfig currentChallenge;
    /// <summary>
    /// 静态引用实例
    /// </summary>
    public static ChallengeInfos Instance;


    /// <summary>
    /// 当前关卡的顺序号
    /// </summary>
    public int currentLevelOrder = 0;
    /// <summary>
    /// 当前关卡的ID
    /// </summary>
    public int currentLevelId;

    /// <summary>
    /// 继续次数
    /// </summary>
    public int continueCount;

    /// <summary>
    /// 挑战模式关卡构造方法
    /// </summary>
    /// <param name="challengeNode"></param>
    public ChallengeInfos(JSONNode challengeNode)
    {
        challenges.Clear();
        // Each array element becomes one ChallengeConfig in array order; lookups elsewhere index
        // this list by challengeId - 1, so the array order decides which config an id reaches.
        foreach (JSONNode node in challengeNode.AsArray)
        {
            challenges.Add(new ChallengeConfig(node));
        }
        // LoadProgress never leaves progress null, because it falls back to an empty
        // ChallengeProgress; each construction also replaces the static Instance.
        LoadProgress();
        Instance = this;
    }

    /// <summary>
    /// 验证
    /// </summary>
    private void VerifyChallenges()
    {
        // Groups configs by id and keeps only groups with more than one entry, so each repeated id
        // is logged once, whatever its number of copies.
        var duplicates = from x in challenges group x by x.id into y where y.Count() > 1 select y;
        var duplicateGroups = duplicates.ToList();
        foreach (var g in duplicateGroups)
        {
            Debug.LogError("challengeId = " + g.Key + " has duplicated config");
        }

        foreach (ChallengeConfig cc in challenges)
        {
            foreach (int levelId in cc.levels)
            {

            }
        }
    }

    /// <summary>
    /// 加载进度
    /// </summary>
    private void LoadProgress()
    {
        try
        {
            // A null result and any exception during loading both fall back to empty progress, so
            // a missing or unreadable file starts every challenge at zero passed levels.
            progress = CacheUtil<ChallengeProgress>.Load(progressFileName);
            if (progress == null)
            {
                progress = new ChallengeProgress();
            }
        }
        catch (Exception)
        {
            progress = new ChallengeProgress();
        }
    }

    /// <summary>
    /// 存储进度
    /// </summary>
    public void SaveProgress()
    {
        try
        {
            // A failed save is caught and only reported as a save_failed event carrying the file
            // name; the in-memory progress is left as it is.
            CacheUtil<ChallengeProgress>.Save(progress, progressFileName);
        }
        catch (Exception)
        {
            PlatformUtils.ReportEvent("save_failed", progressFileName, string.Empty);
        }
    }

    /// <summary>
    /// 获取当前挑战关卡信息
    /// </summary>
    /// <returns></returns>
    public ChallengeConfig GetCurrentChallengeConfig()
    {
        return currentChallenge;
    }

    public int GetCurrentChapter()
    {
        if (currentChallenge != null)
        {
            // Ceiling division of the 1-based order by chapter size: with 5 levels per chapter,
            // order 7 gives 7/5 = 1 plus 1 for the remainder 2, so chapter 2; order 10 gives
            // exactly 2.
            int chapter = currentLevelOrder / currentChallenge.levelCountPerChapter;
            if (currentLevelOrder % currentChallenge.levelCountPerChapter > 0)
            {
                chapter += 1;
            }

            return chapter;
        }
        // With no challenge started, both the chapter and the level within it report 1.
        return 1;
    }

    public int GetCurrentLevelInChapter()
    {
        if (currentChallenge != null)
        {
            // Maps the order to a 1-based slot: with 5 per chapter, order 7 gives 2, and order 10
            // gives remainder 0, which becomes 5, the chapter's last slot.
            int levelInChapter = currentLevelOrder % currentChallenge.levelCountPerChapter;
            if (levelInChapter == 0)
            {
                levelInChapter = currentChallenge.levelCountPerChapter;
            }
            return levelInChapter;
        }
        return 1;
    }

    public string GetCurrentChallengeNamePrefix()
    {
        if (currentChallenge != null)
        {
            return currentChallenge.namePrefix;
        }
        // The texts "?" and "X" and the id 0 are returned when no challenge has been started.
        return "?";
    }

    public string GetCurrentChallengeName()
    {
        if (currentChallenge != null)
        {
            return currentChallenge.name;
        }
        return "X";
    }

    public int GetCurrentChapterId()
    {
        if (currentChallenge != null)
        {
            return currentChallenge.id;
        }
        return 0;
    }

    //获取挑战的图标
    public static Sprite GetChallengeSprite(string challengeName)
    {
        // Builds the Resources path from the lowercased challenge name; Resources.Load returns
        // null when no sprite exists at that path.
        return Resources.Load<Sprite>("Images/" + challengeName.ToLower());
    }

    public static Sprite GetChallengeItemBgSprite(string challengeName)
    {
        // The item background, line and play background sprites share the
        // Images/Challenge/ic_<name>_ prefix and differ only in suffix.
        return Resources.Load<Sprite>("Images/Challenge/ic_" + challengeName.ToLower() + "_item_bg");
    }

    public static Sprite GetChallengeItemLineSprite(string challengeName)
    {
        return Resources.Load<Sprite>("Images/Challenge/ic_" + challengeName.ToLower() + "_line");
    }

    public static Sprite GetChallengeItemPlayBgSprite(string challengeName)
    {
        return Resources.Load<Sprite>("Images/Challenge/ic_" + challengeName.ToLower() + "_play_bg");
    }

    /// <summary>
    /// 当前关卡是否是章节开始
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentLevelChapterStart()
    {
        // With 5 per chapter, this is true for orders 1, 6, 11 and so on.
        return this.currentLevelOrder % currentChallenge.levelCountPerChapter == 1;
    }

    /// <summary>
    /// 当前关卡是否是章节结束
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentLevelChapterLast()
    {
        // A remainder of 0 marks a chapter's final slot, for example orders 5 and 10 with 5 per
        // chapter.
        return this.currentLevelOrder % currentChallenge.levelCountPerChapter == 0;
    }

    /// <summary>
    /// 当前关卡是否是挑战的最后一关
    /// </summary>
    /// <returns></returns>
    public bool IsCurrentChallengeLast()
    {
        // Only the order equal to the configured level count is the last one.
        return this.currentLevelOrder == this.currentChallenge.GetLevelCount();
    }

    /// <summary>
    /// 赢了
    /// </summary>
    public void Win()
    {
        // Progress stores the order just won, not the level id, and it is saved at once, before
        // the order advances.
        progress.SetPassedLevel(currentChallenge.id, currentLevelOrder);
        SaveProgress();

        // Checked after recording, so the level just won counts toward the test across all
        // challenges.
        if (IsPassAllChallengeLevel())
        {
            PlatformUtils.SetPassAllChallengeLevel();
        }

        // Finishing a chapter's last level resets the continues used, so the next chapter gets the
        // full maxReviveCountPerChapter allowance.
        if (IsCurrentLevelChapterLast())
        {
            continueCount = 0;
        }

        // Advancing comes last, so the chapter-last test above still sees the order that was won.
        MoveToNextLevel();
    }

    /// <summary>
    /// 移动到下一个关卡
    /// </summary>
    public void MoveToNextLevel()
    {
        // Past the final level the order wraps: with 20 levels, order 20 becomes 21 and then 1,
        // back at the challenge's start.
        currentLevelOrder += 1;
        if (currentLevelOrder > currentChallenge.GetLevelCount())
        {
            currentLevelOrder = 1;
        }
        currentLevelId = currentChallenge.GetLevelId(currentLevelOrder);
    }

    /// <summary>
    /// 是否显示续关
    /// </summary>
    public bool IsShowContinue()
    {
        // Continues are offered while fewer than the per-chapter maximum have been used, and never
        // on a chapter's first level.
        return continueCount < currentChallenge.maxReviveCountPerChapter && !IsCurrentLevelChapterStart();
    }

    public int GetLeftContinueCount()
    {
        // Not clamped: the result is the maximum minus the continues recorded so far.
        return currentChallenge.maxReviveCountPerChapter - continueCount;
    }

    /// <summary>
    /// 续关次数+1
    /// </summary>
    public void RecordContinueCount()
    {
        continueCount += 1;
    }

    /// <summary>
    /// 重新开始
    /// </summary>
    public void Restart()
    {
        int currentPassedLevel = progress.GetCurrentPassedLevel(currentChallenge.id);
        // Once every level has been passed, play starts again from order 1 rather than past the
        // end.
        if (currentPassedLevel >= currentChallenge.GetLevelCount())
        {
            currentLevelOrder = 1;
        }
        else
        {
            // Rounds the passed count down to a chapter boundary and adds one. With 5 per chapter,
            // 7 passed gives 7 - 2 + 1 = 6, the start of chapter 2; 5 passed also gives 6; 0
            // passed gives 1.
            currentLevelOrder = currentPassedLevel - currentPassedLevel % currentChallenge.levelCountPerChapter + 1;
        }

        currentLevelId = currentChallenge.GetLevelId(currentLevelOrder);
        // Restarting gives back the full continue allowance.
        continueCount = 0;
    }

    /// <summary>
    /// Returns the same list instance, so changes made by a caller affect every lookup here.
    /// </summary>
    public List<ChallengeConfig> Challenges { get { return challenges; } }

    /// <summary>
    /// 开始挑战
    /// </summary>
    public void StartChallenge(int challengeId)
    {
        // The last_challenge_id preference is written only when the challenge changes; starting
        // the same challenge again skips the PlayerPrefs write.
        if (currentChallenge == null || currentChallenge.id != challengeId)
        {
            // The lookup is by position, so it relies on challenge id n sitting at index n - 1 of
            // the JSON array.
            currentChallenge = challenges[challengeId - 1];
            PlayerPrefs.SetInt("last_challenge_id", currentChallenge.id);
            PlayerPrefs.Save();
        }
        int currentPassedLevel = progress.GetCurrentPassedLevel(challengeId);

        if (currentPassedLevel >= currentChallenge.GetLevelCount())
        {
            currentLevelOrder = 1;
        }
        else
        {
            // Same chapter-start placement as in Restart: with 5 per chapter, 12 passed gives 12 -
            // 2 + 1 = 11.
            currentLevelOrder = currentPassedLevel - currentPassedLevel % currentChallenge.levelCountPerChapter + 1;
        }

        currentLevelId = currentChallenge.GetLevelId(currentLevelOrder);
        continueCount = 0;
    }

    /// <summary>
    /// 获取挑战模式配置
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public ChallengeConfig GetChallengeConfig(int challengeId)
    {
        // A positional lookup; an id outside 1..Count makes List throw
        // ArgumentOutOfRangeException.
        return challenges[challengeId - 1];
    }

    public int GetPlayingChapter(int challengeId)
    {
        int currentPassedLevel = progress.GetCurrentPassedLevel(challengeId);
        ChallengeConfig cc = GetChallengeConfig(challengeId);
        int levelCountPerChapter = cc != null ? cc.levelCountPerChapter : 5;

        // The reported chapter holds the next unplayed level, except when every level is passed,
        // where it stays on the last one. With 5 per chapter and 20 levels, 7 passed gives level 8
        // in chapter 2, and 20 passed gives (20 - 1) / 5 + 1 = 4.
        int playingLevelNum = currentPassedLevel + 1;
        if (currentPassedLevel == cc.GetLevelCount())
        {
            playingLevelNum = currentPassedLevel;
        }

        return (playingLevelNum - 1) / levelCountPerChapter + 1;
    }
    /// <summary>
    /// 是否是已经完成的挑战
    /// </summary>
    /// <returns></returns>
    public bool IsEverChallengeFinished(int challengeId)
    {
        // Uses the best count ever passed, so a finished challenge stays finished after the
        // current progress wraps back to level 1.
        int maxPassedLevel = progress.GetMaxPassedLevel(challengeId);
        return challenges[challengeId - 1].GetLevelCount() <= maxPassedLevel;
    }

    public bool IsPassAllChallengeLevel()
    {
        bool allPassed = true;
        // Stops at the first challenge whose best passed count is below its level count; an empty
        // challenge list counts as all passed.
        foreach (ChallengeConfig c in challenges)
        {
            if (!progress.IsPassedCurrentChallenge(c.id, c.levels.Count))
            {
                allPassed = false;
                break;
            }
        }
        return allPassed;
    }
}

/// <summary>
/// 挑战模式单个挑战的配置信息
/// </summary>
public class ChallengeConfig
{
    /// <summary>
    /// 挑战模式ID
    /// </summary>
    public int id;

    /// <summary>
    /// 名称
    /// </summary>
    public string name;

    public string namePrefix;

    /// <summary>
    /// 每章的关卡数
    /// </summary>
    public int levelCountPerChapter;

    /// <summary>
    /// 关卡ID
    /// </summary>
    public List<int> levels;

    /// <summary>
    /// 每章允许的续关次数
    /// </summary>
    public int maxReviveCountPerChapter;

    /// <summary>
    /// 挑战模式的配置
    /// </summary>
    /// <param name="jsonNode"></param>
    public ChallengeConfig(JSONNode jsonNode)
    {
        id = jsonNode["id"].AsInt;
        levels = new List<int>();

        name = jsonNode["name"].Value;
        namePrefix = jsonNode["name_prefix"].Value;
        levelCountPerChapter = jsonNode["level_count_per_chapter"].AsInt;
        maxReviveCountPerChapter = jsonNode["max_revive_count_per_chapter"].AsInt;
        // Level ids keep their JSON order, so list position i holds level order i + 1.
        foreach (JSONNode node in jsonNode["levels"].AsArray)
        {
            levels.Add(node.AsInt);
        }
    }

    public int GetLevelCount()
    {
        return levels.Count;
    }

    public int GetLevelId(int order)
    {
        // Orders are 1-based, so order 1 returns levels[0]. Orders beyond the list fall back to
        // the first level id, or to 1 when the list is empty.
        if (order > levels.Count)
        {
            return levels.Count > 0 ? levels[0] : 1;
        }
        return levels[order - 1];
    }
}

/// <summary>
/// 挑战模式的进度
/// </summary>
[Serializable]
class ChallengeProgress
{
    /// <summary>
    /// 挑战模式过关的最大ID, [挑战模式][关卡]
    /// </summary>
    Dictionary<int, int> maxPassedDict;

    /// <summary>
    /// 挑战模式过关的当前挑战ID，[挑战模式][关卡]
    /// </summary>
    Dictionary<int, int> currentPassedDict;

    /// <summary>
    /// 挑战模式
    /// </summary>
    public ChallengeProgress()
    {
        // Keys are challenge ids and values are passed level orders: maxPassedDict holds the best
        // ever and currentPassedDict the latest.
        maxPassedDict = new Dictionary<int, int>();
        currentPassedDict = new Dictionary<int, int>();
    }

    /// <summary>
    /// 获取挑战模式当前挑战的最大关卡ID
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetMaxPassedLevel(int challengeId)
    {
        if (maxPassedDict.ContainsKey(challengeId))
        {
            return maxPassedDict[challengeId];
        }
        return 0;
    }

    /// <summary>
    /// 获取挑战模式的当前挑战的通过关卡ID
    /// </summary>
    /// <param name="challengeId"></param>
    /// <returns></returns>
    public int GetCurrentPassedLevel(int challengeId)
    {
        // A null currentPassedDict reads as 0 passed for every challenge.
        if (currentPassedDict == null)
        {
            return 0;
        }
        if (currentPassedDict.ContainsKey(challengeId))
        {
            return currentPassedDict[challengeId];
        }
        return 0;
    }

    /// <summary>
    /// 设置挑战模式当前挑战关卡通过数目
    /// </summary>
    /// <param name="challengeId"></param>
    /// <param name="passedLevel"></param>
    public void SetPassedLevel(int challengeId, int passedLevel)
    {
        if (currentPassedDict == null)
        {
            // The current map is created on the first write when it is absent.
            currentPassedDict = new Dictionary<int, int>();
        }
        // The current count is overwritten even when it is lower, so after wrapping to order 1, a
        // win stores 1 here.
        currentPassedDict[challengeId] = passedLevel;

        // The best count only rises: with 12 stored, passing order 3 leaves it at 12.
        if (!maxPassedDict.ContainsKey(challengeId) || maxPassedDict[challengeId] < passedLevel)
        {
            maxPassedDict[challengeId] = passedLevel;
        }
    }

    public bool IsPassedCurrentChallenge(int id, int levelCount)
    {
        // A challenge with no entry, or with a best count below levelCount, is not passed.
        if (maxPassedDict.ContainsKey(id))
        {
            if (maxPassedDict[id] >= levelCount)
            {
                return true;
            }
        }
        return false;
    }
}
