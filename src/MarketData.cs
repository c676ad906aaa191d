/*
 * Holds the gift catalogue fetched from the server and keeps the local purchase counters. SyncData
 * requests the catalogue once and serves the cached copy afterwards until Release clears it. Each
 * purchase updates two counters: Single<GameInfo>.Instance.shop is read as the total count and
 * GameInfo.UserInfo.record.shop as today's count. UpdateMonthCardInfo stores the server time of a
 * month-card purchase.
 */
using GameCore;
using NetworkFrame;

public class MarketData : Single<MarketData>
{
    public GiftData giftData;

    public void SyncData(CallBack cb)
    {
        // A cached catalogue completes at once. Call Release first to force a new request.
        if(null!= giftData)
        {
            cb();
            return;
        }

        NetworkArgument arg = new NetworkArgument();
        arg.AddParam("$id", GameInfo.Cookie);
        NetworkHandler.Instance.Request((uint)MSG_ID.MSG_ID_TEMPLATE_GIFT_GIFTALL, arg, (msgId, msg) =>
         {
             giftData = msg as GiftData;
             cb();
         });
    }

    public void Release()
    {
        giftData = null;
    }

    /// <summary>
    /// Adds count to both counters and creates missing entries with count as the starting value.
    /// For example, a first purchase of 1 sets both entries to 1, and a second purchase raises both
    /// to 2.
    /// </summary>
    public void UpdateShopInfo(string id, int count = 1)
    {
        if(Single<GameInfo>.Instance.shop.ContainsKey(id))
        {
            Single<GameInfo>.Instance.shop[id] += count;
        }
        else
        {
            Single<GameInfo>.Instance.shop[id] = count;
        }

        if(GameInfo.UserInfo.record.shop.ContainsKey(id))
        {
            GameInfo.UserInfo.record.shop[id] += count;
        }
        else
        {
            GameInfo.UserInfo.record.shop[id] = count;
        }
    }

    public int GetTodayBuyCount(string id)
    {
        if (GameInfo.UserInfo.record.shop.ContainsKey(id))
        {
            return GameInfo.UserInfo.record.shop[id];
        }
        else
        {
            return 0;
        }
    }

    public int GetBuyCount(string id)
    {
        if (Single<GameInfo>.Instance.shop.ContainsKey(id))
        {
            return Single<GameInfo>.Instance.shop[id];
        }
        else
        {
            return 0;
        }
    }

    public void UpdateMonthCardInfo(string id)
    {
        UnityEngine.Debug.Log(">>>>>>>>>>>>>>>>UpdateMonthCardInfo\tid :" + id + "s:" + Single<ServerTime>.Instance.ConvertToTimestamp(ServerTime.Now));
        // This purchase timestamp is what MonthCardUnit and MonthCardPage read to decide whether a
        // card is active.
        GameInfo.UserInfo.payweal[id] = Single<ServerTime>.Instance.ConvertToTimestamp(ServerTime.Now);
    }
}
