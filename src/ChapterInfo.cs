/*
 * Describes one main-mode chapter parsed from JSON: its level ids, the star threshold for
 * unlocking the next chapter, and the global level number where it starts, which the caller
 * supplies. The display name, stars and pass and lock state are computed on every read from
 * GameRecord's saved stars and highest passed level. IsLocked asks the chapter holding the level
 * just before this one whether it is passed, which links each chapter to the one before it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class ChapterInfo
{
    public int id;
    private string name = "";
    public int unlockNextChapterStarNum;
    public List<int> levels;//该章所有默认主题的关卡
    public int startLevel;//该章开始的关卡(默认主题关卡)

    public ChapterInfo(JSONNode jsonNode, int start)
    {
        id = jsonNode["id"].AsInt;
        name = jsonNode["name"].Value;
        unlockNextChapterStarNum = jsonNode["unlock_next_condition"].AsInt;
        startLevel = start;
        levels = new List<int>();
        foreach (JSONNode node in jsonNode["levels"].AsArray)
        {
            levels.Add(node.AsInt);
        }
    }

    public string Name
    {
        get
        {
            // Id 1 shows the tutorial text and later ids are renumbered down by one, so chapter id
            // 3 reads as chapter 2.
            if (id == 1)
            {
                return LocalizedText.Text("tutorial");
            }
            return LocalizedText.Text("chapter") + " " + (id - 1);
        }
    }

    public int Star
    {
        get
        {
            return GameRecord.StarInfo.GetChapterStar(id);
        }
    }

    public bool IsTutorial
    {
        get
        {
            // Compares the JSON name with the exact text Tutorial, independently of the id check
            // in Name.
            return "Tutorial".Equals(name);
        }
    }

    public int LevelCount
    {
        get { return levels.Count; }
    }

    public int StartLevelId
    {
        get { return levels[0]; }
    }

    public int UnlockNextChapterStarNum
    {
        get { return unlockNextChapterStarNum; }
    }

    public string GetStarInfoText()
    {
        // The total counts three stars per level: a chapter of 8 levels shows x/24.
        return string.Format("{0}/{1}", Star, LevelCount * 3);
    }

    public bool IsPassed
    {
        get
        {
            if (IsTutorial)
            {
                return true;
            }
            // A chapter below the highest unlocked one counts as passed. Otherwise its last global
            // level must be passed and its stars must reach the unlock threshold.
            if (id < GameRecord.StarInfo.maxUnlockedChapter)
            {
                return true;
            }
            if ((startLevel + LevelCount - 1 <= GameRecord.MaxPassedLevel) && (GameRecord.StarInfo.GetChapterStar(id) >= unlockNextChapterStarNum))
            {
                return true;
            }
            return false;
        }
    }

    public bool IsLocked
    {
        get
        {
            if (IsTutorial)
            {
                return false;
            }
            // Chapter 1 and chapters up to the highest unlocked one are open; any other chapter
            // stays locked until the chapter holding level startLevel - 1 is passed.
            return id > GameRecord.StarInfo.maxUnlockedChapter && id > 1 && !(GameRecord.GetChapterByLevel(startLevel - 1).IsPassed);
        }
    }

    //获取该章节的最后一关
    public int GetLastLevel()
    {
        return startLevel + LevelCount - 1;
    }

    //获得本章节已通关关卡数
    public int GetPassLevelOfThisChapter()
    {
        int num = 0;
        StarInfos starInfo = GameRecord.StarInfo;
        // Walks the global level numbers from startLevel to the last level and counts those with
        // at least one star: startLevel 11 with 10 levels checks 11 to 20.
        for (int i = startLevel; i <= GetLastLevel(); i++)
        {
            if (starInfo.GetLevelStar(i) > 0)
            {
                num++;
            }
        }
        return num;
    }

}
