// Stand-in for the game's Android plug-in com.quararix.car.mynotifacation.MyNotifacation (local notifications): keeps the scheduled notifications and prints them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugins
{
    public class MyNotifacation
    {
        public sealed class Scheduled
        {
            public string title, subtitle, message;
            public DateTime at;
            public bool repeat;
            public override string ToString() { return at.ToString("yyyy-MM-dd HH:mm:ss") + (repeat ? " (daily) " : " ") + title + ": " + message; }
        }

        /// <summary>The notifications waiting to be shown, in the order they were scheduled.</summary>
        public static readonly List<Scheduled> Pending = new List<Scheduled>();
        public static bool ChannelCreated;

        public static void CreateChannel() { ChannelCreated = true; }

        public static void ClearNotification() { Pending.Clear(); Debug.Log("[Notification plug-in] cleared"); }

        public static void ShowNotification(string title, string subtitle, string message, int seconds, bool repeat)
        {
            var n = new Scheduled { title = title, subtitle = subtitle, message = message, at = DateTime.Now.AddSeconds(seconds), repeat = repeat };
            Pending.Add(n);
            Debug.Log("[Notification plug-in] scheduled " + n);
        }
    }
}
