/*
 * Reads tunable numbers from the platform's JSON config string. Each getter parses the whole
 * string again, looks up one top-level section and reads a field from it. A hard-coded default is
 * returned only when that section lookup gives null. Empty config or a parse exception makes every
 * getter use its defaults.
 */
using SimpleJSON;

public class ConfigController
{
    public static JSONNode GetServerTrigger(string key)
    {
        return GetTrigger(key);
    }
    public static JSONNode GetTrigger(string key)
    {
        JSONNode json = null;
        var configString = PlatformUtils.getConfigString();
        // An empty config returns null; parse exceptions are swallowed, and if JSON.Parse throws,
        // json is still null.
        try
        {
            if (string.IsNullOrEmpty(configString))
            {
                return null;
            }
            json = JSON.Parse(configString);
            json = json[key];
        } catch
        {

        }
        return json;
    }
    public static int GetFreeWatchCommunityLevel()
    {
        // Once the section exists, its field is read without a further check.
        var json = GetTrigger("community");
        if (json != null)
        {
            return json["freeWatchLevel"].AsInt;
        }
        return 20;
    }
    // 加载沒有game over的广告等待界面的间隔时间
    public static int GetContinuePageShowInterval()
    {
        var json = GetTrigger("continue_page");
        if (json != null)
        {
            return json["interval"].AsInt;
        }
        return 2;
    }
    // 加载沒有game over的广告等待界面的开始关
    public static int GetContinuePageBeginLevel()
    {
        var json = GetTrigger("continue_page");
        if (json != null)
        {
            return json["beginLevel"].AsInt;
        }
        return 10;
    }
    public static int GetInterstialLevelTimes()
    {
        // The "interstial" section feeds several getters, each reading a different field.
        var json = GetTrigger("interstial");
        if (json != null)
        {
            return json["level_times"].AsInt;
        }
        return 3;
    }
    public static int GetChallengeInterstialLevelTimes ()
    {
        var json = GetTrigger ("interstial");
        if (json != null) {
            return json["challenge_retry_times"].AsInt;
        }
        return 10;
    }
    public static float[] GetInterstialTimesMultiple()
    {
        // Defaults are replaced one by one by the config array, and items past the fourth are
        // ignored. A config of [500, 3] gives {500, 3, 1, 1}.
        var list = new float[] { 1000, 2, 1, 1};
        var json = GetTrigger("interstial");
        if (json != null)
        {
            var jsonArray = json["multiple"].AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                if (i >= list.Length)
                    break;
                list[i] = jsonArray[i];
            }
        }
        return list;
    }
    public static bool IsRetryShowInterstialAd ()
    {
        var json = GetTrigger ("interstial");
        if (json != null)
        {
            // Only the integer 1 counts as true.
            return json["isRetryShowAd"].AsInt == 1;
        }
        return false;
    }
    // "retryShowAdChapter": 从chapter多少开始，natting是3
    public static int GetChapterOnRetryShowInterstialAd()
    {
        var json = GetTrigger("interstial");
        if (json!= null)
        {
            return json["retryShowAdChapter"].AsInt;
        }
        return 3;
    }
    // 水墨初始值, default is 5000
    public static int GetInitInkVolume()
    {
        var json = GetTrigger("ink");
        if (json != null)
        {
            return json["init"].AsInt;
        }
        return 5000;
    }
    public static int GetInkVolumeLeftForSupply()
    {
        // This is read from the same "ink" section as the initial volume, with a default of 2500.
        var json = GetTrigger("ink");
        if (json != null)
        {
            return json["supply"].AsInt;
        }
        return 2500;
    }
    public static float[] GetWinPageRewardParam()
    {
        // Unlike the other getters, each of the three fields is replaced only when it exists. A
        // section with only max_multiple 2 gives {500, 2, 1.1}.
        var list = new float[] { 500f, 1.5f, 1.1f };
        var json = GetTrigger("winpage");
        if (json != null)
        {
            if (json["max_reward"] != null)
            {
                list[0] = json["max_reward"].AsFloat;
            }
            if (json["max_multiple"] != null)
            {
                list[1] = json["max_multiple"].AsFloat;
            }
            if (json["min_multiple"] != null)
            {
                list[2] = json["min_multiple"].AsFloat;
            }
            return list;
        }
        return list;
    }
}
