/*
 * Picks the next road group ID for endless mode. Each call toggles the turn direction, moves to
 * the next table region once the road length passes the current region's end, draws a weighted
 * entry from that region's list for the direction, and then picks one ID from that entry. Region
 * state is held per instance, while the off-group settings are static and shared by every
 * instance. InitOffGroupParam loads those settings from config, and Reset checks the current time
 * against their date window.
 */
using DG.Tweening;
using Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
/// <summary>
/// 无尽模式随机类
/// </summary>
public partial class EndlessRandom
{
    /// <summary>
    /// Current region row. Reset sets its ID to 0, so the next region lookup loads region 1.
    /// </summary>
    private EndlessDesc regionDesc;
    private float totalRange;
    /// <summary>
    /// Road length at which the latest region change happened. MapCreatorEndless uses it as the
    /// trigger distance for sky and weather changes.
    /// </summary>
    private float lastRange;
    private E_MapGridDir lastDir = E_MapGridDir.Auto;
    /// <summary>
    /// The direction is toggled before the region is resolved. After Reset, the first call uses
    /// Forward and the left list, the second uses Right and the right list, and so on.
    /// </summary>
    public int CreateGoupId(float roadLength)
    {
        var dir = GetCurDir();
        var desc = GetCurRegion(roadLength);
        return CreateGoupId(GetCurRangeList(desc, dir));
    }

    public int GetRegionId()
    {
        return regionDesc.ID;
    }

    public float GetLastRange()
    {
        return lastRange;
    }

    public int GetRegionColor(int Style = 0)
    {
        return regionDesc.sceneColor;
    }
    private static List<int> OffGroupIDList = new List<int>();
    private static DateTime OffGroupStartTime = DateTime.MinValue;
    private static DateTime OffGroupEndTime = DateTime.MinValue;
    private static int nMaxCount = -1;
    private static bool bInOffDate = false;
    /// <summary>
    /// True when the configured maximum is no more than the player's cached ad coin count. While
    /// nMaxCount is still -1, this holds for any non-negative count.
    /// </summary>
    private static bool CurFull
    {
        get { return nMaxCount <= SceneObjMgr.PlayerEarningCache.AdCoin; }
    }

    public int GetRegionWeather(int Style = 0)
    {
        return regionDesc.weather;
    }

    public float GetRegionSpeed()
    {
        return regionDesc.speed;
    }

    /// <summary>
    /// Restarts region progression and re-checks the off-group window against the clock, so it must
    /// run before the first draw of a run.
    /// </summary>
    public void Reset()
    {
        lastDir = E_MapGridDir.Auto;
        regionDesc.ID = 0;
        totalRange = 0;
        lastRange = 0;
        CheckCurNeedOffGroup();
    }

    #region help
    int CreateGoupId(List<WeightData> weightCandidates)
    {
        var weight = GetRandomWeightData(weightCandidates);
        return CreateRandomGoupId(weight.datas);
    }
    List<WeightData> GetCurRangeList(EndlessDesc desc, E_MapGridDir dir)
    {
        return dir == E_MapGridDir.Forward ? desc.groupLeftList : desc.groupRightList;
    }
    /// <summary>
    /// Example: after Reset, roadLength 0 is not below totalRange 0, so lastRange becomes 0, region
    /// 1 loads, and totalRange becomes 0 plus its range, say 500; the recursive call then returns
    /// region 1. At 520, region 2 loads with totalRange 520 plus its range. A region with a range
    /// of 0 or less fails the check again and is passed over.
    /// </summary>
    EndlessDesc GetCurRegion(float roadLength)
    {
        if (roadLength < totalRange)
        {
            return regionDesc;
        }
        else
        {
            //完成本段路长
            lastRange = roadLength;
            var regionID = regionDesc.ID > 0 ? regionDesc.ID + 1 : 1;
            regionDesc = TableMgr.GetInstance().GetEndlessDesc(regionID);
            totalRange = roadLength + regionDesc.range;
            return GetCurRegion(roadLength);
        }
    }
    E_MapGridDir GetCurDir()
    {
        lastDir = lastDir == E_MapGridDir.Forward ? E_MapGridDir.Right : E_MapGridDir.Forward;
        return lastDir;
    }

