/*
 * Turns a reminder's id, texts and delay into a LocalNotification and passes it to a platform
 * notification service. NotificationManager is a lazily created singleton that holds one
 * INotificationServices, which NotificationServicesCreater always builds as
 * AndroidNotificationServices. Scheduling, cancelling by id and clearing all go through that
 * single service object.
 */
using UnityEngine;

namespace GameCore
{
    /// <summary>
    /// 通知实体
    /// </summary>
    public class LocalNotification
    {
        /// <summary>
        /// 标签
        /// </summary>
        public int RequestCode;

        /// <summary>
        /// 提示语句
        /// </summary>
        public string AlarmMsg;

        /// <summary>
        /// 名字
        /// </summary>
        public string Title;

        /// <summary>
        /// 通知消息
        /// </summary>
        public string Msg;

        /// <summary>
        /// X秒后触发
        /// </summary>
        public double SecondsFromNow;

        /// <summary>
        /// Copies the values as given, with no check on the delay or the texts.
        /// </summary>
        public void SetInfo(int requestCode, string alarmMsg, string title, string msg, double secondsFromNow)
        {
            RequestCode = requestCode;
            AlarmMsg = alarmMsg;
            Title = title;
            Msg = msg;
            SecondsFromNow = secondsFromNow;
        }

    }

    /// <summary>
    /// 本地实体创造类
    /// </summary>
    public static class NotificationCreater
    {
        public static LocalNotification Create(int requestCode, string alarmMsg, string title, string msg, double secondsFromNow)
        {
            LocalNotification localNotification = new LocalNotification();
            localNotification.SetInfo(requestCode, alarmMsg, title, msg, secondsFromNow);
            return localNotification;
        }
    }

    /// <summary>
    ///  Notification 映射管理类
    /// </summary>
    public static class NotificationServicesCreater
    {
        /// <summary>
        /// Every call returns a new Android service; NotificationManager calls it only in its
        /// constructor, so all requests share one service.
        /// </summary>
        public static INotificationServices Create()
        {
            return new AndroidNotificationServices();
        }
    }

    /// <summary>
    /// 通知管理器
    /// </summary>
    public class NotificationManager
    {
        /// <summary>
        /// 接口类
        /// </summary>
        private INotificationServices _notificationServices;


        /// <summary>
        /// Private, so the only instance is the one created through Instance.
        /// </summary>
        private NotificationManager()
        {
            _notificationServices = NotificationServicesCreater.Create();
        }

        private static NotificationManager _instance = null;

        /// <summary>
        /// Created on first access and then reused for every later call.
        /// </summary>
        public static NotificationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NotificationManager();
                }
                return _instance;
            }
        }

        /// <param name="requestCode">标签</param>
        /// <param name="alarmMsg">弹窗提示语句</param>
        /// <param name="title">标题</param>
        /// <param name="msg">通知内容</param>
        /// <param name="secondsFromNow">X秒后触发</param>
        public void StartLocalNotification(int requestCode, string alarmMsg, string title, string msg, double secondsFromNow)
        {

            // The request code becomes the id that CancelLocalNotification later uses to remove
            // this notification.
            var item = NotificationCreater.Create(requestCode, alarmMsg, title, msg, secondsFromNow);
            _notificationServices.ScheduleLocalNotification(item);
        }

        /// <summary>
        /// 清除所有通知
        /// </summary>    
        public void ClearLocalNotifications()
        {
            _notificationServices.ClearLocalNotifications();
        }

        /// <summary>
        /// 取消某个标签下的通知
        /// </summary>
        /// <param name="requestCode"></param>
        public void CancelLocalNotification(int requestCode)
        {
            _notificationServices.Cancel(requestCode);
        }

    }

}
