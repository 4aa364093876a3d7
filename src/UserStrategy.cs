/*
 * Gathers the game's player-facing rules into static methods: launch counting, a daily
 * community-visit quota, a hint-hand cooldown, which buttons, guides and banners appear, when
 * interstitial ads and the continue page show, and reporting of level progress. Lasting values
 * live in PlayerPrefs and CPlayerPrefs. Session retry counters live on GameRecord fields, which
 * the Record methods raise and the IsShow methods compare against ConfigController thresholds. The
 * static constructor calls Launch on first use of the type. Level reports leave through
 * PlatformUtils as JSON strings.
 */
using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Utils;

public class UserStrategy
{
    /// <summary>
    /// Number of non-tutorial levels that must be passed before IsChallengeUnlocked returns true.
    /// </summary>
    private const int CHALLENGE_UNLOCKED_LEVLES = 10;

    /// <summary>
    /// Launch count including the current launch; it is written only by Launch.
    /// </summary>
    static int launchCount;

    const string PREF_KEY_LAUNCH_COUNT = "us_launch_count";
    const string PREF_KEY_FIRST_LAUNCH_TIME = "us_first_launch_time";
    const string PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE = "first_load_screenshot_image";
    const string PREF_KEY_VISIT_COMMUNITY_COUNT = "us_visit_community_count";
    const string PREF_KEY_VISIT_COMMUNITY_TIME = "us_visit_community_time";
    const string PREF_KEY_SHOW_HINT_GUIDE_TIME = "us_show_hint_guide_time";
    
    /// <summary>
    /// Counts a launch the first time any member is touched; Launch is public, and each further
    /// call adds another launch.
    /// </summary>
    static UserStrategy() {
        Launch();
	}


	/// <summary>
	/// True when no count had been saved before, because Launch then stores 1.
	/// </summary>
	public static bool IsFirstLaunch() {
		return launchCount <= 1;
	}
    
	public static void Launch() {
		// A missing key reads as 0, so the first launch yields 1.
		launchCount = PlayerPrefs.GetInt(PREF_KEY_LAUNCH_COUNT) + 1;
		if (launchCount == 1) {
			// Ticks are saved as a string because PlayerPrefs has no setter for a long.
			PlayerPrefs.SetString(PREF_KEY_FIRST_LAUNCH_TIME, DateTime.Now.Ticks.ToString());
		}
		PlayerPrefs.SetInt(PREF_KEY_LAUNCH_COUNT, launchCount);
		PlayerPrefs.Save();
	}

	public static DateTime GetFirstLaunchTime() {
		string ticksStr = PlayerPrefs.GetString(PREF_KEY_FIRST_LAUNCH_TIME);
		if (string.IsNullOrEmpty(ticksStr)) {
			// With no saved time it returns the current moment, so the time elapsed since first
			// launch reads as about zero.
			return DateTime.Now;
		}
		// Parses the ticks string that Launch wrote.
		long ticks = Convert.ToInt64(ticksStr);
		return new DateTime(ticks);
    }

    #region free ink record
    public static void SetFreeInkGot(bool isGot) {
        // Kept in CPlayerPrefs, apart from the PlayerPrefs keys above; 1 means the free ink was
        // collected.
        CPlayerPrefs.SetInt("free_ink", isGot ? 1 : 0);
    }

    public static bool IsFreeInkGot() {
        return CPlayerPrefs.GetInt("free_ink", 0) == 1;
    }

    public static void RecordUseGiftInkCount() {
        // The counter only grows; nothing here resets it.
        int curCount = CPlayerPrefs.GetInt("use_gift_ink_count", 0);
        curCount++;
        CPlayerPrefs.SetInt("use_gift_ink_count", curCount);
    }

    public static void RecordLastAddGiftInkTime()
    {
        // Saves a Unix timestamp in seconds as an int.
        CPlayerPrefs.SetInt("last_get_gift_ink_time", Utils.TimeUtil.GetCurentUnixTimeStamp());
    }
    #endregion

    public static bool IsChallengeUnlocked() {
        // Tutorial levels are left out: with MaxPassedLevel 15 and 5 tutorial levels the result is
        // 10, which unlocks challenge mode.
        return GameRecord.MaxPassedLevel - GameRecord.TutorialLevelCount >= CHALLENGE_UNLOCKED_LEVLES;
    }

