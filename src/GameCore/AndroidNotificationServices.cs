/*
 * Stands in for the device's local notification service: there is no device here, so the
 * scheduled notifications are only kept by request code until cancelled or cleared, and each
 * change is written to the log as the device would show it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameCore
{
    public class AndroidNotificationServices : INotificationServices
    {
        Dictionary<int, LocalNotification> mScheduled = new Dictionary<int, LocalNotification>();

        public void ClearLocalNotifications()
        {
            if (mScheduled.Count > 0) Debug.Log("[Notification] cleared " + mScheduled.Count);
            mScheduled.Clear();
        }

        public void ScheduleLocalNotification(LocalNotification notification)
        {
            mScheduled[notification.RequestCode] = notification;
            Debug.Log(string.Format("[Notification] #{0} in {1:0} s: {2} - {3}", notification.RequestCode, notification.SecondsFromNow, notification.Title, notification.Msg));
        }

        public void Cancel(int requestCode)
        {
            if (mScheduled.Remove(requestCode)) Debug.Log("[Notification] #" + requestCode + " cancelled");
        }
    }
}
