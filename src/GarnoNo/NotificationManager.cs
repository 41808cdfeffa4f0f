// The phone's local notification centre is a device: this stand-in keeps and prints what the game
// schedules instead of handing it to the operating system.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GarnoNo
{
    public static class NotificationManager
    {
        public static readonly List<KeyValuePair<DateTime, string>> Scheduled = new List<KeyValuePair<DateTime, string>>();

        public static void RegisterNotificationConsent()
        {
            Debug.Log("Notifications: asking the player for consent");
        }

        public static void ScheduleNotification(string message, DateTime fireTimeUtc)
        {
            Scheduled.Add(new KeyValuePair<DateTime, string>(fireTimeUtc, message));
            Debug.Log(string.Format("Notifications: scheduled for {0:u}: {1}", fireTimeUtc, message));
        }

        public static void ClearAllNotifications()
        {
            Scheduled.Clear();
            Debug.Log("Notifications: cleared");
        }
    }
}
