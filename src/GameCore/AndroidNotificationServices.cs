/*
 * Stands in for the device's local notification service: there is no device here, so the
 * scheduled notifications are only kept by request code until cancelled or cleared.
 */
using System.Collections.Generic;

namespace GameCore
{
    public class AndroidNotificationServices : INotificationServices
    {
        Dictionary<int, LocalNotification> mScheduled = new Dictionary<int, LocalNotification>();

        public void ClearLocalNotifications()
        {
            mScheduled.Clear();
        }

        public void ScheduleLocalNotification(LocalNotification notification)
        {
            mScheduled[notification.RequestCode] = notification;
        }

        public void Cancel(int requestCode)
        {
            mScheduled.Remove(requestCode);
        }
    }
}
