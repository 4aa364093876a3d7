/*
 * Checks that the splash scene wires the ink reward-ad slot's callbacks to the event dispatcher
 * and starts reporting with the app version.
 */
using System;
using UnityEngine;
using Xunit;

public class StartupWiringTests
{
    [Fact]
    public void SplashJoinsRewardSlotsToTheDispatcherAndStartsReports()
    {
        Fresh.Install();
        var slot = AppHintRewardAd.GetInk;
        // Clearing the callbacks first means any callback present afterwards was set by splash.
        slot.OnVideoLoaded = slot.OnVideoRewarded = slot.OnVideoClosed = null;
        Scene.Splash();

        AppEvent loaded = null, closed = null;
        AppEvent<string> rewarded = null;
        Action<AppEvent> onLoaded = e => loaded = e, onClosed = e => closed = e;
        Action<AppEvent<string>> onRewarded = e => rewarded = e;
        Reg.EventDispatcher.AddEventListener("getInkVideoLoaded", onLoaded);
        Reg.EventDispatcher.AddEventListener("getInkVideoRewarded", onRewarded);
        Reg.EventDispatcher.AddEventListener("getInkVideoClosed", onClosed);
        // The finally block removes the listeners even when a callback throws, so later tests
        // sharing the dispatcher do not receive these events.
        try
        {
            slot.OnVideoLoaded();
            slot.OnVideoRewarded();
            slot.OnVideoClosed();
        }
        finally
        {
            Reg.EventDispatcher.RemoveEventListener("getInkVideoLoaded", onLoaded);
            Reg.EventDispatcher.RemoveEventListener("getInkVideoRewarded", onRewarded);
            Reg.EventDispatcher.RemoveEventListener("getInkVideoClosed", onClosed);
        }

        // The loaded and closed events arrive as plain events without data, unlike the typed
        // rewarded event.
        Assert.Equal(typeof(AppEvent), loaded.GetType());
        Assert.Equal(typeof(AppEvent), closed.GetType());
        Assert.Equal("getInkVideoRewarded", rewarded.name);
        Assert.Equal(string.Empty, rewarded.data);
        // Reporting must start with the current version and no upgrade, and the version must also
        // be saved in the report fields preference.
        Assert.Equal(Application.version, ReportHelper.Strategy.version);
        Assert.Equal(0, ReportHelper.Strategy.upgrade);
        Assert.Contains(Application.version, CPlayerPrefs.GetString("report_fields", null));
    }
}
