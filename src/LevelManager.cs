/*
 * Parses each level's star thresholds from the level config and keeps the player's stars per level
 * and per chapter. Only starNumPerLevel and maxUnlockedChapter are serialized; starNumPerChapter
 * is rebuilt by CalcChapterAndTotalStar after loading and kept current by UpdateStarInfo.
 * starNumPerLevel is laid out as if the tutorial had 10 levels, so orders past the real tutorial
 * are shifted before indexing.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

//关卡难度设定
public class LevelInfo
{
    public int Id { get; set; }
    public int TwoStarInk { get; set; }
    public int ThreeStarInk { get; set; }
    public string ImgUrl { get; set; }

    /// <summary>
    /// Needs at least three star_config entries, reading index 1 and 2 as the two- and three-star
    /// limits; otherwise limits of 2000 and 1000 are used with no ImgUrl. Never returns null.
    /// </summary>
    public static LevelInfo ParseLevelInfo(JSONNode jsonNode)
    {
        var id = jsonNode["id"].AsInt;
        var starConfig = jsonNode["star_config"].AsArray;
        var screenShot = (string) jsonNode["screen_shot"];
        if (starConfig != null && starConfig.Count > 2)
        {
            return new LevelInfo
            {
                Id = id,
                TwoStarInk = starConfig[1].AsInt,
                ThreeStarInk = starConfig[2].AsInt,
                ImgUrl = screenShot
            };
        }

        return new LevelInfo
        {
            Id = id,
            TwoStarInk = 2000,
            ThreeStarInk = 1000
        };
    }
}

// 关卡的星级记录，用于显示通关的星级
[Serializable]
public class StarInfos
{
    /// <summary>
    /// Size of the tutorial block assumed by the starNumPerLevel layout.
    /// </summary>
    public const int TutorialLevelCountInList = 10;

    public List<int> starNumPerLevel;
    [NonSerialized]
    public List<int> starNumPerChapter;
    public int maxUnlockedChapter; // 解锁到的章节

    public StarInfos()
    {
        starNumPerLevel = new List<int>();
        starNumPerChapter = new List<int>();
    }

    /// <summary>
    /// With 5 tutorial levels, order 8 maps to slot 8 − 5 + 10 = 13. Stars only rise; the list is
    /// padded with zeros, the difference is added to the chapter that holds the order, and the
    /// event fires only on a change. The order must be 1 or more and inside a chapter.
    /// </summary>
    public void UpdateStarInfo(int level, int star)
    {
        int l = level;
        if (GameRecord.TutorialLevelCount != TutorialLevelCountInList && level > GameRecord.TutorialLevelCount)
        {
            l = level - GameRecord.TutorialLevelCount + TutorialLevelCountInList;
        }
        if (starNumPerLevel.Count >= l && starNumPerLevel[l - 1] >= star) // 旧星级存在且更高则跳出
        {
            return;
        }
        while (starNumPerLevel.Count < l)
        {
            starNumPerLevel.Add(0);
        }
        var starDif = star - starNumPerLevel[l - 1];
        starNumPerLevel[l - 1] = star; // 更新本关星级

        var chapterIndex = GameRecord.GetChapterByLevel(level).id;
        while (starNumPerChapter.Count < chapterIndex)
        {
            starNumPerChapter.Add(0);
        }

        starNumPerChapter[chapterIndex - 1] += starDif; // 更新章节星级

        Reg.OnStarCountChanged.Invoke();
    }

    public int GetLevelStar(int level)
    {
        if (GameRecord.TutorialLevelCount != TutorialLevelCountInList && level > GameRecord.TutorialLevelCount)
        {
            level = level - GameRecord.TutorialLevelCount + TutorialLevelCountInList;
        }

        // Slots beyond the list read as 0.
        return level <= starNumPerLevel.Count ? starNumPerLevel[level - 1] : 0;
    }

    // 获得章节星数
    public int GetChapterStar(int chapter)
    {
        // chapter is a 1-based chapter id; chapters past the list read 0.
        return chapter <= starNumPerChapter.Count ? starNumPerChapter[chapter - 1] : 0;
    }

    /// <summary>
    /// Chapter 1's total is 3 stars per tutorial level whatever is stored; slots from 11 on map
    /// back to orders by subtracting dif, e.g. slot 13 to order 8 with 5 tutorial levels.
    /// </summary>
    public void CalcChapterAndTotalStar()
    {
        if (starNumPerChapter == null)
        {
            starNumPerChapter = new List<int>();
        }
        else
        {
            starNumPerChapter.Clear();
        }

        // 补上最后一个假教程关卡的星数
        var dif = TutorialLevelCountInList - GameRecord.TutorialLevelCount;
        starNumPerChapter.Add(3 * GameRecord.TutorialLevelCount);
        for (int i = TutorialLevelCountInList + 1; i <= starNumPerLevel.Count; ++i)
        {
            var starNum = starNumPerLevel[i - 1];
            var oldIndex = i - dif;
            var chapterIndex = GameRecord.GetChapterByLevel(oldIndex).id;
            while (starNumPerChapter.Count < chapterIndex)
            {
                starNumPerChapter.Add(0);
            }

            starNumPerChapter[chapterIndex - 1] += starNum;
        }
    }
}
