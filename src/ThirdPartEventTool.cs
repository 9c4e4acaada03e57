/*
 * Sends analytics events to both ThirdPartAppsFlyer and ThirdPartTalkingData. Init starts both and
 * sets IsEventInit, and before that every send returns without doing anything. Most events put a
 * level or count into the event name as a "_N" suffix. The parameter dictionary is either empty or
 * has one entry, and it is copied into a Dictionary<string, object> for TalkingData.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThirdPartEventTool
{
    static bool IsEventInit = false;

    public static void Init(Transform trans = null)
    {
        ThirdPartAppsFlyer.init(trans);

        ThirdPartTalkingData.init();

        IsEventInit = true;
    }

    /// <summary>
    /// 车辆等级
    /// </summary>
    /// <param name="num">等级:0-30</param>
    public static void UnitCarModelNum(int num)
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        // The enum's ToString gives its member name, so num 12 produces "get_car_model_num_12".
        SendEvent(ThirdPartEventType.get_car_model_num.ToString() + "_" + num, paramDict);
    }

    /// <summary>
    /// 看视频获取到汽车成功
    /// </summary>    
    public static void UnitWatchVideoWin()
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        SendEvent(ThirdPartEventType.watch_video_win.ToString(), paramDict);
    }

    /// <summary>
    /// 穿山甲看视频打点
    /// </summary>    
    public static void UnitWatchVideoWinCSJ()
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        SendEvent(ThirdPartEventType.watch_video_win_csj.ToString(), paramDict);
    }

    /// <summary>
    /// 完成地图总量
    /// </summary>
    /// <param name="num">完成次数:1-无限</param>
    /// <param name="Level">地图等级</param>
    public static void UnitFinishMap(int num, int Level)
    {
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        // A num equal to EndResult_Win's value gives {"WinCount":"win"}; any other value, such as
        // 3, gives {"LoseCount_3":"lose"}. The level goes into the event name.
        if (num == (int)EndResult.EndResult_Win)
        {
            paramDict["WinCount"] = "win";
        }
        else
        {
            paramDict["LoseCount_" + num.ToString()] = "lose";
        }

        SendEvent(ThirdPartEventType.finish_map.ToString() + "_" + Level, paramDict);
    }
    /// <summary>
    /// 完成多人竞速量
    /// </summary>
    /// <param name="num">完成次数:1-无限</param>
    /// <param name="Level">地图等级</param>
    public static void UnitFinish_multimap(int num, int Level)
    {
        // Same encoding as UnitFinishMap, but under the finish_multimap event name.
        Dictionary<string, string> paramDict = new Dictionary<string, string>();
        if (num == (int)EndResult.EndResult_Win)
        {
            paramDict["WinCount"] = "win";
        }
        else
        {
            paramDict["LoseCount_" + num.ToString()] = "lose";
        }

        SendEvent(ThirdPartEventType.finish_multimap.ToString() + "_" + Level, paramDict);
    }

    /// <summary>
    /// 购买金卡
    /// </summary>
    /// <param name="Level"></param>
    public static void UnitBuyGainCard(int Level)
    {
        // Like the other level events, this one sends the level only in the name, for example
        // "buy_gaincard_4", with no parameters.
        SendEvent(ThirdPartEventType.buy_gaincard.ToString() + "_" + Level, new Dictionary<string, string>());
    }

    /// <summary>
    /// 购买月卡
    /// </summary>
    /// <param name="Level"></param>
    public static void UnitBuyDiscountCard(int Level)
    {
        SendEvent(ThirdPartEventType.buy_discount_card.ToString() + "_" + Level, new Dictionary<string, string>());
    }

    /// <summary>
    /// 充值打点
    /// </summary>
    /// <param name="Level"></param>
    public static void UnitCharge(int Level)
    {
        SendEvent(ThirdPartEventType.Charge.ToString() + "_" + Level, new Dictionary<string, string>());
    }

    /// <summary>
    /// 限时打点
    /// </summary>
    /// <param name="Level"></param>
    public static void UnitTimeItem(int Level)
    {
        SendEvent(ThirdPartEventType.TimeItem.ToString() + "_" + Level, new Dictionary<string, string>());
    }

    /// <summary>
    /// 完成第一次地图
    /// </summary>
    /// <param name="num">是否完成：1：完成</param>
    /// <param name="Level">地图等级</param>
    public static void UnitFristFinishMap(int num, int Level)
    {
    }

    /// <summary>
    /// 赛车等级打点
    /// </summary>
    /// <param name="Level">等级:0-30</param>
    public static void UnitCarLevel(int Level)
    {
        SendEvent(ThirdPartEventType.unlock_new_car.ToString() + "_" + Level, new Dictionary<string, string>());
    }



    /// <summary>
    /// 发送通用事件
    /// </summary>
    /// <param name="eType"></param>
    public static void UnitEvent(ThirdPartEventType eType)
    {
        // Sends the bare enum name with no parameters.
        SendEvent(eType, new Dictionary<string, string>());
    }

    /// <summary>
    /// Forwards the same way as the string overload but does not log.
    /// </summary>
    private static void SendEvent(ThirdPartEventType eType, Dictionary<string, string> paramDict)
    {
        if (IsEventInit)
            ThirdPartAppsFlyer.onEvent(eType.ToString(), paramDict);
        else
            return;
        // A copy is needed because TalkingData takes object values and a Dictionary<string,
        // string> cannot be passed as Dictionary<string, object>. Null or empty input gives an
        // empty dictionary.
        Dictionary<string, object> dataDic = new Dictionary<string, object>();
        if (paramDict != null && paramDict.Count > 0)
        {
            foreach (var item in paramDict)
            {
                dataDic[item.Key] = item.Value;
            }
        }
        ThirdPartTalkingData.onEvent(eType.ToString(), dataDic);
    }
    private static void SendEvent(string eEvent, Dictionary<string, string> paramDict)
    {
        if (IsEventInit)
            ThirdPartAppsFlyer.onEvent(eEvent, paramDict);
        else
            return;

        Dictionary<string, object> dataDic = new Dictionary<string, object>();
        if (paramDict != null && paramDict.Count > 0)
        {
            foreach (var item in paramDict)
            {
                dataDic[item.Key] = item.Value;
            }
        }
        ThirdPartTalkingData.onEvent(eEvent, dataDic);
        // Logs only after both services have been called, so nothing is logged before Init.
        Debugger.Log("SendEvent=" + eEvent);
    }
}
