/*
 * Keeps a static map from order id to Order, so payment code can register an order, look it up
 * later and check whether the server has confirmed it. Fetch is a coroutine that queries the
 * server once for an order. On success it marks the order Fetched and syncs user data from the
 * response. On an HTTP failure it marks the order FetchHttpError, and on a server error it leaves
 * the status unchanged.
 */
using System.Collections;
using System.Collections.Generic;

using ValneLix;
using UnityEngine;

using NetworkFrame;
using GameCore;


/// <summary>
/// 客户端统一保存所有订单，更新客户端登录时这些订单，
/// 订单状态主要分为两种:
/// 1.已创建,指客户端主动发起了一次订单请求.客户端会一直监视该订单状态直到成功/失败(可能会成功返但实际未完成的情况)
/// 2.已确认,这些定于是在客户端登录,从服务端统一检索到的.这些订单需要前端自己处理
/// </summary>
public class OrderManager
{
    /// <summary>
    /// Entries are never removed here, and creating an order with an existing id overwrites the
    /// earlier entry.
    /// </summary>
    public static Dictionary<string, Order> dic = new Dictionary<string, Order>();

    public static Order CreateOrder(string orderId)
    {
        Order order = new Order();
        order.id = orderId;
        // New orders start as Paid, so IsOrderFetched stays false until a Fetch succeeds.
        order.status = OrderStatus.Paid;
        dic[orderId] = order;
        return order;
    }

    /// <summary>
    /// 从服务端拉取该订单状态
    /// </summary>
    public static IEnumerator Fetch(Order order)
    {
        Debug.Log("[OrderManager] Fetch: " + order.id);
        NetworkArgument orderArgs = new NetworkArgument();
        orderArgs.AddParam("$id", (string)GameInfo.Cookie);
        orderArgs.AddParam("id", order.id);
        // Every branch breaks, so despite while(true) exactly one request is sent; callers wanting
        // retries must run Fetch again.
        while (true)
        {
            GameRequest request = new GameRequest(NetworkCmd.NC_MSG_PAYMENT_ORDER_DATA, orderArgs, false);
            yield return request;
            if (request.httpError)
            {
                Debug.Log("[OrderManager] Fetch Order HttpError! break!");
                order.status = OrderStatus.FetchHttpError;
                break;
            }
            else if (request.error != null)
            {
                // The status stays as it was, for example Paid, so a later Fetch can try again.
                Debug.Log("[OrderManager] Fetch Order error, server order not exists, maybe not create yet, try later...");
                break;
            }
            else
            {
                Debug.Log("[OrderManager] Fetched order: " + order.id);
                order.status = OrderStatus.Fetched;
                GameCore.GameInfo.SyncUserDataAndShow(request.response.cache, true, string.Empty);
                break;
            }
        }
    }

    public static Order TryGetOrder(string id)
    {
        Order order = null;
        // Leaves order null for unknown ids instead of throwing.
        dic.TryGetValue(id, out order);
        return order;
    }

    public static bool IsOrderExsists(string id)
    {
        return dic.ContainsKey(id);
    }

    public static bool IsOrderFetched(string id)
    {
        Order order = TryGetOrder(id);
        if (order == null)
        {
            return false;
        }
        return order.status == OrderStatus.Fetched;
    }
}

public class Order
{
    public string id;
    public OrderStatus status;
}
