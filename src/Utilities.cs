/*
 * Waits the given seconds as a coroutine, then runs the action once.
 */
using System;
using System.Collections;
using UnityEngine;

public static class Utilities
{
    public static IEnumerator SetTimeout(float seconds, Action action)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
