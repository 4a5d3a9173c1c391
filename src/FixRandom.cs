/*
 * Wraps System.Random, seeded from the stored player name and the run index, so the same player
 * and run replay the same sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FixRandom
{
    private System.Random randomSourse;
    public static FixRandom Create()
    {
        var runIndex = Resources.LoadAll<GameValue>("").First((v) => v.name == "RunIndex").Get();
        // A 31-multiplier string hash, wrapping on overflow. For "ab": 0*31+97 = 97, then 97*31+98
        // = 3105, plus the run index.
        var seed = PlayerPrefs.GetString("CurrentPlayer", "").Aggregate(0, (hash, c) => hash * 31 + c) + (int)runIndex;
        return new FixRandom(seed);
    }

    private FixRandom(int seed)
    {
        randomSourse = new System.Random(seed);
    }

    /// <summary>
    /// max is exclusive.
    /// </summary>
    public int Range(int min, int max) => randomSourse.Next(min, max);
    
    public T Element<T>(T[] array)
    {
        return array[randomSourse.Next(0, array.Length)];
    }

    public T Element<T>(List<T> list)
    {
        return list[randomSourse.Next(0, list.Count)];
    }

    internal void Skip(int times)
    {
        for (int i = 0; i < times; i++)
        {
            randomSourse.Next();   
        }
    }

    internal bool DiceLess(float p)
    {
        return randomSourse.NextDouble() < p;
    }
}
