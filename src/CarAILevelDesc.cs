/*
 * A row for an AI level. BuildRandomDict parses szRandom into level weights, and GetRandomLevel
 * draws a level with a chance that grows with its weight. BuildRandomDict must run first; with no
 * entries the draw returns 0.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public struct CarAILevelDesc
{
    public int ID;

    public string szRandom;

    public float Aispeed;

    public Dictionary<int, int>  RandomDict;

    /// <summary>
    /// Example with 1:30 and 2:70: nRandom falls in 0–99, values 0–29 give level 1 because the
    /// running sum 30 exceeds nRandom, and 30–99 give level 2; a level of weight 0 is never drawn,
    /// unless all weights are 0: then Range(0,0) yields 0 and the first key is returned.
    /// </summary>
    public int GetRandomLevel()
    {
        if (RandomDict != null)
        {
            if (RandomDict.Count > 0)
            {
                int nSum = RandomDict.Values.Sum();
                int nRandom = UnityEngine.Random.Range(0, nSum);

                int nMinRandom = 0;
                foreach (var item in RandomDict)
                {
                    nMinRandom += item.Value;
                    if (nMinRandom > nRandom || nSum == 0)
                    {
                        return item.Key;
                    }
                }
            }
        }
        return 0;
    }

    public void BuildRandomDict()
    {
        if (RandomDict == null)
            RandomDict = new Dictionary<int, int>();

        RandomDict.Clear();
        // The expected format is "level,weight;level,weight"; items that don't split into exactly
        // two integers are skipped, and a repeated level overwrites the earlier weight.
        string[] items = szRandom.Split(';');
        if (items!=null && items.Length > 0)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                string[] pair = items[i].Split(',');
                if (pair!=null && pair.Length == 2)
                {
                    int key = 0;
                    int value = 0;
                    if (int.TryParse(pair[0], out key) && int.TryParse(pair[1],out value))
                    {
                        RandomDict[key] = value;
                    }
                }
            }
        }
    }
}
