using System.Collections.Generic;
using UnityEngine;

public static class ShuffleExtension
{
    /// <summary>
    /// Shuffles the list in place, passes times over.
    /// </summary>
    public static void Shuffle<T>(this List<T> list, int passes)
    {
        for (int p = 0; p < passes; p++)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }
    }
}
