using System.Collections.Generic;
using UnityEngine;

public static class ShuffleExtension
{
    /// <summary>
    /// Shuffles in place (Fisher-Yates) with UnityEngine.Random, so a seed repeats the order.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (var i = list.Count - 1; i > 0; i--)
        {
            var j = Random.Range(0, i + 1);
            var item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
