using System;
using System.Collections;
using UnityEngine;

namespace Assets.MeldeFen.Common.Utils
{
    /// <summary>
    /// Coroutines for StartCoroutine: the action runs after the delay, and again after each
    /// further delay when repeat is set.
    /// </summary>
    public static class UnityTimer
    {
        public static IEnumerator Start(float delay, bool repeat, Action action)
        {
            do
            {
                yield return new WaitForSeconds(delay);
                action();
            } while (repeat);
        }

        public static IEnumerator Start(float delay, Action action)
        {
            return Start(delay, false, action);
        }
    }
}
