/*
 * Schedules local notifications through a native Java helper. While the app is paused it queues an
 * offline-earnings reminder for the next noon and a wheel-spin reminder; on resume it clears all
 * pending ones. RegNotification attaches the component, and its Awake creates the shared Java
 * object, so the static NotificationMessage overloads need that to have run. Every overload turns
 * its target time into a delay in whole seconds from now.
 */
using UnityEngine;
using System;

public class ThirdPartLocalNotifacation : MonoBehaviour
{
    private const string cfg_JavaClassName = "com.quararix.car.mynotifacation.MyNotifacation";
    private static ThirdPartLocalNotifacation g_Notice = null;
    private static AndroidJavaObject m_Java;
    /// <summary>
    /// Only the first call that passes a transform attaches the component. A null transform does
    /// nothing, so a later call can still register.
    /// </summary>
    public static void RegNotification(Transform trans = null)
    {
        if (g_Notice != null)
        {
            Debugger.LogWarning("已经注册过了");
            return;
        }

        if (trans != null)
        {
            g_Notice = trans.gameObject.AddMissingComponent<ThirdPartLocalNotifacation>();
        }
    }

    public static void NotificationMessage(string message, int hour, bool isRepeatDay)
    {
        int year = System.DateTime.Now.Year;
        int month = System.DateTime.Now.Month;
        int day = System.DateTime.Now.Day;
        // Uses today's date at the given hour. An hour outside 0 to 23 makes the DateTime
        // constructor throw.
        System.DateTime newDate = new System.DateTime(year, month, day, hour, 0, 0);
        NotificationMessage(message, newDate, isRepeatDay);
    }

    public static void NotificationMessage(string message, System.DateTime newDate, bool isRepeatDay)
    {
        var sceonds = (newDate - System.DateTime.Now).TotalSeconds;
        UnityEngine.Debug.Log("sceonds:" + sceonds);
        m_Java.CallStatic("ShowNotification", Application.productName, string.Empty, message, (int)(sceonds), isRepeatDay);
    }

    public static void NotificationMessage(string message, float afterSeconds, bool isRepeatDay)
    {
        System.DateTime newDate = System.DateTime.Now;
        newDate = newDate.AddSeconds(afterSeconds);
        NotificationMessage(message, newDate, isRepeatDay);
    }

    private void RegLocalNotifacation()
    {
        // The Java object is static, so it is created and the channel set up only once, by
        // whichever of Awake, Start or CleanNotification gets here first.
        if (m_Java == null)
        {
            m_Java = new AndroidJavaObject(cfg_JavaClassName);
            m_Java.CallStatic("CreateChannel");
        }
    }

    private void Awake()
    {
        CleanNotification();
    }


    void Start()
    {
        RegLocalNotifacation();
    }

    /// <summary>
    /// Going to the background schedules both reminders. Coming back clears every pending
    /// notification, including ones that have not fired.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            OfflineNotifacation();
            PrizeNotifacation();
        }
        else
        {
            CleanNotification();
        }
    }

    private void CleanNotification()
    {
        if (m_Java == null)
        {
            RegLocalNotifacation();
        }
        m_Java.CallStatic("ClearNotification");
    }

    private void OfflineNotifacation()
    {
        DateTime dt = System.DateTime.Now;
        // Targets the next noon. At 15:00 that is tomorrow 12:00, 75600 seconds away; at 09:30 it
        // is today 12:00, 9000 seconds away. The earnings total is computed for those seconds.
        bool isPastNoon = dt.Hour >= 12;
        DateTime tempDt = new DateTime(dt.Year, dt.Month, dt.Day, 12, 0, 0);
        if (isPastNoon)
        {
            tempDt = tempDt.AddDays(1);
        }
        var value = PowerUpMgr.GetAllCarOfflineEarningsBySecond((int)(tempDt - dt).TotalSeconds);
        if(!string.IsNullOrEmpty(value))
        {
            string text = Util.GetTransLationText("Push_OffLineBonusFull", value);
            bool repeat = Application.platform != RuntimePlatform.Android;
            if (!string.IsNullOrEmpty(text))
            {
                NotificationMessage(text, tempDt, repeat);
            }
        }
        Debugger.Log("offlineReward={0}", value);
    }

    private void PrizeNotifacation()
    {
        DateTime dt = System.DateTime.Now;
        var timer = UIWheelsurfMgr.GetInstance().GetWheelsurfTime();
        // A time of zero or less falls back to the next fixed slot; otherwise the reminder goes
        // out after that many seconds. Either way the result is then moved out of the quiet
        // windows.
        if (timer <= 0)
        {
            dt = GetNextNotifacationTime(dt);
        }
        else
        {
            dt = dt.AddSeconds(timer);
        }
        string text = Util.GetTransLationText("Push_SpinFull");
        if (!string.IsNullOrEmpty(text))
        {
            NotificationMessage(text, CalcPrizeDateTime(dt), false);
        }
    }

 

    private DateTime CalcPrizeDateTime(DateTime dt)
    {
        // Moves a time out of two windows: 13:00–14:59:59 becomes 14:59:59, and 22:00 to the next
        // morning's 08:59:59 becomes that 08:59:59. Times up to 08:59:59 are checked against the
        // previous evening, later ones against this evening. Example: 23:30 gives tomorrow
        // 08:59:59, 03:00 gives today 08:59:59, and 17:00 comes back unchanged.
        DateTime time1300 = new DateTime(dt.Year, dt.Month, dt.Day, 13, 0, 0);
        DateTime time1500 = new DateTime(dt.Year, dt.Month, dt.Day, 14, 59, 59);
        if (dt >= time1300 && dt <= time1500)
        {
            return time1500;
        }
        DateTime time2200 = new DateTime(dt.Year, dt.Month, dt.Day, 22, 0, 0);
        DateTime time0900 = new DateTime(dt.Year, dt.Month, dt.Day, 8, 59, 59);
        if (dt > time0900)
        {
            time0900 = time0900.AddDays(1);
        }
        else
        {
            time2200 = time2200.AddDays(-1);
        }
        if (dt >= time2200 && dt <= time0900)
        {
            return time0900;
        }
        return dt;
    }

    private DateTime GetNextNotifacationTime(DateTime dt)
    {
        // Returns the next of the two daily slots, 08:59:59 and 14:59:59. From 14:59:59 on, it
        // rolls over to tomorrow's 08:59:59.
        DateTime time = new DateTime(dt.Year, dt.Month, dt.Day, 8, 59, 59);
        if (dt < time)
        {
            return time;
        }
        time = new DateTime(dt.Year, dt.Month, dt.Day, 14, 59, 59);
        if (dt < time)
        {
            return time;
        }
        time = new DateTime(dt.Year, dt.Month, dt.Day, 8, 59, 59);
        time = time.AddDays(1);
        return time;
    }
}
