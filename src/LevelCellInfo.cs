/*
 * Describes one level by its number only; stars, passed and locked are read from GameRecord on
 * every access, so copies never go stale.
 */
using UnityEngine;

public struct LevelCellInfo
{
    public int Star
    {
        get
        {
            return GameRecord.StarInfo.GetLevelStar(Level);
        }
    }

    public int Level { get; set; }

    public bool IsPassed
    {
        get
        {
            return Level <= GameRecord.MaxPassedLevel;
        }
    }

    public bool IsLocked
    {
        get
        {
            // Locked means beyond MaxAvailableLevel, e.g. level 12 when the maximum is 10.
            return Level > GameRecord.MaxAvailableLevel;
        }
    }
}
