#region Header
/**
 * 名称：游戏排行榜模块
 * 描述: 负责排行榜界面更新
 */
#endregion
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// Lazily created singleton that serves leaderboard data from Global.gPlayerData.RankDataDic. It
/// requests data from the server when a refresh is due or nothing is cached for that type. Only one
/// callback is held: a second request made before a reply replaces the first, and the reply calls
/// whichever callback is stored, once.
/// </summary>
public class RankMgr
{
    static RankMgr g_Instance = null;

    //下次刷新时间
    public float RefreshEndLessRankTime;
    //下次刷新时间
    public float RefreshMapLevelRankTime;
    public static RankMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new RankMgr();
        }
        return g_Instance;
    }

    System.Action m_GetRankDataCallBack;
    int m_RequestRankIntervalTime = 1;

    /// <summary>
    /// Finds the player's entry by matching sort against mySort. Returns null when nothing is
    /// cached or when the player's place is not among the returned ranks.
    /// </summary>
    public RankScoreData getMyRankData(RankType type)
    {
        if (Global.gPlayerData.RankDataDic.ContainsKey(type))
        {
            RankServerData data = Global.gPlayerData.RankDataDic[type];
            var list = data.result.ranks;
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].sort == data.result.mySort)
                {
                    return list[i];
                }
            }
        }
        return null;
    }
    public void GetRankDataByType(RankType type, System.Action callBack)
    {
        //判断是否到了刷新时间
        bool isCanRefresh = false;
        if (type == RankType.EndLess)
        {
            if (RefreshEndLessRankTime <= 0f)
            {
                isCanRefresh = true;
            }
        }
        else
        {
            if (RefreshMapLevelRankTime <= 0f)
            {
                isCanRefresh = true;
            }
        }

        // When no refresh is due and data is cached, the callback runs at once without a request.
        if (isCanRefresh)
        {
            m_GetRankDataCallBack = callBack;
            ThirdPartNotifacation.RequestRankData(type, SuccessCallback, ErrorBack);
        }
        else
        {
            if (Global.gPlayerData.RankDataDic.ContainsKey(type))
            {
                callBack();
            }
            else
            {
                m_GetRankDataCallBack = callBack;
                ThirdPartNotifacation.RequestRankData(type, SuccessCallback, ErrorBack);
            }
        }
    }

    /// <summary>
    /// The callback still runs on failure, so the caller must read the cache itself rather than
    /// assume fresh data.
    /// </summary>
    void ErrorBack(string obj)
    {
        Debugger.Log("排行榜数据请求失败  error=" + obj);
        if (m_GetRankDataCallBack != null)
        {
            m_GetRankDataCallBack();
            m_GetRankDataCallBack = null;
        }
    }

    void SuccessCallback(string text)
    {
        // 解析JSON返回数据
        Debugger.Log("SuccessCallback =" + text);

        JsonData jsonData = JsonMapper.ToObject(text);
        // A reply without STATE leaves the cache untouched but still completes the callback.
        if (!((IDictionary)jsonData["result"]).Contains("STATE"))
        {
            if (m_GetRankDataCallBack != null)
            {
                m_GetRankDataCallBack();
                m_GetRankDataCallBack = null;
            }
            return;
        }
        // STATE is tested as a substring of its JSON text, so any state containing success counts.
        string stateStr = jsonData["result"]["STATE"].ToJson();
        if (((IDictionary)jsonData["result"]).Contains("type"))
        {
            // The type decides which refresh field and cache key are updated; any type other than
            // endless counts as map level.
            int type = Util.Str2Int(jsonData["result"]["type"].ToJson());

            if (type == (int)RankType.EndLess)
            {
                // The refresh time is updated even when the state is not success.
                if (((IDictionary)jsonData["result"]).Contains("refreshRemainTime"))
                {
                    RefreshEndLessRankTime = Util.Str2Int(jsonData["result"]["refreshRemainTime"].ToJson());
                }
            }
            else
            {
                if (((IDictionary)jsonData["result"]).Contains("refreshRemainTime"))
                {
                    RefreshMapLevelRankTime = Util.Str2Int(jsonData["result"]["refreshRemainTime"].ToJson());
                }
            }

            if (stateStr.Contains("success"))
            {
                if (Global.gPlayerData.RankDataDic.ContainsKey((RankType)type))
                {
                    RankServerData sdata = Global.gPlayerData.RankDataDic[(RankType)type];
                    if (((IDictionary)jsonData["result"]).Contains("ranks"))
                    {
                        // The cached list is cleared and refilled in place only when the reply has
                        // ranks; mySort and type are updated either way.
                        sdata.result.ranks.Clear();
                        JsonData ranks = jsonData["result"]["ranks"];
                        foreach (JsonData rank in ranks)
                        {
                            RankScoreData tepData = new RankScoreData();
                            tepData.name = rank["name"].ToString();
                            tepData.score = Convert.ToDouble(rank["score"].ToJson(), System.Globalization.CultureInfo.InvariantCulture);
                            tepData.sort = (int)rank["sort"];
                            sdata.result.ranks.Add(tepData);
                        }
                    }
                    sdata.result.mySort = Util.Str2Int(jsonData["result"]["mySort"].ToJson());
                    sdata.result.type = type;
                    Global.gPlayerData.RankDataDic[(RankType)type] = sdata;
                }
                else
                {
                    RankServerData sdata = new RankServerData();
                    sdata.result = new RankResultData();
                    sdata.result.ranks = new List<RankScoreData>();
                    if (((IDictionary)jsonData["result"]).Contains("ranks"))
                    {
                        JsonData ranks = jsonData["result"]["ranks"];
                        foreach (JsonData rank in ranks)
                        {
                            RankScoreData tepData = new RankScoreData();
                            tepData.name = rank["name"].ToString();
                            tepData.score = Convert.ToDouble(rank["score"].ToJson(), System.Globalization.CultureInfo.InvariantCulture);
                            tepData.sort = (int)rank["sort"];
                            sdata.result.ranks.Add(tepData);
                        }
                    }
                    sdata.result.mySort = Util.Str2Int(jsonData["result"]["mySort"].ToJson());
                    sdata.result.type = type;
                    Global.gPlayerData.RankDataDic[(RankType)type] = sdata;
                }
            }
        }
        // Every reply that has STATE ends here, and the callback is cleared so it never runs
        // twice.
        if (m_GetRankDataCallBack != null)
        {
            m_GetRankDataCallBack();
            m_GetRankDataCallBack = null;
        }
    }
}


/// <summary>
/// Serializable shape of a cached server reply; result holds the ranks and the player's place.
/// </summary>
[Serializable]
public class RankServerData
{
    public RankResultData result;
    public string response;
    public string desc;
}

[Serializable]
public class RankResultData
{
    public string gameID;
    public List<RankScoreData> ranks;
    /// <summary>
    /// The player's place, matched against RankScoreData.sort by getMyRankData.
    /// </summary>
    public int mySort;
    public int type;
    public string playerID;
    public string STATE;
    public string RankDesc;
}

[Serializable]
public class RankScoreData
{
    public string name;
    public double score;
    public int sort;

}
