public enum LocalNotificationType
{
    /// <summary>
    /// 互斥并且通知ID可变
    /// </summary>
    TypeExclusiveAndReplaceable = 0,

    /// <summary>
    /// 互斥并且通知ID不可变
    /// </summary>
    TypeExclusiveAndIrreplaceable,
}
