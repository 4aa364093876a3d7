/*
 * Tests the no-ads period kept by CPlayerPrefs and shown by RemoveAdDialog. DialogPrefab registers
 * the dialog prefab with a named child for each field it uses. The dialog is opened through
 * DialogUtil, and the time left is read as mm:ss from the dialog's Time child and from
 * CPlayerPrefs, including after a relaunch.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using static Scene;

public class RemoveAdTests
{
    /// <summary>
    /// Current Unix time in seconds, used to write end times relative to now.
    /// </summary>
    static int Now { get { return TimeUtil.GetCurentUnixTimeStamp(); } }

    /// <summary>The dialog's prefab, with the parts its fields point at.</summary>
    static void DialogPrefab()
    {
        GameObject p = Host.Prefab("Dialogs/RemoveAdDialog");
        var d = p.AddComponent<RemoveAdDialog>();
        Set(d, "dialogContainer", p.AddComponent<RectTransform>());
        Set(d, "watchADButton", Child<Button>(p, "WatchButton"));
        Set(d, "watchADButtonLoading", Child<Image>(p, "Loading"));
        Set(d, "watchADButtonIcon", Child<Image>(p, "Icon"));
        Set(d, "watchADButtonText", Child<Text>(p, "WatchText"));
        Set(d, "timeText", Child<Text>(p, "Time"));
        Set(d, "msgText", Child<Text>(p, "Message"));
        Set(d, "clockImage", Child<Image>(p, "Clock"));
        Set(d, "guideMaskImage", Child<Image>(p, "GuideMask"));
        Set(d, "noAdForever", Child<Image>(p, "NoAdForever").gameObject);
        var closeMask = Child<Image>(p, "CloseMask");
        Child<Image>(closeMask.gameObject, "WhiteBg");
        Set(d, "guideCloseMaskImage", closeMask);
        var close = Child<Button>(p, "Close");
        close.gameObject.AddComponent<Image>();
        Set(d, "closeBtn", close);
        Host.Prefab("Prefabs/Guides/HintGuideHand").AddComponent<RectTransform>();
    }

    [Fact]
    public void FreeFirstRewardGivesFiveMinutesWithoutAdsThatAreKept()
    {
        Fresh.Install();
        Scene.Kept();
        DialogPrefab();
        var dialog = (RemoveAdDialog)DialogUtil.ShowDialog("RemoveAdDialog");
        GameObject time = dialog.transform.Find("Time").gameObject;
        Assert.False(CPlayerPrefs.IsInNoAdsTime());
        Assert.False(time.activeSelf);

        // The first reward is free: after the click and three seconds of host time, a five-minute
        // no-ads period is running and the Time child is shown.
        dialog.OnVideoBtnClicked();
        Host.Run(3f);
        Assert.True(CPlayerPrefs.IsInNoAdsTime());
        Assert.True(time.activeSelf);
        // The pattern allows for seconds passing between the grant and the read, from 05:00 down
        // to 04:50.
        Assert.Matches("^" + LocalizedText.Text("limited") + " (05:00|04:5[0-9])$", time.GetComponent<Text>().text);

        Fresh.Relaunch();
        Assert.True(CPlayerPrefs.IsInNoAdsTime());
        // After the relaunch the accepted range widens to 05:00 down to 04:00.
        Assert.Matches("^(05:00|04:[0-5][0-9])$", CPlayerPrefs.GetNoAdsTimeLeft());
    }

    [Fact]
    public void TimeLeftCountsDownToNoneAndNewTimeCountsFromNow()
    {
        Fresh.Install();
        CPlayerPrefs.SetNoAdsFirstTime(false);
        // End times as an earlier run would have left them.
        PlayerPrefs.SetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, Now + 61);
        // An end 61 seconds ahead reads 01:01, or 01:00 if a second boundary passes before the
        // read.
        Assert.Matches("^01:0[01]$", CPlayerPrefs.GetNoAdsTimeLeft());
        PlayerPrefs.SetInt(PrefKeys.PREF_KEY_NO_ADS_END_TIME, Now - 100);
        Assert.False(CPlayerPrefs.IsInNoAdsTime());
        // An end time in the past is not a no-ads period and reads 00:00, not a negative time.
        Assert.Equal("00:00", CPlayerPrefs.GetNoAdsTimeLeft());

        DialogPrefab();
        Transform dialog = DialogUtil.ShowDialog("RemoveAdDialog").transform;
        Text message = dialog.Find("Message").GetComponent<Text>();
        Host.Frame();
        Assert.False(dialog.Find("Time").gameObject.activeSelf);
        // With no time left, the Time child is hidden and the message offers five minutes.
        Assert.Equal(LocalizedText.Text("remove_ad_5_min"), message.text);

        CPlayerPrefs.AddNoAdsEndTime();
        // From an expired period a grant counts five minutes from now, and a second grant adds
        // five more to the running end, giving 10:00.
        Assert.Matches("^(05:00|04:5[0-9])$", CPlayerPrefs.GetNoAdsTimeLeft());
        CPlayerPrefs.AddNoAdsEndTime();
        Assert.Matches("^(10:00|09:5[0-9])$", CPlayerPrefs.GetNoAdsTimeLeft());
        Host.Frame();
        Assert.True(dialog.Find("Time").gameObject.activeSelf);
        // After a frame, the open dialog shows the time and switches to the message for adding
        // more.
        Assert.Equal(LocalizedText.Text("remove_ad_5_min_add"), message.text);
    }
}
