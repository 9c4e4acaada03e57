#region Header

/**
 * 名称：大转盘管理类
 * 描述：完成对大转盘功能的一些管理操作
*/

#endregion

using UnityEngine;

/// <summary>
/// Lazily created single instance that computes how long until stored free spins are back at the
/// cap.
/// </summary>
public class UIWheelsurfMgr
{
    private static UIWheelsurfMgr g_Instance;

    public UIWheelsurfMgr()
    {

    }

    /// <summary>
    /// 获取大转盘管理实例
    /// </summary>
    /// <returns></returns>
    public static UIWheelsurfMgr GetInstance()
    {
        if (g_Instance == null)
        {
            g_Instance = new UIWheelsurfMgr();
        }

        return g_Instance;
    }

    /// <summary>
    /// 获得大转盘次数倒计时 单位（秒）
    /// </summary>
    /// <returns></returns>
    public float GetWheelsurfTime()
    {
        int maxFreeTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxTimes);
        int intervalTimes = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
        int leftFreeTimes = maxFreeTimes - Global.gPlayerData.SpinRewardNum;
        // Returns -1 when stored spins already reach the cap. The first missing spin takes
        // SpinFreeTime and each further one a full interval: with cap 5, 2 stored, interval 1800
        // and SpinFreeTime 600, the result is 600 + 2 * 1800 = 4200 seconds.
        float time = -1;
        if (leftFreeTimes > 0)
        {
            if (leftFreeTimes == 1)
            {
                time = Global.gPlayerData.SpinFreeTime;
            }
            else
            {
                time = Global.gPlayerData.SpinFreeTime + (leftFreeTimes - 1) * intervalTimes;
            }
        }

        return time;
    }
}
