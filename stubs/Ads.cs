// Stand-in for the ad service layer (rewarded videos, interstitials, the Android ad bridge): no ad network here, so no ad ever loads and showing does nothing.
using System;
using UnityEngine;

/// <summary>One rewarded-video placement; the id is its AdViewIDConstants number.</summary>
public class AppHintRewardAd
{
    public static readonly AppHintRewardAd LoginReward = new AppHintRewardAd(1);
    public static readonly AppHintRewardAd GetInk = new AppHintRewardAd(3);
    public static readonly AppHintRewardAd GiftInk = new AppHintRewardAd(4);
    public static readonly AppHintRewardAd Hint = new AppHintRewardAd(5);
    public static readonly AppHintRewardAd SupplyInk = new AppHintRewardAd(6);
    public static readonly AppHintRewardAd Double = new AppHintRewardAd(7);
    public static readonly AppHintRewardAd ChallengeMode = new AppHintRewardAd(8);
    public static readonly AppHintRewardAd InkBottlesShop = new AppHintRewardAd(9);
    public static readonly AppHintRewardAd LuckySpin = new AppHintRewardAd(10);
    public static readonly AppHintRewardAd ChapterReward = new AppHintRewardAd(11);
    public static readonly AppHintRewardAd Hint3Fail = new AppHintRewardAd(12);
    public static readonly AppHintRewardAd ChallengeContinue = new AppHintRewardAd(13);
    public static readonly AppHintRewardAd PlayingFreeCoins = new AppHintRewardAd(14);
    public static readonly AppHintRewardAd ChallengeReward = new AppHintRewardAd(16);
    public static readonly AppHintRewardAd WatchCommunity = new AppHintRewardAd(17);
    public static readonly AppHintRewardAd ChallengeContinue2 = new AppHintRewardAd(19);
    public static readonly AppHintRewardAd NoAds = new AppHintRewardAd(20);

    public readonly int AdViewId;
    public Action OnVideoLoaded;
    public Action OnVideoRewarded;
    public Action OnVideoClosed;
    public Action OnVideoClicked;

    AppHintRewardAd(int adViewId)
    {
        AdViewId = adViewId;
    }

    public bool IsLoaded()
    {
        return false;
    }

    public bool IsLoadedWhenShow()
    {
        return false;
    }

    public void LoadAd()
    {
    }

    /// <summary>
    /// Unlike a live ad service, this never shows a video, so OnVideoRewarded and OnVideoClosed are
    /// never raised.
    /// </summary>
    public void ShowAd()
    {
    }
}

/// <summary>Interstitial placements by id (2 after a level, 18 in challenges).</summary>
public static class AppInterstialAd
{
    public static bool isAdLoaded(int adViewId)
    {
        return false;
    }

    public static void LoadAd(int adViewId)
    {
    }

    public static void ShowAd(int adViewId)
    {
    }
}

public class AndroidAdBridge
{
    public static readonly AndroidAdBridge Instance = new AndroidAdBridge();

    public void logMsg(string msg)
    {
        Debug.Log(msg);
    }
}
