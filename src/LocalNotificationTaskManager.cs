/*
 * Stores pending reminders as text in PlayerPrefs, one entry per type name, and turns them into
 * operating system notifications when asked. AddLocalNotificationEvent writes an eight-field
 * record that ends with a Unix timestamp of the fire time. ScheduleLocalNotifications clears
 * everything, reads each name listed in EventTypeNames back through LocalNotificationEvent, and
 * hands the pending ones to NotificationManager. A name's position in EventTypeNames is the
 * notification id used for both scheduling and cancelling, so the order of that list ties stored
 * records to what the phone shows.
 */
using UnityEngine;
using System.Collections.Generic;
using GameCore;

/// <summary>
/// local notification管理器
/// 一般用于，前后台切换，或离开游戏操作
/// 注意：需要系统支持,首先检测当前设备是否可行
/// </summary>
public class LocalNotificationTaskManager : MonoBehaviour
{

    /// <summary>
    /// 予加载的通知名(以字符串标记，方便添删和存储)
    /// </summary>
    public List<string> EventTypeNames;

    /// <summary>
    /// 本地通知是否可行
    /// </summary>
    public bool LocalNotificationEnabled = true;

    /// <summary>
    /// Clearing at startup keeps notifications left from an earlier run from firing while the game
    /// is open.
    /// </summary>
    protected virtual void Awake()
    {
        ClearLocalNotifications();
    }

    public virtual void ScheduleLocalNotifications()
    {


        // Everything is cleared before rescheduling, so a record deleted from PlayerPrefs also
        // disappears from the phone.
        ClearLocalNotifications();

        if (LocalNotificationEnabled)
        {
            for (int i = 0; i < EventTypeNames.Count; i++)
            {
                if (!PlayerPrefs.HasKey(EventTypeNames[i]))
                {
                    continue;
                }

                LocalNotificationEvent evt = new LocalNotificationEvent();
                // A record that fails to parse leaves Timestamp at 0, so SecondsFromNow is 0 and
                // the record is skipped. Records already past are skipped too, as are records that
                // fall in sleep hours without being allowed then.
                evt.SetFields(PlayerPrefs.GetString(EventTypeNames[i], string.Empty));
                if (evt.SecondsFromNow > 0 && evt.CanTrigger)
                {
                    // The id passed is the list index i, not the RequestCode stored in the record.
                    GameCore.NotificationManager.Instance.StartLocalNotification(i, evt.AlarmMsg, evt.Title, evt.Msg, evt.SecondsFromNow);
                }

            }
        }
    }

    /// <summary>
    /// 立刻清除所有通知
    /// </summary>
    public void ClearLocalNotifications()
    {
        GameCore.NotificationManager.Instance.ClearLocalNotifications();
        // Each index is cancelled one by one as well as clearing all.
        for (int i = 0; i < EventTypeNames.Count; i++)
        {
            GameCore.NotificationManager.Instance.CancelLocalNotification(i);
        }
    }

    /// <summary>
    /// Cancels the scheduled id for key if the name is listed, then deletes its record and saves to
    /// disk at once. The record is deleted even when the name is not in EventTypeNames.
    /// </summary>
    public void CancelNotification(string key)
    {
        for (int i = 0; i < EventTypeNames.Count; i++)
        {
            if (EventTypeNames[i] == key)
            {
                GameCore.NotificationManager.Instance.CancelLocalNotification(i);
                break;
            }
        }

        PlayerPrefs.DeleteKey(key);
        HosDiskSaver.GetSingle().Save(true);
    }

