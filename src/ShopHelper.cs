using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 扩展商店委托
/// </summary>
public delegate void ExtraShopDelegate(ShopUnitModel shopModel);

/// <summary>
/// 商店扩展
/// </summary>
public static class ShopHelper
{
    /// <summary>
    /// 扩展商店的ShopId与Class类型名对应的Map
    /// </summary>
    public static Dictionary<int, string> ExtendShopMap = new Dictionary<int, string>
    {
        {2,    "ArenaShopUnit" }
    }; 
    /// <summary>
    /// 获取协议类型
    /// </summary>
    /// <returns>The type.</returns>
    /// <param name="shopId">Shop identifier.</param>
    public static string ProtocolType(int shopId)
    {
        switch(shopId)
        {
            case 5:
                return "staticShop";
            case 2:
                return "arenaShop";
            default:
                return "shop";
        }
    }

    /// <summary>
    /// 获取商店Id
    /// </summary>
    /// <returns>The identifier.</returns>
    /// <param name="info">Info.</param>
    public static int ShopId(this JDmarketArena info)
    {
        return Mathf.FloorToInt(info.id * .0001f);
    }

    /// <summary>
    /// 获取类型Id(0普通1指定英雄碎片2指定装备碎片3指定英雄)
    /// </summary>
    /// <returns>The identifier.</returns>
    /// <param name="info">Info.</param>
    public static int TypeId(this JDmarketArena info)
    {
        return Mathf.FloorToInt(info.id * .001f) % 10;
    }

    /// <summary>
    /// 获取位置Id[0:6]
    /// </summary>
    /// <returns>The identifier.</returns>
    /// <param name="info">Info.</param>
    public static int Pos(this JDmarketArena info)
    {
        return Mathf.FloorToInt(info.id * .01f) % 10;
    }

    /// <summary>
    /// 获取解锁等级
    /// </summary>
    /// <returns>The identifier.</returns>
    /// <param name="info">Info.</param>
    public static int Level(this JDmarketArena info)
    {
        return info.id % 100;
    }

    /// <summary>
    /// To show the notification cover or not
    /// </summary>
    public static bool ShowNotification()
    {
        return ShopController.Instance.CheckFlag(3);
    }
}
