/*
 * Gives each ad placement an integer ID from 1 to 20, each used once; as const values they are
 * copied into calling code at compile time, so changing a number means rebuilding everything that
 * uses it.
 */
using UnityEngine;

public static class AdViewIDConstants
{
    public const int LoginReward = 1;
    public const int Win = 2;
    public const int GetInk = 3;
    public const int GiftInk = 4;
    public const int Hint = 5;
    public const int SupplyInk = 6;
    public const int Double = 7;
    public const int Challenge = 8;
    public const int InkBottlesShop = 9;
    public const int LuckySpin = 10;
    public const int ChapterReward = 11;
    public const int Hint3Fail = 12;
    public const int ChallengesContinue = 13;
	public const int PlayingFreeCoins = 14;
	public const int Admob = 15;
	public const int ChallengeReward = 16;
    public const int WatchCommunity = 17;

    public const int ChallengeInterstialAd = 18;
    public const int ChallengesContinue2 = 19;

    public const int NoAds = 20;
}
