/*
 * A row for an endless-mode segment. groupLeft and groupRight hold weighted ranges as text, and
 * MakeGroupList turns that text into the WeightData lists.
 */
using System;
using System.Collections.Generic;
using Game;
using UnityEngine;

public struct EndlessDesc
{
    public int ID;
    public int range;
    public string groupLeft;   
    public string groupRight; 
    public float speed;
    public float addSpeed;
    public int weather;
    public int sceneColor;

    public List<WeightData> groupLeftList;
    public List<WeightData> groupRightList;

    /// <summary>
    /// The format is "a-b,w;c,w". "3-5,10;7,20" yields (3,5,10) and (7,7,20), so a single number
    /// becomes a one-value range. Empty items are skipped. A non-empty item needs a comma and
    /// integers, or the indexing or int.Parse throws.
    /// </summary>
    public static List<WeightData> MakeGroupList(string rangeStr)
    {
        List<WeightData> ret = new List<WeightData>();
        var arrRangeCouples = rangeStr.Split(';');
        for (var i = 0; i < arrRangeCouples.Length; ++i)
        {
            if (arrRangeCouples[i] == string.Empty)
            {
                continue;
            }
            var rc = arrRangeCouples[i].Split(',');
            if (rc[0] == string.Empty || rc[1] == string.Empty)
            {
                continue;
            }
            var range = rc[0].Split('-');
            if (range[0] == string.Empty)
            {
                continue;
            }
            if (range.Length > 1 && range[1] != string.Empty)
            {
                ret.Add(new WeightData(int.Parse(range[0]), int.Parse(range[1]), int.Parse(rc[1])));
            }
            else
            {
                ret.Add(new WeightData(int.Parse(range[0]), int.Parse(range[0]), int.Parse(rc[1])));
            }
        }

        return ret;
    }
}
