/*
 * Answers login, payment and invite calls by building JSON result objects and pushing their
 * serialized text onto a static queue. Each result carries an "@name" of the form "<call>.result"
 * and a status. Game code polls DequeueMessage to read the results in order. onWillInitGame must
 * run first, because it creates the queue: EnqueueMessage fails while the queue is null, and
 * DequeueMessage returns null until then. Pay is asynchronous, so its result arrives only after a
 * delay and a server round trip, possibly after messages queued later.
 */
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using ValneLix;
using NetworkFrame;
using GameCore;


/// <summary>
/// 不同的SDK需要自己实现一套代码，并替换dll到工程里
/// </summary>
public class CommonBase
{
    /// <summary>
    /// Shared by all static methods. Each call to onWillInitGame replaces the queue, so any unread
    /// messages are dropped.
    /// </summary>
    private static Queue<string> messageQueue;

    public CommonBase()
    {
    }

    public static void onWillInitGame()
    {
        messageQueue = new Queue<string>();
    }

    public static void onWillCloseGame()
    {
    }

    public static void loginSDK()
    {
        Log("LoginSDK");
        JsonData result = new JsonData();
        // The "@name" field lets the poller route the message; login always reports SUCCESS with
        // constant uid and token values.
        result["@name"] = "loginSDK.result";
        result["status"] = "SUCCESS";

        JsonData userInfo = new JsonData();
        string uid = "fakeuid";
        string token = "faketoken";
        userInfo["uid"] = uid;
        userInfo["token"] = token;

        result["userInfo"] = userInfo;
        EnqueueMessage(result);
    }
    public static void logoutSDK()
    {
    }

    private static void EnqueueMessage(JsonData json)
    {
        // The queue stores serialized text rather than the JsonData, so readers must parse each
        // message back.
        string message = json.ToJson();
        messageQueue.Enqueue(message);
        Log("enqueue message: " + message);
    }

    private static void Log(string msg)
    {
        Debug.Log("[CommonBase] " + msg);
    }

    /// <summary>
    /// 获取由native侧传递过来的事件，需要不断轮询本方法（Update or Coroutine）
    /// </summary>
    public static string DequeueMessage()
    {
        // Returns null both before initialization and when the queue is empty, so callers cannot
        // tell these cases apart.
        if (messageQueue == null)
        {
            return null;
        }
        if (messageQueue.Count > 0)
        {
            string message = messageQueue.Dequeue();
            Log("dequeue message: " + message);
            return message;
        }
        return null;
    }

    public static string GetCachedAccount()
    {
        return "fake-account";
    }

    public static void ClearChachedAccount()
    {
    }

    public static bool HasCachedAccount()
    {
        return true;
    }

    /// <summary>
    /// 前端step处理，包括自动引导和帮助中心step
    /// </summary>
    /// <param name="step">--"u1.n1.c1"  章节.节.内容</param>
    public static void OnGuideComplete(string step)
    {
        // do nothing
    }

    /// <summary>
    /// 前端下发关键事件
    /// </summary>
    public static void OnGameEvent(string name)
    {
        // do nothing
    }

    public static void OnSystemButton(string name)
    {
        // do nothing
    }

    /// <summary>
    /// jsonArgs:  itemId, oid, sid, uid, payNo
    /// </summary>
    public static void Pay(string jsonArgs)
    {
        // Returns without waiting; the outcome arrives later as a pay.result message queued by
        // _Pay.
        CoroutineService.Start(_Pay(jsonArgs));
    }

    private static IEnumerator _Pay(string jsonArgs)
    {
        Log("start simulator native pay");
        yield return new WaitForSeconds(3);
        // All five keys must be present in jsonArgs; payNo is forwarded to the server under the
        // name orderid.
        JsonData jd = JsonMapper.Instance.ToObject(jsonArgs);
        string itemId = jd["itemId"].ToString();
        string oid = jd["oid"].ToString();
        string sid = jd["sid"].ToString();
        string uid = jd["uid"].ToString();
        string orderId = jd["payNo"].ToString();

        NetworkArgument args = new NetworkArgument();
        args.AddParam("item", itemId);
        args.AddParam("oid", oid);
        args.AddParam("sid", sid);
        args.AddParam("uid", uid);
        args.AddParam("orderid", orderId);
        GameRequest request = new GameRequest(NetworkCmd.NC_MSG_MARKET_MONTH, args, true);
        yield return request;
        // Success is judged only by a non-null response; any other outcome yields a FAIL message
        // with no error detail.
        if (request.response != null)
        {
            Log("call test payment success.");
            JsonData result = new JsonData();
            result["@name"] = "pay.result";
            result["status"] = "SUCCESS";
            EnqueueMessage(result);
        }
        else
        {
            Log("call test payment error.");
            JsonData result = new JsonData();
            result["@name"] = "pay.result";
            result["status"] = "FAIL";
            EnqueueMessage(result);
        }
    }

    /// <summary>
    /// 提交邀请人的openId
    /// </summary>
    public static void facebookInvite(string jsonArgs)
    {
        // jsonArgs is not read; the invite result is always SUCCESS.
        Log("simulate facebookInvite success");
        JsonData result = new JsonData();
        result["@name"] = "facebookInvite.result";
        result["status"] = "SUCCESS";
        EnqueueMessage(result);
    }

}
