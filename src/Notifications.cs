/*
 * Schedules local Android notifications that use the app icon. Send schedules one notification
 * after a delay in seconds and returns the manager's id for it. CreateNotifiesForMonth schedules a
 * fixed series of reminders titled with the product name.
 */
using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

public class Notifications : MonoBehaviour {

    public static int Send(int delay, string title, string message)
    {
        return NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(delay), title, message, Color.white, NotificationIcon.Bell);
    }

    public static int Send(int delay, string title, string message, Color color)
    {
        return NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(delay),
                title, message, color, NotificationIcon.Event);
    }

    public static void CreateNotifiesForMonth(string message)
    {//1 2 3 5 7 10 14 19 21 30
        int[] delays = new int[]{ 1, 2, 3, 5, 7, 10, 14, 19, 21, 30 };
        for (int i = 0; i < delays.Length; i++)
        {
            // Each delay counts in days from now, not from the previous reminder, so ten reminders
            // land between day 1 and day 30; their ids are discarded.
            NotificationManager.SendWithAppIcon(TimeSpan.FromDays(delays[i]), Application.productName,
                message, Color.green, NotificationIcon.Event);
        }
    }
	
}