    /// <summary>
    /// Parses text such as "10-20,5;30,2". Entries are split on ';', and in each entry the part
    /// before ',' is a range split on '-' and the part after is the weight. A single value such as
    /// "30" gives both range ends 30. Pieces that are empty are skipped, and non-numeric text makes
    /// int.Parse throw.
    /// </summary>
    private void CreateCurWeightDatas(List<WeightData> weightCandidates, string rangeStr)
    {
        var weightData = SplitString(rangeStr, ";");// "xxx-xxx,v;xxx,v"
        for (var i = 0; i < weightData.Length; i++)
        {
            if (weightData[i] == string.Empty)
            {
                continue;
            }
            var dataStr = SplitString(weightData[i], ",");
            if (dataStr[0] == string.Empty || dataStr[1] == string.Empty)
            {
                continue;
            }
            var WeightRanged = SplitString(dataStr[0], "-");
            if (WeightRanged[0] == string.Empty)
            {
                continue;
            }
            if (WeightRanged.Length > 1 && WeightRanged[1] != string.Empty)
            {
                weightCandidates.Add(new WeightData(int.Parse(WeightRanged[0]), int.Parse(WeightRanged[1]), int.Parse(dataStr[1])));
            }
            else
            {
                weightCandidates.Add(new WeightData(int.Parse(WeightRanged[0]), int.Parse(WeightRanged[0]), int.Parse(dataStr[1])));
            }
        }
    }

    /// <summary>
    /// Takes the filtered path outside the off-group window or once the cap is reached. Inside the
    /// window and below the cap, entries with listed IDs stay drawable.
    /// </summary>
    private WeightData GetRandomWeightData(List<WeightData> weightCandidates)
    {

        int TotalWeight = 0;
        if (!bInOffDate || CurFull)
        {
            var NewWeightCandidates = weightCandidates.Where(p =>
            {
                foreach (var val in p.datas)
                {
                    if (OffGroupIDList.Contains(val))
                    {
                        return false;
                    }
                }
                return true;
            });
            // The filter is lazy and runs again for each pass over NewWeightCandidates. When every
            // candidate contains an excluded ID, the full list is used.
            if (!NewWeightCandidates.Any())
            {
                NewWeightCandidates = weightCandidates;
            }
            TotalWeight = GetTotalWeight(NewWeightCandidates);
            return GetWeightRandomData(NewWeightCandidates, TotalWeight);
        }
        else//一定要随机出来一个下落物
        {
            TotalWeight = GetTotalWeight(weightCandidates);
            return GetWeightRandomData(weightCandidates, TotalWeight);
        }
    }
    /// <summary>
    /// Only entries with a positive Count add weight, which matches the entries the weighted walk
    /// can choose.
    /// </summary>
    int GetTotalWeight(List<WeightData> weightCandidates)
    {
        int ret = 0;
        for (int i = 0; i < weightCandidates.Count; i++)
        {
            WeightData weightData = weightCandidates[i];
            if (weightData.Count > 0)
            {
                ret += weightData.weight;
            }
        }
        return ret;
    }

    int GetTotalWeight(IEnumerable<WeightData> weightCandidates)
    {
        int ret = 0;
        foreach (var weightData in weightCandidates)
        {
            if (weightData.Count > 0)
            {
                ret += weightData.weight;
            }
        }
        return ret;
    }

