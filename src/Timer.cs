using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs an action once after a delay, as a coroutine on its owner, so nothing runs once the owner
/// is destroyed.
/// </summary>
public static class Timer
{
    /// <summary>
    /// Game time: the delay stretches with Time.timeScale.
    /// </summary>
    public static void Schedule(float seconds, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(Run(new WaitForSeconds(seconds), action));
    }

    /// <summary>
    /// Real time, for dialogs that pause the game with Time.timeScale 0.
    /// </summary>
    public static void ScheduleRealtime(float seconds, Action action, MonoBehaviour owner)
    {
        owner.StartCoroutine(Run(new WaitForSecondsRealtime(seconds), action));
    }

    private static IEnumerator Run(object wait, Action action)
    {
        yield return wait;
        action();
    }
}
