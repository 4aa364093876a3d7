using UnityEngine;

/// <summary>
/// PlayerPrefs with bools (stored as 1/0) and the game's one-time flags. The flag setters save at
/// once; the plain setters wait for Save.
/// </summary>
public static class CPlayerPrefs
{
    private const int NO_ADS_SECONDS_PER_ADD = 5 * 60;

    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static void SetFlag(string key, bool value)
    {
        SetBool(key, value);
        PlayerPrefs.Save();
    }

    public static bool EverShowEraserGuide()
    {
        return GetBool(PrefKeys.PREF_KEY_EVER_SHOW_ERASER_GUIDE, false);
    }

    public static void SetShowEraserGuide(bool shown)
    {
        SetFlag(PrefKeys.PREF_KEY_EVER_SHOW_ERASER_GUIDE, shown);
    }

    /// <summary>
    /// True until the challenge list has been opened once.
    /// </summary>
    public static bool IsChallengeNewChange()
    {
        return GetBool(PrefKeys.PREF_KEY_CHALLENGE_NEW_BADGE, true);
    }

    public static void SetChallengeNewChangeRead()
    {
        SetFlag(PrefKeys.PREF_KEY_CHALLENGE_NEW_BADGE, false);
    }

    public static bool IsFirstTimePlay()
    {
        return GetBool(PrefKeys.PREF_KEY_IS_FIRST_PLAY, true);
    }

    public static void SetFirstTimePlay(bool isFirst)
    {
        SetFlag(PrefKeys.PREF_KEY_IS_FIRST_PLAY, isFirst);
    }

    public static void SetUsedHint(bool used)
    {
        SetFlag(PrefKeys.PREF_KEY_EVER_USED_HINT, used);
    }

    public static bool IsFirstOpenShop()
    {
        return GetBool(PrefKeys.PREF_KEY_IS_FIRST_OPEN_SHOP, true);
    }

    public static void SetFirstTimeOpenShop(bool isFirst)
    {
        SetFlag(PrefKeys.PREF_KEY_IS_FIRST_OPEN_SHOP, isFirst);
    }

    public static bool IsNoAdsFirstTime()
    {
        return GetBool(PrefKeys.PREF_KEY_NO_ADS_FIRST_TIME, true);
    }

    public static void SetNoAdsFirstTime(bool isFirst)
    {
        SetFlag(PrefKeys.PREF_KEY_NO_ADS_FIRST_TIME, isFirst);
    }

    /// <summary>
    /// Adds 5 minutes without ads, counted from the current end time or from now when it has
    /// passed. The end time is stored in unix seconds.
    /// </summary>
    public static void AddNoAdsEndTime()
    {
        int endTime = System.Math.Max(Utils.TimeUtil.GetCurentUnixTimeStamp(), PlayerPrefs.GetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, 0));
        PlayerPrefs.SetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, endTime + NO_ADS_SECONDS_PER_ADD);
        PlayerPrefs.Save();
    }

    public static bool IsInNoAdsTime()
    {
        return Utils.TimeUtil.GetCurentUnixTimeStamp() < PlayerPrefs.GetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, 0);
    }

    /// <summary>
    /// The time left without ads as "mm:ss"; "00:00" when none is left.
    /// </summary>
    public static string GetNoAdsTimeLeft()
    {
        int secondsLeft = System.Math.Max(0, PlayerPrefs.GetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, 0) - Utils.TimeUtil.GetCurentUnixTimeStamp());
        return string.Format("{0:D2}:{1:D2}", secondsLeft / 60, secondsLeft % 60);
    }
}
