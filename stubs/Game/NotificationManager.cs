// Stand-in for the Simple Android Notifications plugin (Assets.SimpleAndroidNotifications.NotificationManager).
// Nothing reaches a device: each call is printed and kept in NotificationManager.Scheduled; CancelAll clears it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public static class NotificationManager
    {
        public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();
        static int nextId = 1;

        public static int Send(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            return SendCustom(new NotificationParams { Id = nextId++, Delay = delay, Title = title, Message = message, Ticker = message, SmallIcon = smallIcon, SmallIconColor = smallIconColor, LargeIcon = "" });
        }

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon = NotificationIcon.Bell)
        {
            return SendCustom(new NotificationParams { Id = nextId++, Delay = delay, Title = title, Message = message, Ticker = message, SmallIcon = smallIcon, SmallIconColor = smallIconColor, LargeIcon = "app_icon" });
        }

        public static int SendCustom(NotificationParams p)
        {
            Scheduled.Add(p);
            Console.WriteLine("[Notification] scheduled #" + p.Id + " in " + p.Delay + ": " + p.Title + " - " + p.Message);
            return p.Id;
        }

        public static void CancelAll()
        {
            Console.WriteLine("[Notification] cancel all (" + Scheduled.Count + ")");
            Scheduled.Clear();
        }
    }
}
