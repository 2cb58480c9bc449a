/*
 * Small helpers: the current Unix time in seconds as an int, and a random entry of a dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class Misc
{
    /// <summary>
    /// Unix time now, in whole seconds.
    /// </summary>
    public static int GetTimeStamp()
    {
        return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static KeyValuePair<K, V> Random<K, V>(Dictionary<K, V> dictionary)
    {
        // Random.Range with ints excludes its upper end, so the index runs from 0 to Count - 1.
        return dictionary.ElementAt(UnityEngine.Random.Range(0, dictionary.Count));
    }
}