    public static int GetRemainingVisitCommunityCount() {
		int REMAINING_MAX_COUNT = 3;
		int visitCount = PlayerPrefs.GetInt(PREF_KEY_VISIT_COMMUNITY_COUNT, 0);
		if (PlayerPrefs.HasKey(PREF_KEY_VISIT_COMMUNITY_TIME)) {
			int lastVisitTime = PlayerPrefs.GetInt(PREF_KEY_VISIT_COMMUNITY_TIME);
			int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
			// When the current time counts as later than the last visit, the saved count is
			// treated as zero without being written; VisitCommunity does the real reset.
			if (Utils.TimeUtil.IsLater(curTime, lastVisitTime)) {
				visitCount = 0;
			}
		}			
		// Two visits leave 1; three or more leave 0, so the result is never negative.
		return visitCount >= REMAINING_MAX_COUNT ? 0 : REMAINING_MAX_COUNT - visitCount;
	}
	
	public static void VisitCommunity() {
		int curTime = Utils.TimeUtil.GetCurentUnixTimeStamp();
		// The first visit of a later day counts from zero again.
		if (PlayerPrefs.HasKey(PREF_KEY_VISIT_COMMUNITY_TIME) && Utils.TimeUtil.IsLater(curTime, PlayerPrefs.GetInt(PREF_KEY_VISIT_COMMUNITY_TIME))) {
			PlayerPrefs.SetInt(PREF_KEY_VISIT_COMMUNITY_COUNT, 0);
		}
		// The timestamp is updated only after the reset check, because that check must compare
		// against the previous visit.
		PlayerPrefs.SetInt(PREF_KEY_VISIT_COMMUNITY_TIME, curTime);
		int visitCount = PlayerPrefs.GetInt(PREF_KEY_VISIT_COMMUNITY_COUNT, 0);
		// The count has no cap here; GetRemainingVisitCommunityCount clamps it.
		PlayerPrefs.SetInt(PREF_KEY_VISIT_COMMUNITY_COUNT, visitCount + 1);
		PlayerPrefs.Save();
	}

    public static int CalculateAnimCoins(int coins) {
        // Integer division clamped to 3..20: 40 coins gives 0, raised to 3; 500 gives 10; 2000
        // gives 40, lowered to 20.
        return Mathf.Max(Mathf.Min(coins / 50, 20), 3);
    }

    public static bool IsFirstLoadScreenImage() {
        // A missing key or 0 means not loaded yet; RecordIsNotFirstLoadScreenImage writes 1.
        return PlayerPrefs.GetInt(PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE, 0) == 0;
    }

    public static void RecordIsNotFirstLoadScreenImage() {
        PlayerPrefs.SetInt(PREF_KEY_FIRST_LOAD_SCREENSHOT_IMAGE, 1);
        PlayerPrefs.Save();
    }

    public static int GetChallengeCoinReward(int levelInChapter) {
        int result = 0;
        // Position 1 and any value outside 1..5 give 0.
        switch (levelInChapter)
        {
            case 1:
                result = 0;
                break;
            case 2:
                result = 6;
                break;
            case 3:
                result = 12;
                break;
            case 4:
                result = 20;
                break;
            case 5:
                result = 30;
                break;
        }
        return result;
    }

    public static bool IsTutorialLevel(int level)
    {
        // Matches on the real level id, not on the passed index.
        int realLevel = GameRecord.GetRealLevelId(level);
        if (realLevel == 141 || realLevel == 142 || realLevel == 143 || realLevel == 41 || realLevel == 51)
        {
            return true;
        }
        return false;
    }

    public static bool ShouldShowHintHand(int level)
    {
		// Levels shown below 2 never get the hint hand.
		if (GameRecord.GetDisplayLevel(level) < 2) {
			return false;
		}
		int realLevel = GameRecord.GetRealLevelId(level);
        // The same fixed ids as IsTutorialLevel are excluded.
        if (realLevel == 141 || realLevel == 142 || realLevel == 143 || realLevel == 41 || realLevel == 51)
        {
            return false;
        }
        // This compares the raw index, not the display level.
        if (level > 30)
        {
            return false;
        }
        if (!PlayerPrefs.HasKey(PREF_KEY_SHOW_HINT_GUIDE_TIME))
        {
            return true;
        }
        int timeStamp = PlayerPrefs.GetInt(PREF_KEY_SHOW_HINT_GUIDE_TIME);
        DateTime time = Utils.TimeUtil.UnixTimeStampToDateTime(timeStamp);
        // Five-minute cooldown after SetHintHandShown: if shown at 10:00, it returns false until
        // 10:05.
        if ((DateTime.Now - time).TotalMinutes >= 5)
        {
            return true;
        }
        return false;
    }