    /// <summary>
    /// Draws a value in [0, total) and subtracts each eligible weight until the value falls below
    /// one. Example: weights 3 and 5 give a total of 8. A draw of 4 is not below 3, so it leaves 1,
    /// which picks the second entry. If nothing matches, the last candidate is returned.
    /// </summary>
    WeightData GetWeightRandomData(List<WeightData> weightCandidates, int totalWeight)
    {
        var weightValue = GetRandomIntValue(totalWeight);
        int candidatesCount = weightCandidates.Count;
        for (int i = 0; i < candidatesCount; i++)
        {
            WeightData weightData = weightCandidates[i];
            if (weightData.Count > 0)
            {
                if (weightValue < weightData.weight)
                {
                    return weightData;
                }
                weightValue -= weightData.weight;
            }
        }
        return weightCandidates[candidatesCount - 1];
    }

    WeightData GetWeightRandomData(IEnumerable<WeightData> weightCandidates, int totalWeight)
    {
        var weightValue = GetRandomIntValue(totalWeight);
        foreach (var weightData in weightCandidates)
        {
            if (weightData.Count > 0)
            {
                if (weightValue < weightData.weight)
                {
                    return weightData;
                }
                weightValue -= weightData.weight;
            }
        }
        return weightCandidates.Last();
    }
    /// <summary>
    /// Unity's integer Range excludes maxValue, so results run from 0 to maxValue - 1.
    /// </summary>
    int GetRandomIntValue(int maxValue)
    {
        return UnityEngine.Random.Range(0, maxValue);
    }
    int CreateRandomGoupId(List<int> candidates)
    {
        return candidates[GetRandomIntValue(candidates.Count)];
    }

    string[] SplitString(string targetStr, string separator)
    {
        return targetStr.Split(new string[] { separator }, StringSplitOptions.None);
    }

    #endregion

    #region 2017/12/28 优化无尽随机掉吸铁石卡片的公式
    /// <summary>
    /// 初始化“不掉下落物”参数
    /// </summary>
    public static void InitOffGroupParam()
    {
        string time = Excel_Conf.GetConfigStringValue(Excel_Conf.DoNot_Use_OffGroupID_Date);
        if (string.IsNullOrEmpty(time))
        {
            return;
        }
        // The config holds a start date and an optional end date, separated by '-'. Without an
        // end, OffGroupEndTime keeps its earlier value, which is MinValue at first and gives no
        // window.
        var timeStr = time.Split('-');
        if(timeStr == null)
        {
            return;
        }
        // Each early return leaves the remaining fields and the ID list unchanged. On a first
        // call, a bad start date keeps nMaxCount at -1, so bInOffDate stays false.
        if (!GetDate(timeStr[0], out OffGroupStartTime))
        {
            return;
        }
        else
        {
            if(timeStr.Length > 1)
            {
                GetDate(timeStr[1], out OffGroupEndTime);
            }
        }
        nMaxCount = Excel_Conf.GetConfigIntValue(Excel_Conf.Max_Card_Num);
        if(nMaxCount <= 0)
        {
            return;
        }
        var groupIds = Excel_Conf.GetConfigStringValue(Excel_Conf.Off_GroupID_List);
        if(string.IsNullOrEmpty(groupIds))
        {
            return;
        }
        var groupIdStrList = groupIds.Split(new char[] { ',' });
        if (groupIdStrList == null || groupIdStrList.Length <= 0)
        {
            return;
        }
        // The list is cleared only once a non-empty ID string exists. Pieces that are not integers
        // are dropped.
        OffGroupIDList.Clear();
        int groupId = 0;
        foreach (var val in groupIdStrList)
        {
            if (int.TryParse(val, out groupId))
            {
                OffGroupIDList.Add(groupId);
            }
        }
    }

    private static void CheckCurNeedOffGroup()
    {
        var Now = DateTime.Now;
        // Both ends of the window are inclusive and are compared with local time. A maximum of 0
        // or less turns the window off.
        bInOffDate = nMaxCount > 0 && (Now >= OffGroupStartTime && Now <= OffGroupEndTime);
    }
    #endregion
}
