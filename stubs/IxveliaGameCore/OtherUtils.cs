// Stand-in for the maker's core library (IxveliaGameCore.Extensions.Other): delayed calls and list helpers.
using System;
using System.Collections;
using System.Collections.Generic;
using IxveliaGameCore.Scripts;
using UnityEngine;

namespace IxveliaGameCore.Extensions.Other
{
    public class OtherUtils : Singleton<OtherUtils>
    {
        /// <summary>Calls callback after seconds of game time, or of real time when realtime is set.</summary>
        public void WaitForSeconds(float seconds, Action callback, bool realtime = false)
        {
            StartCoroutine(Wait(seconds, callback, realtime));
        }

        private IEnumerator Wait(float seconds, Action callback, bool realtime)
        {
            if (realtime)
                yield return new WaitForSecondsRealtime(seconds);
            else
                yield return new UnityEngine.WaitForSeconds(seconds);
            callback();
        }
    }
}

public static class ListExtensions
{
    /// <summary>Shuffles the list in place (Fisher-Yates).</summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }

    public static T RandomItem<T>(this IList<T> list)
    {
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
}
