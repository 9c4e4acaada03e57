/*
 * Keeps a counter of free spin grants, capped at maxLuckDrawNum, and a countdown in SpinFreeTime,
 * both stored in the global player data. GetMaxFreeTime reports how long until the counter is
 * full. RefreshTime catches the counter and countdown up with the seconds elapsed since
 * LastOffLineTime. It syncs with the server only when grants were added, and raises the spin
 * red-point event unless the counter was already full.
 */
using System;
using Game;

public class SpinMgr
{
    static int maxLuckDrawNum = 3;

    /// <summary>
    /// Returns -1 once the counter is full. Otherwise it returns the current countdown plus one
    /// configured interval for each further missing grant, so counter 0, countdown 200 and interval
    /// 600 give 200 + 600 * 2 = 1400.
    /// </summary>
    public static float GetMaxFreeTime()
    {
        if (Global.gPlayerData.SpinRewardNum < maxLuckDrawNum)
        {
            var num = maxLuckDrawNum - Global.gPlayerData.SpinRewardNum;
            if (num > 1)
            {
                var time = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
                return Global.gPlayerData.SpinFreeTime + time * (num - 1);
            }
            return Global.gPlayerData.SpinFreeTime;
        }
        return -1;
    }

    /// <summary>
    /// 重新计算免费转盘时间
    /// </summary>
    public static void RefreshTime()
    {
        if (Global.gPlayerData.SpinRewardNum >= maxLuckDrawNum)
        {
            return;
        }

        var outLineTime = Global.gPlayerData.LastOffLineTime.Ticks;
        var newTime = DateTime.Now.Ticks;
        // Elapsed whole seconds between the stored offline time and now.
        int resultSenond = (int)((newTime - outLineTime) / TimeSpan.TicksPerSecond);

        int time = Excel_Conf.GetConfigIntValue(Excel_Conf.SPIN_MaxIntervalTimes);
        var num = maxLuckDrawNum - Global.gPlayerData.SpinRewardNum;

        float countDownTime = Global.gPlayerData.SpinFreeTime;
        // The running countdown has expired, so one grant is earned at once and the leftover
        // seconds pay for further grants, one per full interval.
        if (resultSenond >= countDownTime)
        {
            int currNum = 0;
            currNum++;

            float tempTime = resultSenond - countDownTime;
            // Example with counter 1 (one grant missing), countdown 100, interval 600 and elapsed
            // 800: tempTime is 700, which covers one interval, so currNum reaches 2 and the
            // counter is filled with the countdown set to 0. With elapsed 400 instead, tempTime is
            // 300, and the next countdown becomes 600 - 300 = 300.
            for (int i = 0; i < 3; i++)
            {
                if (tempTime >= time)
                {
                    tempTime -= time;
                    currNum++;
                    if (currNum >= num)
                    {
                        break;
                    }
                }
                else
                {
                    // Converts the leftover seconds into the time still remaining until the next
                    // grant.
                    tempTime = time - tempTime;
                    break;
                }
            }

            if (currNum >= num)
            {
                Global.gPlayerData.SpinRewardNum = maxLuckDrawNum;
                Global.gPlayerData.SpinFreeTime = 0;
            }
            else
            {
                Global.gPlayerData.SpinRewardNum += currNum;
                Global.gPlayerData.SpinFreeTime = tempTime;
            }
            ServerMgr.GetInstance().SendServerSpinFreeNum();
        }
        else
        {
            // The countdown is not yet due, so it only shrinks by the elapsed seconds and is
            // capped at one interval.
            var tempTime = countDownTime - resultSenond;
            if (tempTime >= time)
            {
                tempTime = time;
            }
            Global.gPlayerData.SpinFreeTime = tempTime;
        }

        EventManager.Trigger("RefreshSpinRedPoint");
    }
}
