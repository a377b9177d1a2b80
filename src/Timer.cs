using System;
using System.Collections;
using UnityEngine;

public static class Timer
{
    /// <summary>
    /// Runs action after seconds of game time, on a coroutine of mb.
    /// </summary>
    public static void DelayToDo(MonoBehaviour mb, Action action, float seconds)
    {
        mb.StartCoroutine(delay(action, seconds));
    }

    public static void DelayToDo(Action action, float seconds)
    {
        DelayToDo(MyCanvas.Main, action, seconds);
    }

    static IEnumerator delay(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
