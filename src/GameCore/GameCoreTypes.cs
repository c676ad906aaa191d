/*
 * Collects shared callback delegates, small interfaces for local notifications and depth setting,
 * and enums for blocking, build mode, dialogs, items, labels, locale, platform, quality, time
 * format and waits. The delegates are plain signatures, so any matching method or lambda can be
 * assigned to them.
 */
using UnityEngine;

namespace GameCore
{
    public delegate void CallBack();

    public delegate void BoolCallBack(bool b);

    public delegate void IntCallBack(int i);

    public delegate void FloatCallBack(float f);

    public delegate void StringCallBack(string s);

    public delegate void objectCallBack(object cb);

    public delegate void GameObjectCallBack(GameObject go);

    /// <summary>
    /// Takes a CallBack as its argument rather than a value.
    /// </summary>
    public delegate void FunctionCallBack(CallBack cb);

    public delegate void TimerCallback();

    /// <summary>
    /// Unlike the void callbacks here, both EventDelegate forms return a bool to their invoker.
    /// </summary>
    public delegate bool EventDelegate();

    public delegate bool EventDelegate<T>(T arg);

    public interface INotificationServices
    {
        void ClearLocalNotifications();
        void ScheduleLocalNotification(LocalNotification notification);
        void Cancel(int requestCode);
    }

    public interface IUnit
    {
        void SetDepth(int _depth);
    }

    public enum BlockState
    {
        Disable = 0,
        Block,
        BlackBlock,
        Black,
    }

    public enum DevelopMode
    {
        DM_Develop = 0,
        DM_Product,
    }

    public enum DialogStyle
    {
        DS_ConfirmOnly = 0,
        DS_ConfirmCancel,
        DS_RechargeCancel,
        DS_JumpCancel,
        DS_BuyCancel,
        DS_OKAndCancel,
    }

    public enum ItemModelType
    {
        /// <summary>
        /// Value 4 is skipped, so it matches no model type; Equip is 5.
        /// </summary>
        Resource = 1,
        Item = 2,
        Rune = 3,
        Equip = 5,
        Title = 6,
        ItemGroupGem = 7,
    }

    public enum ItemType
    {
        None = 0,
        Item = 1,
        /// <summary>
        /// Giftpack, Gem and ItemGroup jump to 99, 100 and 101, leaving 2 to 98 unnamed.
        /// </summary>
        Giftpack = 99,
        Gem = 100,
        ItemGroup = 101,
    }

    public enum LABELCOLOR
    {
        NORMAL = 0,
        TOP,
        BOTTOM,
    }

    public enum Local
    {
        /// <summary>
        /// Starts at 1, so a zero Local matches no member, not even Local_Unknown.
        /// </summary>
        Local_Unknown = 1,
        Local_CN,
        Local_TW,
        Local_EN,
        Local_KR,
        Local_JP,
        Local_US,
        Local_EU,
    }

    public enum PLATFORM
    {
        IOS = 0,
        ANDROID,
        WP,
        WINDOWS,
        MAC,
    }

    public enum QUALITY
    {
        LOW = 0,
        MIDDLE,
        HIGH,
    }

    public enum SETSTATE
    {
        LOW = 0,
        MIDDLE,
        HIGH,
        /// <summary>
        /// Repeats QUALITY's values 0 to 2 and adds CUSTIOM at 3.
        /// </summary>
        CUSTIOM,
    }

    public enum TimeFormatType
    {
        Digital = 0,
        Localized,
    }

    public enum WAITTYPE
    {
        NORMAL = 0,
        GLOBAL,
        STATIC,
    }
}