    /// <summary>
    /// 添加消息
    /// 类型：通知触发时间
    /// 通知内容：提示语，标题，内容
    /// </summary>
    /// <param name="requestCode">标签id</param>
    public void AddLocalNotificationEvent(int requestCode, string typeName,
        LocalNotificationType type, string alarmMsg, string title, string msg, double secondsFromNow,
        bool isTriggerInSleepTime)
    {
        // Every record is stored as allowed in sleep hours whatever the caller passes, so the
        // sleep-time check in CanTrigger never holds back a stored event.
        isTriggerInSleepTime = true;
        switch (type)
        {
            case LocalNotificationType.TypeExclusiveAndIrreplaceable:
                string localNotificationCommand = PlayerPrefs.GetString(typeName, string.Empty);
                bool hasPendingNotification = false;
                if (!string.IsNullOrEmpty(localNotificationCommand))
                {
                    LocalNotificationEvent localNoticeEvt = new LocalNotificationEvent();
                    localNoticeEvt.SetFields(localNotificationCommand);
                    hasPendingNotification = localNoticeEvt.SecondsFromNow > 0;
                }
                if (!hasPendingNotification)
                {
                    PlayerPrefs.SetString(typeName,
                        string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", requestCode, typeName, (int)type, alarmMsg, title, msg, Utility.ConvertToUnixTimestamp(ServerTime.Now.AddSeconds(secondsFromNow)), isTriggerInSleepTime ? 1 : 0));
                }
                break;
            // Replaceable types overwrite any earlier record of the same name, so each name holds
            // at most one pending reminder. Fields are joined with '|', so a title or message
            // containing '|' yields a record that SetFields ignores.
            case LocalNotificationType.TypeExclusiveAndReplaceable:
                PlayerPrefs.SetString(typeName,
                    string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}", requestCode, typeName, (int)type, alarmMsg, title, msg, Utility.ConvertToUnixTimestamp(ServerTime.Now.AddSeconds(secondsFromNow)), isTriggerInSleepTime ? 1 : 0));
                break;
        }
    }
}

/// <summary>
///本地通知事件数据
/// </summary>
public class LocalNotificationEvent
{

    /// <summary>
    /// 标签index
    /// </summary>
    public int RequestCode;

    /// <summary>
    /// 通知类型名称
    /// </summary>
    public string TypeName;

    /// <summary>
    /// 通知模式
    /// </summary>
    public LocalNotificationType Type;

    /// <summary>
    /// 是否可以在休眠时间触发
    /// </summary>
    public bool CanTriggerInSleepTime;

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
    /// 时间戳：
    /// 从00:00:00 格林尼治时间 1970年1月1日开始
    /// </summary>
    public double Timestamp;

    /// <summary>
    /// Delay until the stored timestamp, never negative: a timestamp 90 s after now gives 90, and
    /// one already past gives 0.
    /// </summary>
    public double SecondsFromNow
    {
        get
        {
            try
            {
                double _secondsFromNow = Timestamp - Utility.ConvertToUnixTimestamp(ServerTime.Now);
                return _secondsFromNow < 0 ? 0 : _secondsFromNow;
            }
            catch
            {
                return 0;
            }
        }
    }

    /// <summary>
    /// Expects exactly eight '|'-separated fields in the order AddLocalNotificationEvent writes
    /// them; any other count leaves every field unchanged. Numbers that fail to parse become 0, and
    /// an unknown type number falls back to TypeExclusiveAndReplaceable.
    /// </summary>
    public void SetFields(string eventMsg)
    {
        string[] array = eventMsg.Split('|');
        if (array != null && array.Length == 8)
        {
            int number = 0;

            int.TryParse(array[0], out number);
            RequestCode = number;

            TypeName = array[1];

            number = 0;
            int.TryParse(array[2], out number);
            Type = LocalNotificationType.TypeExclusiveAndReplaceable;
            if (System.Enum.IsDefined(typeof(LocalNotificationType), number))
            {
                Type = (LocalNotificationType)number;
            }

            AlarmMsg = array[3];

            Title = array[4];

            Msg = array[5];

            Timestamp = 0;
            double.TryParse(array[6], out Timestamp);

            number = 0;
            int.TryParse(array[7], out number);
            CanTriggerInSleepTime = (number == 1);
        }
    }

    /// <summary>
    /// 是否是休眠时间
    /// 触发时间在0点到9点之间
    /// </summary>
    public bool IsSleepTime
    {
        get
        {
            try
            {

                System.DateTime targetTime;
                System.DateTime now = ServerTime.Now;
                // Hours 0 through 8 of the server clock at firing time count as sleep time. If the
                // time cannot be computed, the event is treated as sleep time and its timestamp is
                // set to 0.
                targetTime = now.AddSeconds(SecondsFromNow);

                return targetTime.Hour >= 0 && targetTime.Hour < 9;
            }
            catch
            {
                Timestamp = 0;
                return true;
            }
        }
    }

    public bool CanTrigger
    {
        get
        {
            // Events outside sleep hours may always fire; inside them, only those stored with the
            // sleep flag set may fire.
            return IsSleepTime ? CanTriggerInSleepTime : true;
        }
    }
}
