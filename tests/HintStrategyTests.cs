/*
 * Exercises the rules UserBehaviour and UserStrategy keep for hints, interstitial ads, the
 * challenge unlock, the hint hand and community visits, plus the float hint and hint button
 * animations. Each test starts from Fresh.Install, drives the singletons and GameRecord directly,
 * and reads back counters or flags. Time-based rules are reached by rewriting the stored
 * PlayerPrefs timestamps instead of waiting. Animation tests step the Host clock with Host.Run and
 * press buttons through their onClick events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;

public class HintStrategyTests
{
    [Fact]
    public void UserBehaviourCountsTheAttemptsOfTheLevelBeingPlayed()
    {
        Fresh.Install();
        var user = UserBehaviour.Instance;
        // Level 6 is played first, so the level 7 records start a new attempt set and the hint
        // used on level 6 does not count for level 7.
        user.RecordWinLevel(6, 40);
        user.RecordUseHint(6);
        user.RecordUnfinishedLevel(7, 100);
        user.RecordFailLevel(7, 200);
        user.RecordWinLevel(7, 300);
        // All three records for level 7 count as retries, and their ink sums to 100 + 200 + 300 =
        // 600. Only the fail counts as a failure, and the hint-retry counter reads 2.
        Assert.Equal((3, 1, 2, 600), (user.GetRetryCount(7), user.GetFailCount(7), user.GetRetryCountForShowHint(7), user.GetTotalConsumedInk(7)));
        // Only the win counts as a pass, and the pass ink is that one attempt's 300.
        Assert.Equal((1, 300, 0), (user.GetPassCount(7), user.GetPassTotalInk(7), user.GetUseHintCount(7)));
        user.RecordUseHint(7);
        Assert.Equal(1, user.GetUseHintCount(7));
        // Showing the float hint resets only its own retry counter; the general retry count stays
        // at 3.
        user.RecordFloatHintShow(false);
        Assert.Equal(0, user.GetRetryCountForShowHint(7));
        Assert.Equal(3, user.GetRetryCount(7));

        // A record for another level replaces the tracked level. Queries for level 7 now return
        // level 8's values, and level 8 starts from its own single attempt.
        user.RecordFailLevel(8, 50);
        Assert.Equal((1, 0, 0), (user.GetRetryCount(7), user.GetFailCount(7), user.GetUseHintCount(7)));
        Assert.Equal((1, 1, 1, 50, 0), (user.GetRetryCount(8), user.GetFailCount(8), user.GetRetryCountForShowHint(8), user.GetTotalConsumedInk(8), user.GetUseHintCount(8)));
    }

    /// <summary>The intervals drawn for a level, each time it is entered anew.</summary>
    static HashSet<int> Intervals(int level)
    {
        var seen = new HashSet<int>();
        // Each round records a hint on level 0 and then a fail on the given level, so that level
        // is entered anew and a fresh interval is drawn. Over 200 rounds every value the draw can
        // give is expected to turn up in the set.
        for (int i = 0; i < 200; i++)
        {
            UserBehaviour.Instance.RecordUseHint(0);
            UserBehaviour.Instance.RecordFailLevel(level, 0);
            seen.Add(UserBehaviour.Instance.GetRandomRetryIntervalForShowHint(level));
        }
        return seen;
    }

    [Fact]
    public void HintIntervalGrowsFromDisplayLevelThirtyAndWithCoins()
    {
        Fresh.Install();
        Assert.Equal(new HashSet<int> { 2, 3 }, Intervals(34));
        // Tops the balance up to exactly 1000 coins whatever the install gave; a balance of 400,
        // for example, gets 600 more.
        GameRecord.AddCoins(1000 - GameRecord.CoinsVolume);
        // At exactly 1000 coins the range moves up by one, and one more coin moves it again to {4,
        // 5}.
        Assert.Equal(new HashSet<int> { 3, 4 }, Intervals(35));
        GameRecord.AddCoins(1);
        Assert.Equal(new HashSet<int> { 4, 5 }, Intervals(35));
    }

    [Fact]
    public void ChallengeUnlocksAfterTenPassedLevelsPastTheTutorial()
    {
        Fresh.Install();
        // With level 14 as the highest passed level the challenge stays locked; level 15 is the
        // first that unlocks it.
        GameRecord.MaxPassedLevel = 14;
        Assert.False(UserStrategy.IsChallengeUnlocked());
        GameRecord.MaxPassedLevel = 15;
        Assert.True(UserStrategy.IsChallengeUnlocked());
    }

    [Fact]
    public void InterstitialsFollowTheChapterAndTheRetries()
    {
        Fresh.Install();
        GameRecord.CurrentLevel = 3;
        // A retry on level 3 is not recorded at all, so both the count and the level stay zero.
        UserStrategy.RecordRetryTimes();
        Assert.Equal((0, 0), (GameRecord.retryCount, GameRecord.retryLevel));
        GameRecord.CurrentLevel = 14;
        for (int i = 0; i < 5; i++)
        {
            UserStrategy.RecordRetryTimes();
        }
        // Each retry on level 14 adds one to the count and remembers the level.
        Assert.Equal((5, 14), (GameRecord.retryCount, GameRecord.retryLevel));
        Assert.False(UserStrategy.IsShowInterstialAd());
        UserStrategy.RecordRetryTimes();
        // The sixth retry is the first that lets the interstitial show.
        Assert.True(UserStrategy.IsShowInterstialAd());
        GameRecord.CurrentLevel = 13;
        // Level 13 shows none with the same six retries but does with 3000; level 5 shows none
        // even then, and neither does the retry variant.
        Assert.False(UserStrategy.IsShowInterstialAd());
        GameRecord.retryCount = 3000;
        Assert.True(UserStrategy.IsShowInterstialAd());
        GameRecord.CurrentLevel = 5;
        Assert.False(UserStrategy.IsShowInterstialAd());
        Assert.False(UserStrategy.IsShowInterstialAdWhenRetry());

        GameRecord.CurrentLevel = 10;
        // Loading interstitials starts at level 11.
        Assert.False(UserStrategy.IsLoadInterstialAd());
        GameRecord.CurrentLevel = 11;
        Assert.True(UserStrategy.IsLoadInterstialAd());

        SceneNavigator.mIsChallenge = true;
        // In challenge mode neither normal rule applies. Challenge retries keep their own counter,
        // which shows an ad from the tenth retry on.
        Assert.False(UserStrategy.IsShowInterstialAd() || UserStrategy.IsLoadInterstialAd());
        for (int i = 0; i < 9; i++)
        {
            UserStrategy.RecordChallengeRetryTimes();
        }
        Assert.False(UserStrategy.IsShowChallengeInterstialAd());
        UserStrategy.RecordChallengeRetryTimes();
        Assert.True(UserStrategy.IsShowChallengeInterstialAd());
    }

    [Fact]
    public void HintHandShowsPastTheFirstLevelsAndRestsFiveMinutes()
    {
        Fresh.Install();
        // On a fresh install, level 6 and tutorial level 2 get no hint hand, while level 7 does.
        Assert.False(UserStrategy.ShouldShowHintHand(6));
        Assert.False(UserStrategy.ShouldShowHintHand(2));
        Assert.True(UserStrategy.IsTutorialLevel(2));
        Assert.False(UserStrategy.IsTutorialLevel(7));
        Assert.True(UserStrategy.ShouldShowHintHand(7));
        UserStrategy.SetHintHandShown();
        // Once shown, the hand stays hidden; moving the stored time five minutes back brings it
        // back.
        Assert.False(UserStrategy.ShouldShowHintHand(7));
        PlayerPrefs.SetInt("us_show_hint_guide_time", TimeUtil.GetCurentUnixTimeStamp() - 5 * 60);
        Assert.True(UserStrategy.ShouldShowHintHand(7));
    }

    static FloatHintAnim FloatHint()
    {
        // Builds the float hint aimed at a HintButton child and runs one frame before the test
        // uses it.
        var hint = Scene.FloatHint(null, Scene.Child<RectTransform>(null, "HintButton"));
        Host.Frame();
        return hint;
    }

    [Fact]
    public void FloatHintCallsBackOnceAndHidesOnceWhenItsCountdownEndsInAPause()
    {
        Fresh.Install();
        var hint = FloatHint();
        int clicks = 0;
        hint.StartAnim(false);
        hint.RegisterClickListener(() => clicks++);
        Host.Run(2f);
        var click = GameObject.Find("FloatHintContainer/ClickArea").GetComponent<Button>().onClick;
        // After two seconds the hint can be clicked. A second click 0.1 s after the first does not
        // call back again, and 0.5 s later the container is destroyed.
        click.Invoke();
        Host.Run(0.1f);
        click.Invoke();
        Assert.Equal(1, clicks);
        Host.Run(0.5f);
        Assert.Null(GameObject.Find("FloatHintContainer"));

        hint = FloatHint();
        hint.StartAnim(true);
        Host.Run(2f);
        // Paused when the countdown ends: the one fade-out waits and no other is started.
        Time.timeScale = 0;
        Host.Run(7f);
        // KillAll returns how many tweens it stopped, so 1 means exactly one tween was still
        // alive.
        Assert.Equal(1, DG.Tweening.DOTween.KillAll());
    }

    [Fact]
    public void HintButtonStoppedDuringItsDropStartsNoLoop()
    {
        Fresh.Install();
        var anim = Scene.HintButton(null);
        var light = anim.transform.Find("LightBg").gameObject;
        Host.Frame();

        anim.StartAnim(true);
        Host.Run(0.5f);
        // The stop comes 0.5 s after the start, while the button is still dropping; two seconds
        // later the light background must still be off.
        anim.StopAnim();
        Host.Run(2f);
        Assert.False(light.activeSelf);
    }

    [Fact]
    public void CommunityAllowsThreeVisitsADayAndALaterDayStartsAnew()
    {
        Fresh.Install();
        for (int i = 0; i < 3; i++)
        {
            UserStrategy.VisitCommunity();
        }
        // Three visits in one day use up the allowance.
        Assert.Equal(0, UserStrategy.GetRemainingVisitCommunityCount());
        // The last visit was two days ago.
        PlayerPrefs.SetInt("us_visit_community_time", TimeUtil.GetCurentUnixTimeStamp() - 2 * 24 * 3600);
        // A visit on a later day starts the count anew, so one visit leaves two.
        UserStrategy.VisitCommunity();
        Assert.Equal(2, UserStrategy.GetRemainingVisitCommunityCount());
    }
}