    public static void SetHintHandShown()
    {
        int timeStamp = Utils.TimeUtil.GetCurentUnixTimeStamp();
		PlayerPrefs.SetInt(PREF_KEY_SHOW_HINT_GUIDE_TIME, timeStamp);
		PlayerPrefs.Save();
    }

	public static bool ShouldShowCommunity()
	{
		// These three button checks share the same gate: not challenge mode and not a GameRecord
		// tutorial level. Only the display-level threshold differs: community above 6, hint above
		// 1, free coin from 5.
		return !SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel
			(GameRecord.CurrentLevel) && GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) > 6;
	}

    public static bool ShouldShowLevelHintBtn() {
		return !SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel
			(GameRecord.CurrentLevel) && GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) > 1;
	}

	public static bool ShouldShowFreeCoinBtn(){
		return !SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel
				(GameRecord.CurrentLevel) && GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) >= 5;
	}

   public static bool ShouldShowFreeCoinBtnGuide()
    {
        // Constant false, so this guide never shows.
        return false;
    }

    public static bool ShouldShowShopGuide() {
        return false;
    }

    public static bool ShouldShowEraserGuide() {
        // Shown only in challenge mode, and only until CPlayerPrefs reports that the eraser guide
        // has been shown.
        return SceneNavigator.mIsChallenge && CPlayerPrefs.EverShowEraserGuide() == false;
    }

    /// <summary>
    /// The arcade-mode banner shows on a level not yet passed.
    /// </summary>
    public static bool ShouldShowNewChapterInfo() {
        return GameRecord.CurrentLevel > GameRecord.MaxPassedLevel;
    }

    /// <summary>
    /// The new challenge chapter banner shows on the first level of a chapter.
    /// </summary>
    public static bool ShouldShowNewChallengeInfo() {
        return ChallengeInfos.Instance.IsCurrentLevelChapterStart();
    }


    public static void RecordRetryTimes() {
        if (!SceneNavigator.mIsChallenge)
        {
            // The chapter index is id minus 1; retries count from index 1, matching
            // IsShowInterstialAd, which returns false at index 0.
            if (GameRecord.CurrentChapter.id - 1 >= 1)
            {
                GameRecord.retryCount++;
            }
            if (!GameRecord.IsTutorialLevel(GameRecord.CurrentLevel))
            {
                // Keeps the last non-tutorial level that was retried.
                GameRecord.retryLevel = GameRecord.CurrentLevel;
            }
        }
    }

    public static void RecordChallengeRetryTimes()
    {
        if (SceneNavigator.mIsChallenge)
        {
            GameRecord.ChallengeRetryCount++;
        }
    }

    public static bool IsLoadInterstialAd() {
        if (SceneNavigator.mIsChallenge) {
            return false;
        }

        // Ad loading starts from display level 6.
        return GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) > 5;
    }

    public static bool IsShowInterstialAd()
    {
        if (SceneNavigator.mIsChallenge)
        {
            return false;
        }

        // Index 0 never shows an ad. Indexes 1 to 3 use multiplier slots 0 to 2, and index 4 or
        // above shares slot 3. With a multiplier of 1.5 and level times of 4, the ad shows once
        // retryCount reaches 6.
        int pickedChapterIndex = GameRecord.CurrentChapter.id - 1;
        if (pickedChapterIndex <= 0) {
            return false;
        }

        float[] multipleTimes = ConfigController.GetInterstialTimesMultiple();
        if (pickedChapterIndex == 1)
        {
            return GameRecord.retryCount >= multipleTimes[0] * ConfigController.GetInterstialLevelTimes();
        }
        else if (pickedChapterIndex == 2)
        {
            return GameRecord.retryCount >= multipleTimes[1] * ConfigController.GetInterstialLevelTimes();
        }
        else if (pickedChapterIndex == 3)
        {
            return GameRecord.retryCount >= multipleTimes[2] * ConfigController.GetInterstialLevelTimes();
        }
        else if (pickedChapterIndex >= 4) {
            return GameRecord.retryCount >= multipleTimes[3] * ConfigController.GetInterstialLevelTimes();
        }
        return false;
    }

	public static bool IsShowInterstialAdWhenRetry()
    {
		// Requires the config switch and a chapter index at least the configured one; a setting of
		// 2 means chapter id 3 or later.
		return ConfigController.IsRetryShowInterstialAd()
              && !(GameRecord.CurrentChapter.id - 1 < ConfigController.GetChapterOnRetryShowInterstialAd());
	}

    public static bool IsShowChallengeInterstialAd()
    {
        // Compares against the count raised by RecordChallengeRetryTimes.
        return GameRecord.ChallengeRetryCount >= ConfigController.GetChallengeInterstialLevelTimes();
    }

    public static bool IsShowContinuePage()
    {
        // Below the start level the page never shows; from there it shows once continueRetryCount
        // reaches the interval, and nothing here resets the count.
        if (GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) >= GetContinuePageStartShowLevel())
        {
            return GameRecord.continueRetryCount >= GetContinuePageShowInterval();
        }
        return false;
    }

    public static void RecordPlayNone3StarTimes() {
        // Counts only where the continue page can show, using the same threshold as
        // IsShowContinuePage.
        if (GameRecord.GetDisplayLevel(GameRecord.CurrentLevel) >= GetContinuePageStartShowLevel()) {
            GameRecord.continueRetryCount++;
        }
    }

    public static int GetContinuePageStartShowLevel() {
		return ConfigController.GetContinuePageBeginLevel();
    }

    public static int GetContinuePageShowInterval() {
        return ConfigController.GetContinuePageShowInterval();
    }

    public static void RecordCurLevelFailureTimes(bool isClickRetry) {
        // Counted only for a level not yet passed, outside challenge mode and outside tutorial
        // levels.
        if (!SceneNavigator.mIsChallenge && !GameRecord.IsTutorialLevel(GameRecord.CurrentLevel) && GameRecord.CurrentLevel > GameRecord.MaxPassedLevel) {
            PlatformUtils.RecordCurLevelFailureTimes();
            if (isClickRetry) {
                // The flag is only ever set to true here, never cleared.
                Reg.icClickRetry = isClickRetry;
            }
        }
    }

    public static void ResetCurLevelRetryTimes() {
        PlatformUtils.ResetCurLevelRetryTimes();
    }

    /// <summary>
    /// A forced refresh rebuilds the list without the current level. Otherwise a report goes out
    /// only on two star changes: a first pass below 3 stars sends just the current level, and a
    /// rise from 1 or 2 stars to 3 sends the remaining list. Every other case sends nothing.
    /// </summary>
    public static void RecordNone3StarPassedLevel(bool isForcceRefresh, int starCount) {
        if (isForcceRefresh) {
            UpdateNone3StarPassedLevel(false, starCount);
        } else {
            // The saved star for the current level is compared with the new starCount.
            int originCurStar = GameRecord.StarInfo.GetLevelStar(GameRecord.CurrentLevel);
            if (originCurStar == 0 && starCount < 3) {
                UpdateNone3StarPassedLevel(true, starCount);
            } else if (originCurStar > 0 && originCurStar < 3 && starCount == 3) {
                UpdateNone3StarPassedLevel(false, starCount);
            }
        }
    }

    private static void UpdateNone3StarPassedLevel(bool isContainCurLevel, int starCount) {
        JSONObject jsonData = new JSONObject();
        if (isContainCurLevel) {
            // Key is the level index as text; value is its display level.
            jsonData.Add(GameRecord.CurrentLevel.ToString(), GameRecord.GetDisplayLevel(GameRecord.CurrentLevel));
        }

        // Walks down from the highest saved index and stops above the tutorial count, so tutorial
        // levels are skipped.
        for (int i = GameRecord.StarInfo.starNumPerLevel.Count; i > GameRecord.TutorialLevelCount; i--) {
            int levelStarCount = GameRecord.StarInfo.GetLevelStar(i);
            // Levels are added only when the current level is not included, so a first-pass report
            // holds the current level alone.
            if (levelStarCount > 0 && levelStarCount < 3 && !isContainCurLevel) {
                // 当前关在第一个相应的闯关流程已经处理过了
                if (starCount == 3 && GameRecord.CurrentLevel == i) continue;
                jsonData.Add(i.ToString(), GameRecord.GetDisplayLevel(i));
            }
        }

        PlatformUtils.RecordNone3StarPassedLevel(jsonData.ToString());
    }

    public static void RecordPassedLevelInfos() {
        JSONObject jsonData = new JSONObject();
        // Sends the chapter's star requirement for unlocking the next chapter together with its
        // current star total.
        jsonData.Add("unlockStarCount", GameRecord.CurrentChapter.unlockNextChapterStarNum);
        jsonData.Add("star", GameRecord.CurrentChapter.Star);
        PlatformUtils.RecordPassedLevelInfos(jsonData.ToString());
    }
}
