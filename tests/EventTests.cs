/*
 * Checks the game's event dispatcher and Timer: listeners are matched by event name and data type,
 * a listener removing itself during dispatch, and timers that fire once on game or real time, but
 * never after their owner is destroyed. Time moves only through Host.Run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventTests
{
    [Fact]
    public void ListenersByNameReceiveTheDataUntilRemoved()
    {
        Fresh.Install();
        var got = new List<string>();
        int otherType = 0;
        Action<AppEvent<string>> onPaid = e => got.Add(e.data);
        Action<AppEvent<int>> onInt = e => otherType++;
        Reg.EventDispatcher.AddEventListener("payment_successed", onPaid);
        // Same name but int data: the string dispatches never reach it, so otherType stays 0.
        Reg.EventDispatcher.AddEventListener("payment_successed", onInt);

        Reg.EventDispatcher.DispatchEventWith("payment_successed", "coins_pack_1");
        // A different name reaches neither listener.
        Reg.EventDispatcher.DispatchEventWith("payment_failed", "other name");
        Reg.EventDispatcher.RemoveEventListener("payment_successed", onPaid);
        // Sent after onPaid is removed, so got keeps only the first payload.
        Reg.EventDispatcher.DispatchEventWith("payment_successed", "remove_ads");
        Reg.EventDispatcher.RemoveEventListener("payment_successed", onInt);

        Assert.Equal(new[] { "coins_pack_1" }, got);
        Assert.Equal(0, otherType);
    }

    [Fact]
    public void AListenerRemovingItselfDoesNotStopTheOthers()
    {
        Fresh.Install();
        var button = new GameObject("RemoveAdsButton");
        button.AddComponent<RemoveAdsButton>();
        Host.Frame();
        var got = new List<string>();
        Action<AppEvent<string>> after = e => got.Add(e.data);
        // Added after the button, so it still gets both payloads although the button's listener
        // removes itself on the first.
        Reg.EventDispatcher.AddEventListener("payment_successed", after);

        Reg.EventDispatcher.DispatchEventWith("payment_successed", "remove_ads");
        Reg.EventDispatcher.DispatchEventWith("payment_successed", "coins_pack_1");
        Reg.EventDispatcher.RemoveEventListener("payment_successed", after);

        // The remove_ads payload has hidden the button.
        Assert.False(button.activeSelf);
        Assert.Equal(new[] { "remove_ads", "coins_pack_1" }, got);
    }

    class Owner : MonoBehaviour
    {
    }

    [Fact]
    public void ScheduledActionRunsOnceAfterItsDelay()
    {
        Fresh.Install();
        var owner = new GameObject("Owner").AddComponent<Owner>();
        int runs = 0;
        Timer.Schedule(0.5f, () => runs++, owner);

        // 0.45 s is short of the 0.5 s delay; 0.1 s more reaches 0.55 s and runs it, and the
        // further second runs nothing.
        Host.Run(0.45f);
        Assert.Equal(0, runs);
        Host.Run(0.1f);
        Assert.Equal(1, runs);
        Host.Run(1f);
        Assert.Equal(1, runs);
    }

    [Fact]
    public void RealtimeRunsWhilePausedAndGameTimeWaits()
    {
        Fresh.Install();
        var owner = new GameObject("Owner").AddComponent<Owner>();
        bool game = false, real = false;
        // At scale 0 game time does not grow, so only the realtime action fires in the first
        // second; back at scale 1, 0.6 s passes the 0.5 s delay.
        Time.timeScale = 0;
        Timer.Schedule(0.5f, () => game = true, owner);
        Timer.ScheduleRealtime(0.5f, () => real = true, owner);

        Host.Run(1f);
        Assert.True(real);
        Assert.False(game);
        Time.timeScale = 1;
        Host.Run(0.6f);
        Assert.True(game);
    }

    [Fact]
    public void NothingRunsOnceTheOwnerIsDestroyed()
    {
        Fresh.Install();
        var owner = new GameObject("Owner").AddComponent<Owner>();
        bool ran = false;
        Timer.Schedule(0.5f, () => ran = true, owner);
        Timer.ScheduleRealtime(0.5f, () => ran = true, owner);

        // The owner is destroyed before any time passes, so neither timer fires.
        UnityEngine.Object.Destroy(owner.gameObject);
        Host.Run(1f);
        Assert.False(ran);
    }
}
