// Stands in for the Simple Android Notifications plugin: scheduled notifications are printed and kept
// instead of being handed to the device.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon
    {
        Bell,
        Event
    }

    public static class NotificationManager
    {
        static readonly List<NotificationParams> scheduled = new List<NotificationParams>();
        static int lastId;

        /// <summary>HOST: every notification scheduled so far, in order.</summary>
        public static IReadOnlyList<NotificationParams> Scheduled => scheduled;

        public static int SendWithAppIcon(TimeSpan delay, string title, string message, Color smallIconColor,
            NotificationIcon smallIcon)
        {
            var notification = new NotificationParams
            {
                Id = ++lastId,
                Delay = delay,
                Title = title,
                Message = message,
                Ticker = message,
                SmallIcon = smallIcon,
                SmallIconColor = smallIconColor
            };
            scheduled.Add(notification);
            Debug.Log("[Notifications] #" + notification.Id + " in " + delay + ": " + title + " - " + message);
            return notification.Id;
        }
    }
}
