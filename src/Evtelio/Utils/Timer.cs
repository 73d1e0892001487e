using System;
using System.Collections;
using UnityEngine;

namespace Evtelio.Utils
{
    /// <summary>
    /// Coroutines that call an action after a delay.
    /// </summary>
    public static class Timer
    {
        public static IEnumerator Start(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        public static IEnumerator StartRealtime(float seconds, Action action)
        {
            return Start(seconds, action);
        }
    }
}
