/*
 * Keeps play statistics for one level at a time: ink used, retries, fails, wins, hint uses, and a
 * randomised retry interval that decides when a hint offer is due. Every Record method compares
 * its level with currentLevel and, when they differ, clears all counters before counting, so the
 * previous level's data is lost. The Get methods return stored values only for currentLevel and a
 * default for any other level. One lazily created shared instance is reached through Instance.
 */
using UnityEngine;

public class UserBehaviour {

    private static UserBehaviour instance = null;

    public static UserBehaviour Instance {
        get {
            if (instance == null) {
                instance = new UserBehaviour();
            }
            return instance;
        }
    }

    private int currentLevel;
    private int currentConsumedInk;
    private int retryCount;

    private int failCount;
    private int useHintCount;
    private int passCount;
    private int passTotalInk;

    /// <summary>
    /// Counts retries since the hint prompt was last hidden. It resets when RecordFloatHintShow
    /// gets false or the level changes, and wins do not advance it.
    /// </summary>
    private int retryCountForShowHint;
    private int curLevelRetryIntervalForShowHint;

    private bool isFloatHintShow;

    public void RecordFloatHintShow(bool isFloatHintShow) {
        this.isFloatHintShow = isFloatHintShow;
        // Hiding the prompt restarts the retry count toward the next one.
        if(!this.isFloatHintShow) {
            retryCountForShowHint = 0;
        }
    }

    public bool IsFloatHintShow() {
        return isFloatHintShow;
    }

    public int GetRandomRetryIntervalForShowHint(int level) {
        // A value of 0 means not yet drawn. Once set, the value is reused and the level argument
        // is ignored until a Record call for a new level redraws it.
        if(curLevelRetryIntervalForShowHint == 0) {
            curLevelRetryIntervalForShowHint = GetShowHintInterval(GameRecord.GetDisplayLevel(level));
        }
        return curLevelRetryIntervalForShowHint;
    }

    private int GetShowHintInterval(int level) {
        int retryIntervalForShowHint = GetRandomCount(3, 4);
        // Unity's int Random.Range excludes max. So display level 30 or more gives 3–4 with at
        // most 1000 coins, or 4–5 with more; lower levels give 2–3.
        if(level >= 30) {
            if(GameRecord.CoinsVolume <= 1000) {
                retryIntervalForShowHint = GetRandomCount(3, 5);
            } else {
                retryIntervalForShowHint = GetRandomCount(4, 6);
            }
        } else {
            retryIntervalForShowHint = GetRandomCount(2, 4);
        }
        return retryIntervalForShowHint;
    }
    private int GetRandomCount(int min, int max) {
        return UnityEngine.Random.Range(min, max);
    }

    public void RecordUnfinishedLevel(int level, int ink) {
        // A record for a new level clears all counters and draws a fresh hint interval for that
        // level.
        if (level != currentLevel) {
            currentConsumedInk = 0;
            retryCountForShowHint = 0;
            retryCount = 0;
            failCount = 0;
            useHintCount = 0;
            passCount = 0;
            passTotalInk = 0;

            curLevelRetryIntervalForShowHint = GetShowHintInterval(GameRecord.GetDisplayLevel(level));
        }
        currentLevel = level;
        currentConsumedInk += ink;
        // Counts as a retry but not as a fail.
        retryCount++;
        retryCountForShowHint++;
    }

    public void RecordFailLevel(int level, int ink) {
        if (level != currentLevel) {
            currentConsumedInk = 0;
            retryCount = 0;
            retryCountForShowHint = 0;
            failCount = 0;
            useHintCount = 0;
            passCount = 0;
            passTotalInk = 0;
            curLevelRetryIntervalForShowHint = GetShowHintInterval(GameRecord.GetDisplayLevel(level));
        }
        currentLevel = level;
        failCount++;
        retryCount++;
        retryCountForShowHint++;
        currentConsumedInk += ink;
    }

    public void RecordWinLevel(int level, int ink) {
        if (level != currentLevel) {
            currentConsumedInk = 0;
            retryCount = 0;
            retryCountForShowHint = 0;
            failCount = 0;
            useHintCount = 0;
            passCount = 0;
            passTotalInk = 0;
            curLevelRetryIntervalForShowHint = GetShowHintInterval(GameRecord.GetDisplayLevel(level));
        }
        currentLevel = level;
        // A win adds to retries, ink and pass totals but leaves retryCountForShowHint unchanged.
        retryCount++;
        currentConsumedInk += ink;

        passCount ++;
        passTotalInk += ink;
    }

    public void RecordUseHint(int level) {
        // Same reset as the other Record methods, but the hint interval is left as it was.
        if (level != currentLevel) {
            currentConsumedInk = 0;
            retryCount = 0;
            retryCountForShowHint = 0;
            failCount = 0;
            useHintCount = 0;
            passCount = 0;
            passTotalInk = 0;
        }
        currentLevel = level;
        useHintCount ++;
    }

    //墨水量改为计算总消耗量
    public int GetTotalConsumedInk(int level) {
        if (currentLevel != level) {
            // Ink totals from an earlier level are already cleared, so any level other than
            // currentLevel reads as 0.
            return 0;
        }
        else
            return currentConsumedInk;
    }

    //正常重试或者跳关，都会记录retryCount
    public int GetRetryCount(int level) {
        if (currentLevel != level) {
            // Unlike the other getters, an unknown level yields 1 rather than 0.
            return 1;
        }
        else
            return retryCount;
    }

    public int GetRetryCountForShowHint(int level) {
        if(currentLevel != level) {
            return 0;
        }
        return retryCountForShowHint;
    }

    public int GetUseHintCount(int level) {
        if (currentLevel != level) {
            return 0;
        }
        else
            return useHintCount;
    }

    public int GetFailCount(int level) {
        if (currentLevel != level) {
            return 0;
        }
        else
            return failCount;
    }

    public int GetPassCount(int level) {
        if (currentLevel != level) {
            return 0;
        }
        else
            return passCount;
    }

    public int GetPassTotalInk(int level) {
        if (currentLevel != level) {
            return 0;
        }
        else
            return passTotalInk;
    }
}
