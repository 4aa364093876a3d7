/*
 * A lazily created single instance loads a level's guide prefab from Resources by its real level
 * id, e.g. Prefabs/Guides/Guide_7.
 */
using UnityEngine;

public class LevelGuideManager
{
    public GameObject GetLevelPrefab(int level)
    {
        // Levels at or below MaxPassedLevel get null and no guide, as do levels with no matching
        // prefab.
        if (level <= GameRecord.MaxPassedLevel)
        {
            return null;
        }
        int realIndex = GameRecord.GetRealLevelId(level);
        var prefabName = "Prefabs/Guides/Guide_" + realIndex;
        return Resources.Load<GameObject>(prefabName);
    }

    private static LevelGuideManager instance = null;

    public static LevelGuideManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelGuideManager();
            }
            return instance;
        }
    }
}
