/*
 * Bridges game code to native Android classes through static JNI calls, with fallbacks for the
 * editor and other platforms. A static constructor resolves up to four Java classes once, and only
 * on Android. Most methods check that the class they need was resolved. Off Android, or after a
 * failed lookup, each call then does nothing or returns a default such as false, 0, an empty
 * string, or a path under the persistent data folder. Analytics goes through a helper class,
 * rating and logging go through a utility class, and most features go through the activity class.
 * Level arguments are converted through GameRecord before they cross the bridge.
 */
using UnityEngine;
using System;

public class PlatformUtils
{
	/// <summary>
	/// Runs once, before the first member access. The catch swallows any lookup failure, so classes
	/// assigned before the failing one stay set and the rest stay null. This is why methods below
	/// check their own handle for null.
	/// </summary>
	static PlatformUtils()
	{
		if (Application.platform == RuntimePlatform.Android) {
			try {
				activityClass = new AndroidJavaClass ("com.fortune.sim.game.cash.UnityPlayerActivity");
				androidUtility = new AndroidJavaClass ("com.fortune.sim.game.cash.util.Utility");
				analyticsHelperClass = new AndroidJavaClass ("com.fortune.sim.game.cash.analytics.AnalyticsHelper");
				levelReplaceClass = new AndroidJavaClass ("com.fortune.sim.game.cash.adbridge.LevelBridge");
			} catch  {
			}
		}
	}
	/// <summary>
	/// The Java call happens only when the helper was resolved, but the Debug.Log line runs on
	/// every platform. Events therefore still show in the editor console when nothing is sent.
	/// </summary>
	public static void ReportEvent(string category, string action, string label) {
		if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null) {
			analyticsHelperClass.CallStatic ("sendEvents", category, action, label);
		}
		Debug.Log("Analytics.SE: " + category + "," + action + "," + label);
	}
    /// <summary>
    /// Same shape as ReportEvent but through the helper's real-time method. When the caller omits
    /// label, an empty string is sent rather than null.
    /// </summary>
    public static void ReportRealTimeEvent(string category, string action, string label = "")
    {
        if (Application.platform == RuntimePlatform.Android && analyticsHelperClass != null)
        {
			analyticsHelperClass.CallStatic("sendRealTimeEvents", category, action, label);
        }
        Debug.Log("Analytics.SRE: " + category + "," + action + "," + label);
    }

    /// <summary>
    /// Each activity-bridge action like this one returns silently when the activity class was not
    /// resolved, so callers need no platform checks of their own.
    /// </summary>
    public static void ContactUs()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("sendFeedback");
	}

	public static void RateUs()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("rateUs");
	}

	/// <summary>
	/// Returns an empty string rather than null without the bridge, so callers can concatenate or
	/// compare the result directly.
	/// </summary>
	public static string GetVersionName() {
		if (activityClass == null) {
			return string.Empty;
		}
		return activityClass.CallStatic<string>("getVersionName");
	}

	public static void ShareApp()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("shareApp");
	}

	public static void ShareImage(string filePath) {
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("shareImg", filePath);
	}

	/// <summary>
	/// Every value is sent as a string. A win at level 12 with ink 40 and 3 stars sends videoPath,
	/// the GameRecord level name, "1", "40" and "3", in that order.
	/// </summary>
	public static void UploadVideo(string videoPath, int level, bool isWin, int ink, int starNum) {
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("uploadVideo", videoPath, GameRecord.GetLevelName(level), isWin ? 1.ToString() : 0.ToString(), ink.ToString(), starNum.ToString());
	}

	public static void PlayVideo(string videoPath) {
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("playVideo", videoPath);
	}

	public static string GetReferKeyword() {
		return null;
	}

	public static void RecordGameWinForRating()
	{
		// Depends on the utility class, the second lookup in the static constructor, rather than
		// on the activity class.
		if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
			androidUtility.CallStatic ("recordRatingTriggerEventTimes");
		}
	}

	public static void RecordLog(string str)
	{
		if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
			androidUtility.CallStatic("log", str);
		}
	}

	/// <summary>
	/// Returns false off Android or without the utility class. On Android the result comes straight
	/// from the native ratingUsOnTrigger call.
	/// </summary>
	public static bool ShowRatingIfNecessary()
	{
		if (Application.platform == RuntimePlatform.Android && androidUtility != null) {
			return androidUtility.CallStatic<bool>("ratingUsOnTrigger");
		}
		return false;
	}

	/// <summary>
	/// This and the following notification queries return false when the activity class is missing.
	/// The two level getters after them return 0 in that case.
	/// </summary>
	public static bool IsFromHintVideoNotify() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<bool>("isHintVideoNotify");
		}
		return false;
	}

	public static bool IsFromGamePlayNotify() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<bool>("isGamePlayNotify");
		}
		return false;
	}

	public static bool IsFromChallengeNotify() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<bool>("isChallengeNotify");
		}
		return false;
	}

	public static bool IsFromVideoLikeNotify() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<bool>("isVideoLikeNotify");
		}
		return false;
	}

	public static int GetVideoLikeNotifyDisplayLevel() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<int>("getLevelFromVideoLikeNotify");
		}
		return 0;
	}

	public static int GetRecommendLevel() {
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass.CallStatic<int>("getLevelFromGamePlayNotify");
		}
		return 0;
	}

	/// <summary>
	/// Without the bridge this falls back to Unity's persistent data folder. On Android the native
	/// side picks the directory.
	/// </summary>
	public static string GetCachedPath()
	{
		if (activityClass == null) {
			return Application.persistentDataPath;
		}
		return activityClass.CallStatic<string> ("getDataFilesDir");
	}

	/// <summary>
	/// The fallback folder is the same one GetImageSavePath uses, so without the bridge both kinds
	/// of screenshot land in one directory.
	/// </summary>
	public static string GetPassedImageSavePath()
	{
		if (activityClass == null) {
			return Application.persistentDataPath + "/StreamingAssets/ScreenShotImage";
		}
		return activityClass.CallStatic<string> ("getPassedImageSavePath");
	}

	public static string GetImageSavePath()
	{
		if (activityClass == null) {
			return Application.persistentDataPath + "/StreamingAssets/ScreenShotImage";
		}
		return activityClass.CallStatic<string>("getImageSavePath");
	}

	public static string GetVideoSavePath() 
	{
		if (activityClass == null) {
			return Application.persistentDataPath + "/StreamingAssets/Video";
		}
		return activityClass.CallStatic<string>("getVideoSavePath");
	}

	/// <summary>
	/// Unlike the save-path getters there is no local fallback here: the result is an empty string
	/// without the bridge.
	/// </summary>
	public static string GetImageCachePath()
	{
		if (activityClass == null) {
			return string.Empty;
		}
		return activityClass.CallStatic<string>("getImageCachePath");
	}

	public static void DownloadScreenshotFile(string realLevelIdList) 
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("downloadScreenshotFile", realLevelIdList);
	}

	/// <summary>
	/// Defaults to false, so recording is treated as unavailable wherever the native check cannot
	/// run.
	/// </summary>
	public static bool IsDeviceEnableRecord()
	{
		if (activityClass == null) {
			return false;
		}
		return activityClass. CallStatic<bool>("isEnableRecord");
	}

	/// <summary>
	/// Falls back to a direct file-system check, so the result still reflects the disk outside
	/// Android.
	/// </summary>
	public static bool IsFileExist(string path)
	{
		if (activityClass == null) {
			return System.IO.File.Exists (path);
		}
		return activityClass.CallStatic<bool>("isFileExist", path);
	}

	public static void ClearVideoCacheFile()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("clearVideoCacheFile");
	}

	public static void RecordAppEvent(string name)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("logEvent", name);
	}

	/// <summary>
	/// Sends the display level derived from GameRecord.CurrentLevel, not the raw CurrentLevel
	/// value.
	/// </summary>
	public static void RecordCurLevelFailureTimes()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordCurLevelFailureTimes", GameRecord.GetDisplayLevel(GameRecord.CurrentLevel));
	}

	public static void RecordLastPlayChalllengeTime()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordLastPlayChalllengeTime");
	}

	public static void RecordVideoViewCount(int id)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordVideoViewCount", id);
	}

	public static int GetCurLevelFailureTimes()
	{
		if (activityClass == null) {
			return 0;
		}
		return activityClass.CallStatic<int> ("getCurLevelFailureTimes");
	}

	public static void ResetCurLevelRetryTimes()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic("resetCurLevelRetryTimes");
	}

	public static void RecordOpenChallenge()
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordOpenChallenge");
	}

	public static bool IsOpenChallenge()
	{
		if (activityClass == null) {
			return false;
		}
		return activityClass.CallStatic<bool> ("isOpenChallenge");
	}

	public static void RecordMaxPassedLevel(int level)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordMaxPassedLevel", level);
	}

	public static void RecordNone3StarPassedLevel(string levelList)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordNone3StarPassedLevel", levelList);
	}

	public static int GetNone3StarPassedLevel()
	{
		if (activityClass == null) {
			return 0;
		}
		return activityClass.CallStatic<int> ("getNone3StarPassedLevel");
	}

	public static void RecordPassedLevelInfos(string info)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordPassedLevelInfos", info);
	}

	public static void RecordLastFiveRealIds(string ids)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordLastPassedFiveLevelIds", ids);
	}

	public static void RecordMaxLevelCount(int count)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("recordMaxLevelCount", count);
	}

	/// <summary>
	/// Defaults to true without the bridge. The other boolean queries in this class default to
	/// false.
	/// </summary>
	public static bool IsNotificationOn()
	{
		if (activityClass == null) {
			return true;
		}
		return activityClass.CallStatic<bool>("isNotificationOn");
	}

	/// <summary>
	/// The flag crosses the bridge as the int 1 or 0, not as a bool.
	/// </summary>
	public static void SetIsNotificationOn(bool on)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("setIsNotificationOn", on? 1 : 0);
	}

	/// <summary>
	/// Without the bridge the user counts as not ad-free.
	/// </summary>
	public static bool IsAdFreeUser()
	{
		if (activityClass == null) {
			return false;
		}
		return activityClass.CallStatic<bool> ("getRemoveAdsUnlocked");
	}

	public static int getLoginRewardStar()
	{
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			return activityClass. CallStatic<int> ("getLoginRewardStars");
		}
		return 0;
	}

	public static void recordLoginRewardShown()
	{
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			activityClass. CallStatic ("recordWelcomeBack");
		}
	}

	public static void SetPassAllChallengeLevel()
	{
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			activityClass.CallStatic ("setPassAllChallengeLevel", 1);
		}
	}

	public static int GetBuildNumber()
	{
		return buildNumber;
	}

	public static string GetAppName()
	{
		if (activityClass == null) {
			return "HelloStar";
		}
		return activityClass.CallStatic<string>("getAppName");
	}

	/// <summary>
	/// Packs eight string arguments in a fixed positional order. For example, isShowLocalVideo
	/// true, isWin false and ink 25 produce "1", level name, display level, "0", imgPath,
	/// videoPath, "25" and the real level id. Every value is a string, so swapping two positions
	/// would not be caught at compile time.
	/// </summary>
	public static void ShowGameCenter(bool isShowLocalVideo, int level, bool isWin, string imgPath, string videoPath, int ink)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("showSheet", isShowLocalVideo? 1.ToString() : 0.ToString(), GameRecord.GetLevelName(level), GameRecord.GetDisplayLevel(level).ToString(), isWin? 1.ToString() : 0.ToString(), imgPath, videoPath, ink.ToString(), GameRecord.GetRealLevelId(level).ToString());
	}

	public static void DeleteSharedVideoFile(string videoPath) 
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("deleteVideo", videoPath);
	}

	public static void BuyInk(string sku) 
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("buyInk", sku);
	}

	public static void PayRemoveAds() 
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("payRemoveAds");
	}

	public static string GetTopPlayListString(int level)
	{
		if (activityClass == null) {
			return string.Empty;
		}
		return activityClass.CallStatic<string> ("getTopPlayList", level);
	}

	/// <summary>
	/// Shorthand for a non-forced request: it passes isForce 0, which reaches Java as the string
	/// "0".
	/// </summary>
	public static string getConfigString()
	{
		return getConfigString (0);
	}

	/// <summary>
	/// Returns null, not an empty string, when the bridge is missing, so callers must null-check.
	/// The argument list is ten empty strings followed by isForce as a string.
	/// </summary>
	public static string getConfigString(int isForce)
	{
		if (activityClass == null) {
			return null;
		}
		return activityClass.CallStatic<string> ("getConfigString", string.Empty, string.Empty, string.Empty, string.Empty,
			string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, isForce.ToString ());
	}

	/// <summary>
	/// Calls the same Java method name as RecordAppEvent but with three arguments; JNI selects the
	/// method by signature. This one also requires the Android platform check.
	/// </summary>
	public static void logEvent(string eventStr, string key, string value)
	{
		if (Application.platform == RuntimePlatform.Android && activityClass != null) {
			activityClass.CallStatic ("logEvent", eventStr, key, value);
		}
	}

	public static void showToastAndroid(string msg)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("showToast", msg);
	}

	public static void Logcat(string msg)
	{
		if (activityClass == null) {
			return;
		}
		activityClass.CallStatic ("logcat", msg);
	}

	/// <summary>
	/// Delegates to showToastAndroid with a fixed message, so it does nothing without the bridge.
	/// </summary>
	public static void showToastNoAds()
	{
		showToastAndroid ("Ads not ready!");
	}


	/// <summary>
	/// Each handle is null off Android, or when its own lookup or an earlier one threw in the
	/// static constructor.
	/// </summary>
	private static AndroidJavaClass activityClass;
	private static AndroidJavaClass androidUtility;
	private static AndroidJavaClass analyticsHelperClass;
	private static AndroidJavaClass levelReplaceClass;
	private static int buildNumber;
	    public const String ABT_LEVEL_HIDE_LETTER = "123";
}
