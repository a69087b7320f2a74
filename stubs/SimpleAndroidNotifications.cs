// Stand-in for the Simple Android Notifications plugin (namespace
// Assets.SimpleAndroidNotifications): local notifications are kept in a list with their delay and
// text, and logged, instead of being handed to the device. CancelAll clears the list.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Message
    }

    public static class NotificationManager
    {
        public class Scheduled
        {
            public TimeSpan Delay;
            public string Title;
            public string Message;
            public Color SmallIconColor;
            public NotificationIcon SmallIcon;
        }

        public static readonly List<Scheduled> Notifications = new List<Scheduled>();

        public static void SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor, NotificationIcon smallIcon)
        {
            Notifications.Add(new Scheduled { Delay = delay, Title = title, Message = message, SmallIconColor = smallIconColor, SmallIcon = smallIcon });
            Debug.Log("Notification in " + delay + ": " + title + " - " + message);
        }

        public static void CancelAll()
        {
            Notifications.Clear();
            Debug.Log("Notifications cancelled");
        }
    }
}
