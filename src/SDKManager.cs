/*
 * Routes game-side SDK requests to a native back end chosen by the manifest's "flow" value, and
 * turns messages coming back from that back end into game events. Flow is parsed once and cached.
 * NotifyNativeSDKManager sends a method name to an Android Java class, an iOS Objective-C class or
 * the .NET type given by EditorBase; the SixWaves flows call both the .NET type and the platform
 * class. OnGameLogicAwake starts polling loops that dequeue JSON strings each frame and publish
 * them through EventManager under their "@name" field. The coroutine tasks (login, pay, share,
 * invite) send a request, then wait for the matching "<method>.result" event, with Flower and
 * Blocker shown in between.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

using GameCore;
using ValneLix;
using NetworkFrame;

public static class SDKManager
{
	/// <summary>
	/// Cache for EditorBase. It stays null for flows its switch does not cover, so those flows run
	/// the switch again on each read.
	/// </summary>
	private static Type _editorBase;
	/// <summary>
	/// Task_LoginSDK overwrites this with the login result's "userInfo", or null if that field is
	/// absent. OnSystemButton reads its "uid" in SixWaves flows, so that path needs a finished
	/// login first.
	/// </summary>
	public static JsonData lastLoginedSdkUserInfo;
	/// <summary>
	/// Starting at Unkown makes Flow parse the manifest on its first read. Because the field is
	/// public, a value written here skips the parsing.
	/// </summary>
	public static FlowType _flow = FlowType.Unkown;
	public static bool ForceNormalLogin
	{
		get
		{
			// The manifest is read again on every access. A missing key gives "false", and
			// bool.Parse throws on any text other than true or false (case-insensitive).
			return bool.Parse(GameManifestManager.TryGet("force-normal-login", "false"));
		}
	}
	public static bool IsAndroid
	{
		get
		{
			return Application.platform == RuntimePlatform.Android;
		}
	}
	public static bool IsIOS
	{
		get
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}
	}
	/// <summary>
	/// Only the three SixWaves flows add an entry. Type.GetType with a bare name searches only the
	/// calling assembly and mscorlib and returns null when nothing matches, so the list can hold a
	/// null.
	/// </summary>
	public static List<Type> NeedService()
	{
		List<Type> ret = new List<Type>();
		switch(Flow)
		{
		case FlowType.SixWavesAndroid:
		case FlowType.SixWavesIOS:
		case FlowType.SixWavesEditor:
			ret.Add(Type.GetType("PurchaseService"));
			break;
		}
		return ret;
	}
	public static FlowType Flow
	{
		get {
			// Parsing runs once; after that the cached value is returned. For example, a manifest
			// "flow" of "funmobi-ios" gives FunmobiIOS, and a missing key gives "normal". Matching
			// is exact and case-sensitive, so "Normal" falls through to the exception.
			if (_flow == FlowType.Unkown)
			{
				string flowStr = GameManifestManager.TryGet("flow", "normal");
				if (flowStr == "normal")
				{
					_flow = FlowType.Normal;
				}
				else if (flowStr == "uzone-android")
				{
					_flow = FlowType.UzoneAndroid;
				}
				else if (flowStr == "uzone-ios")
				{
					_flow = FlowType.UzoneIOS;
				}
				else if (flowStr == "uzone-editor")
				{
					_flow = FlowType.UzoneEditor;
				}
				else if (flowStr == "funmobi-android")
				{
					_flow = FlowType.FunmobiAndroid;
				}
				else if (flowStr == "funmobi-ios")
				{
					_flow = FlowType.FunmobiIOS;
				}
				else if (flowStr == "funmobi-editor")
				{
					_flow = FlowType.FunmobiEditor;
				}
				else if (flowStr == "sixwaves-android")
				{
					_flow = FlowType.SixWavesAndroid;
				}
				else if (flowStr == "sixwaves-ios")
				{
					_flow = FlowType.SixWavesIOS;
				}
				else if (flowStr == "sixwaves-editor")
				{
					_flow = FlowType.SixWavesEditor;
				}
				else if (flowStr == "uzonegames-android")
				{
					_flow = FlowType.UzoneGamesAndroid;
				}
				else if (flowStr == "uzonegames-ios")
				{
					_flow = FlowType.UzoneGamesIOS;
				}
				else if (flowStr == "uzonegames-editor")
				{
					_flow = FlowType.UzoneGamesEditor;
				}
				else
				{
					// _flow stays Unkown here, so every later read of Flow parses again and throws
					// again.
					throw new Exception("unkown flow: " + flowStr);
				}
			}
			return _flow;
		}
	}
	/// <summary>
	/// Gives the .NET type whose public static methods stand in for the native SDK. The Uzone,
	/// Funmobi and UzoneGames editor flows get CommonBase. All three SixWaves flows, including
	/// device builds, get the type named SixWavesBase. Every other flow leaves null, which
	/// CallEditorBase treats as having no target.
	/// </summary>
	public static Type EditorBase
	{
		get
		{
			if (_editorBase == null)
			{
				switch(Flow)
				{
				case FlowType.UzoneEditor:
					_editorBase = typeof(CommonBase);
					break;
				case FlowType.FunmobiEditor:
					_editorBase = typeof(CommonBase);
					break;
				case FlowType.SixWavesAndroid:
				case FlowType.SixWavesIOS:
				case FlowType.SixWavesEditor:
					_editorBase = Type.GetType("SixWavesBase");
					break;
				case FlowType.UzoneGamesEditor:
					_editorBase = typeof(CommonBase);
					break;
				}
			}
			return _editorBase;
		}
	}
	/// <summary>
	/// The Evnorio*, DranoNex* and EvnorioGames* members share their numeric values with the
	/// Uzone*, Funmobi* and UzoneGames* members. A case on either name therefore matches the same
	/// value, and ToString on such a value may print either name.
	/// </summary>
	public enum FlowType
	{
		Unkown,
		Normal,
		UzoneAndroid,
		UzoneIOS,
		UzoneEditor,
		FunmobiAndroid,
		FunmobiIOS,
		FunmobiEditor,
		SixWavesAndroid,
		SixWavesIOS,
		SixWavesEditor,
		UzoneGamesAndroid,
		UzoneGamesIOS,
		UzoneGamesEditor,
		EvnorioAndroid = UzoneAndroid,
		EvnorioIOS = UzoneIOS,
		EvnorioEditor = UzoneEditor,
		DranoNexAndroid = FunmobiAndroid,
		DranoNexIOS = FunmobiIOS,
		DranoNexEditor = FunmobiEditor,
		EvnorioGamesAndroid = UzoneGamesAndroid,
		EvnorioGamesIOS = UzoneGamesIOS,
		EvnorioGamesEditor = UzoneGamesEditor
	}

	/// <summary>
	/// Runs only on Android. Each frame it dequeues at most one message, so N queued messages take
	/// N frames to publish. The loop has no exit, so it polls for as long as its coroutine runs.
	/// </summary>
	private static IEnumerator Task_ListenJavaMessageQueue()
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			yield break;
		}
		Debug.Log("[SDKManager] Java message reader loop started");
		// This first yield delays the first dequeue until the next frame.
		yield return null;
		while (true)
		{
			string msg = JavaProxy.dequeueMessage();
			if (msg != null)
			{
				JsonData jo = JsonMapper.Instance.ToObject(msg);
				string name = jo["@name"].ToString();
				Single<EventManager>.Instance.SendEvent<JsonData>(name, jo);
			}
			yield return null;
		}
	}
	/// <summary>
	/// The iOS counterpart of the Java loop, with the same one-message-per-frame pacing. It exits
	/// at once on any other platform.
	/// </summary>
	private static IEnumerator Task_ListenOCMessageQueue()
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			yield break;
		}
		Debug.Log("[SDKManager] OC message reader loop started");
		yield return null;
		while (true)
		{
			string msg = OCProxy.proxyDequeueMessage();
			if (msg != null)
			{
				JsonData jo = JsonMapper.Instance.ToObject(msg);
				string name = jo["@name"].ToString();
				Single<EventManager>.Instance.SendEvent<JsonData>(name, jo);
			}
			yield return null;
		}
	}
	/// <summary>
	/// This loop has no platform check. OnGameLogicAwake starts it only for flows whose EditorBase
	/// case assigns a type. The method is found once, before the loop; GetMethod without flags sees
	/// only public methods, and the null invoke target means it must be static.
	/// </summary>
	private static IEnumerator Task_ListenEditorBaseMessageQueue()
	{
		Debug.Log("[SDKManager] DotNet message reader loop started");
		yield return null;
		MethodInfo method = EditorBase.GetMethod("DequeueMessage");
		object[] param = new object[0];
		while (true)
		{
			// The "as" cast turns a null or non-string return into null, which the loop treats as
			// an empty queue.
			string msg = method.Invoke(null, param) as string;
			if (msg != null)
			{
				JsonData jo = JsonMapper.Instance.ToObject(msg);
				string name = jo["@name"].ToString();
				Single<EventManager>.Instance.SendEvent<JsonData>(name, jo);
			}
			yield return null;
		}
	}
	/// <summary>
	/// Starts the listener loops for the current flow, then sends the awake notification. The
	/// SixWaves device flows start two loops: the platform queue and the reflected queue. Each call
	/// starts more never-ending loops, so call it once.
	/// </summary>
	public static void OnGameLogicAwake()
	{
		switch (Flow)
		{
		case FlowType.Normal:
			break;
		// Flow never returns Unkown, because its getter either assigns a value or throws.
		case FlowType.Unkown:
			break;
		case FlowType.UzoneAndroid:
			CoroutineService.Start(Task_ListenJavaMessageQueue());
			break;
		case FlowType.UzoneIOS:
			CoroutineService.Start(Task_ListenOCMessageQueue());
			break;
		case FlowType.UzoneEditor:
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		case FlowType.FunmobiAndroid:
			CoroutineService.Start(Task_ListenJavaMessageQueue());
			break;
		case FlowType.FunmobiIOS:
			CoroutineService.Start(Task_ListenOCMessageQueue());
			break;
		case FlowType.FunmobiEditor:
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		case FlowType.SixWavesAndroid:
			CoroutineService.Start(Task_ListenJavaMessageQueue());
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		case FlowType.SixWavesIOS:
			CoroutineService.Start(Task_ListenOCMessageQueue());
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		case FlowType.SixWavesEditor:
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		case FlowType.UzoneGamesAndroid:
			CoroutineService.Start(Task_ListenJavaMessageQueue());
			break;
		case FlowType.UzoneGamesIOS:
			CoroutineService.Start(Task_ListenOCMessageQueue());
			break;
		case FlowType.UzoneGamesEditor:
			CoroutineService.Start(Task_ListenEditorBaseMessageQueue());
			break;
		default:
			Debug.LogWarning("[SDKManager]: OnGameLogicAwake: Unknown Flow: " + Flow);
			break;
		}
		// The listener loops are already running when this is sent, so any reply the native side
		// queues will be polled.
		NotifyNativeSDKManager("OnGameLogicAwake");
	}
	/// <summary>
	/// Reading Flow and ForceNormalLogin here also makes any bad manifest value throw at game init
	/// rather than later.
	/// </summary>
	public static void OnWillInitGame()
	{
		Debug.Log("[SDKManager] local name: " + Config.curLocalName);
		Debug.Log("[SDKManager] Flow: " + Flow);
		Debug.Log("[SDKManager] ForceUseAccountPasswordLoginGame: " + ForceNormalLogin);
		NotifyNativeSDKManager("onWillInitGame");
	}
	/// <summary>
	/// Only the SixWaves flows keep the result of CallEditorBase. Every other flow returns null,
	/// even the editor flows that call CallEditorBase, so the typed overload yields default(T) for
	/// them.
	/// </summary>
	private static object NotifyNativeSDKManager(string method, params string[] args)
	{
		object ret = null;
		switch (Flow)
		{
		case FlowType.Normal:
			break;
		case FlowType.Unkown:
			break;
		case FlowType.UzoneAndroid:
			CallAndroidSDKManager(method, args);
			break;
		case FlowType.UzoneIOS:
			CallIOSSDKManager(method, args);
			break;
		case FlowType.UzoneEditor:
			CallEditorBase(method, args);
			break;
		case FlowType.FunmobiAndroid:
			CallAndroidSDKManager(method, args);
			break;
		case FlowType.FunmobiIOS:
			CallIOSSDKManager(method, args);
			break;
		case FlowType.FunmobiEditor:
			CallEditorBase(method, args);
			break;
		case FlowType.SixWavesAndroid:
			// The SixWaves device flows call the reflected type first and the platform class
			// second, with the same arguments. Only the reflected call supplies the return value.
			ret = CallEditorBase(method, args);
			CallAndroidSDKManager(method, args);
			break;
		case FlowType.SixWavesIOS:
			ret = CallEditorBase(method, args);
			CallIOSSDKManager(method, args);
			break;
		case FlowType.SixWavesEditor:
			ret = CallEditorBase(method, args);
			break;
		case FlowType.UzoneGamesAndroid:
			CallAndroidSDKManager(method, args);
			break;
		case FlowType.UzoneGamesIOS:
			CallIOSSDKManager(method, args);
			break;
		case FlowType.UzoneGamesEditor:
			CallEditorBase(method, args);
			break;
		default:
			Debug.LogWarning("[SDKManager]: NotifyNativeSDKManager: Unknown Flow: " + Flow);
			break;
		}
		return ret;
	}
	private delegate T Return<T>();
	/// <summary>
	/// A null arg means the method is called with no arguments. A non-null result is unboxed with
	/// (T), which throws InvalidCastException on a type mismatch. For example, a boxed true becomes
	/// true, and a null result gives false for bool.
	/// </summary>
	private static T NotifyNativeSDKManager<T>(string method, string arg = null)
	{
		object ret = null;
		if (arg == null)
		{
			ret = NotifyNativeSDKManager(method);
		}
		else
		{
			ret = NotifyNativeSDKManager(method, arg);
		}
		if (ret == null)
		{
			return default(T);
		}
		return (T)ret;
	}
	/// <summary>
	/// This does nothing off Android. A string[] passed in converts to object[] by array
	/// covariance, so its elements reach the Java call as separate arguments, not as one nested
	/// array.
	/// </summary>
	private static void CallAndroidSDKManager(string method, params object[] args)
	{
		if (Application.platform != RuntimePlatform.Android)
		{
			return;
		}
		JavaProxyHelper.CallStatic("solroria.game.hos.AndroidSDKManager", method, args);
	}
	/// <summary>
	/// This does nothing off iOS. Method names here are Objective-C selectors, so any colons they
	/// contain must match the number of arguments, as with "pay:" and one JSON string.
	/// </summary>
	private static void CallIOSSDKManager(string method, params string[] args)
	{
		if (Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		OCProxyHelper.CallStatic("IOSSDKManager", method, args);
	}
	/// <summary>
	/// Finds a public static method on EditorBase and invokes it. The name is matched without
	/// regard to case after one trailing colon is removed; for example, "pay:" becomes "pay" and
	/// matches Pay. GetMethod throws AmbiguousMatchException if the name has more than one public
	/// static overload.
	/// </summary>
	private static object CallEditorBase(string method, string[] args)
	{
		Type editorBase = EditorBase;
		if (editorBase == null)
		{
			// Whether the log line appears depends on ConsumeKey's answer for this fixed key.
			if (OneOffService.instance.ConsumeKey("SDKManager.CallEditorBase: No Editor Base"))
			{
				Debug.Log("[SDKManager] No Editor Base Found.");
			}
			return null;
		}
		if (method.EndsWith(":"))
		{
			method = method.Substring(0, method.Length - 1);
		}
		var lmethod = editorBase.GetMethod(method, BindingFlags.IgnoreCase|BindingFlags.Static|BindingFlags.Public);
		if (lmethod == null)
		{
			var firstChar = method[0];
			if (char.IsLower(firstChar))
			{
				firstChar = char.ToUpper(firstChar);
				method = firstChar + method.Substring(1, method.Length - 1);
				lmethod = editorBase.GetMethod(method, BindingFlags.IgnoreCase|BindingFlags.Static|BindingFlags.Public);
			}
		}
		if (lmethod != null)
		{
			// The strings are passed in order as the call's arguments. Invoke throws if their
			// count or types don't fit the target's parameters; an empty array fits a
			// parameterless method.
			return lmethod.Invoke(null, (object[])args);
		}
		Debug.Log("[SDKManager] Method: " + method + " not found in DotNetSDKManager.");
		return null;
	}
	public static void OnWillCloseGame()
	{
		NotifyNativeSDKManager("onWillCloseGame");
	}
	/// <summary>
	/// In the Normal flow only the overlay is toggled and result is never called. Other flows wait
	/// for "loginSDK.result" and pass its "status" and optional "userInfo" to result. The overlay
	/// is cleared only after result returns.
	/// </summary>
	public static IEnumerator Task_LoginSDK(Action<string, JsonData> result)
	{
		Flower.Instance.Show();
		Blocker.Instance.Block = true;
		switch (Flow)
		{
		case FlowType.Normal:
			break;
		default:
			NotifyNativeSDKManager("loginSDK");
			// The waiter is created right after the request. Replies that arrive through the
			// polling loops reach EventManager no earlier than those loops' next frame.
			WaitForGameEvent<JsonData> waitEvent = new WaitForGameEvent<JsonData>("loginSDK.result");
			yield return waitEvent;
			string status = waitEvent.arg["status"].ToString();
			JsonData userInfo = waitEvent.arg.TryGet<JsonData>("userInfo", null);
			lastLoginedSdkUserInfo = userInfo;
			result(status, userInfo);
			break;
		}
		Flower.Instance.Hide();
		Blocker.Instance.Block = false;
	}
	/// <summary>
	/// Rounds half up using the fraction above the floor. For example, 2.5 gives 3, 2.49 gives 2,
	/// and -2.5 gives -2 because its fraction is 0.5. Math.Round's default would give 2 for 2.5.
	/// </summary>
	public static int Round(float num)
	{
		float remain = num - (float)Math.Floor(num);
		if (remain >= 0.50f)
		{
			return (int)Math.Ceiling(num);
		}
		return (int)Math.Floor(num);
	}
	/// <summary>
	/// Reads a string from the base config table, and returns _default when the key is absent.
	/// </summary>
	private static string GetStatic(string key, string _default)
	{
		if (!StaticDatar.G.m_base_dic.ContainsKey(key))
		{
			return _default;
		}
		return StaticDatar.G.m_base_dic[key].val;
	}
	public enum PayResult
	{
		Unkonw,
		Succes,
		Fail,
		Cancel
	}
	/// <summary>
	/// Buys itemId. In the Normal flow it sends a server request and reports Succes for any
	/// non-null response. Other flows build a JSON order, send it to the native SDK and wait for
	/// "pay.result". When the "open-pay-block" config is true, input is blocked and the spinner is
	/// shown for the whole task.
	/// </summary>
	public static IEnumerator PayTask(int itemId, Action<PayResult> onResult)
	{
		string key = "open-pay-block";
		bool open_pay_block = bool.Parse(GetStatic(key, "false"));
		if (open_pay_block)
		{
			Blocker.Instance.Block = true;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Show();
			Blocker.Instance.SetMaskAlpha(0.7f);
		}
		switch (Flow)
		{
		case FlowType.Normal:
			NetworkArgument args = new NetworkArgument();
			args.AddParam("item", itemId);
			args.AddParam("oid", GameInfo.OID);
			args.AddParam("sid", GameInfo.SID);
			args.AddParam("uid", GameInfo.UID);
			args.AddParam("orderid", string.Empty);
			// In the Normal flow the request carries an empty orderid.
			GameRequest request = new GameRequest(NetworkCmd.NC_MSG_MARKET_MONTH, args, true);
			yield return request;
			if (request.response != null)
			{
				NetMsg response = request.response;
				GameInfo.SyncUserDataAndShow(response.cache, true, string.Empty);
				Single<EventManager>.Instance.SendEvent("UpdateBalance");
				onResult(PayResult.Succes);
			}
			else
			{
				onResult(PayResult.Fail);
			}
			break;
		default:
			JsonData payArgs = new JsonData();
			string currency = StaticDatar.GetSingle().m_base_dic.GetElement("Currency_" + Config.curLocalName).val;
			JDpayment paymentItem = StaticDatar.GetSingle().m_payment_dic[itemId];
			string productName = paymentItem.name;
			// In editor flows sku stays empty, because neither IsAndroid nor IsIOS is true.
			string sku = string.Empty;
			if (IsAndroid)
			{
				sku = paymentItem.android_sku;
			}
			else if (IsIOS)
			{
				sku = paymentItem.ios_sku;
			}
			string price = paymentItem.rmb.ToString();
			// The local order id joins three parts: the user id, the current UTC file time, and
			// one digit from 0 to 8 (Random.Range with ints excludes its maximum). For example,
			// UID 1234 gives "1234", then the file time, then a digit such as 5.
			string orderId = GameInfo.UID.ToString() + System.DateTime.UtcNow.ToFileTimeUtc().ToString() + UnityEngine.Random.Range(0,9);
			payArgs["oid"] = GameInfo.OID.ToString();
			payArgs["uid"] = GameInfo.UID.ToString();
			payArgs["sid"] = GameInfo.SID.ToString();
			payArgs["itemId"] = itemId;
			payArgs["productId"] = sku;
			payArgs["productPrice"] = price;
			payArgs["currency"] = currency;
			payArgs["productName"] = productName;
			payArgs["serverId"] = GameInfo.SID.ToString();
			payArgs["serverName"] = Single<SelectServerState>.Instance.CurServerName;
			payArgs["roleId"] = GameInfo.UID.ToString();
			payArgs["roleName"] = GameInfo.Name;
			payArgs["roleLevel"] = GameInfo.UserInfo.Level.ToString();
			payArgs["payNo"] = orderId;
			// The ext field is "sid|uid|itemId"; for example, SID 3, UID 1234 and item 101 give
			// "3|1234|101".
			payArgs["ext"] = GameInfo.SID.ToString() + "|" + GameInfo.UID.ToString() + "|" + itemId;
			string jsonString = JsonMapper.Instance.ToJson(payArgs);
			if (IsIOS)
			{
				// iOS receives the selector form "pay:". Other platforms get the bare name, and
				// CallEditorBase would strip the colon anyway.
				NotifyNativeSDKManager("pay:", jsonString);
			}
			else
			{
				NotifyNativeSDKManager("pay", jsonString);
			}
			WaitForGameEvent<JsonData> wait = new WaitForGameEvent<JsonData>("pay.result");
			yield return wait;
			string status = wait.arg["status"].ToString();
			// An order id returned by the native side replaces the locally built one, so the next
			// steps use that id.
			string nativeOriderId = wait.arg.TryGet<string>("orderId", null);
			if(nativeOriderId != null){
				orderId = nativeOriderId;
			}
			Debug.Log("[SDKManager] native pay returns: " + status);
			// An order is created and fetched only if none exists under this id, so a repeated
			// success for the same id adds no second order. Any status other than SUCCESS, CANCEL
			// or FAIL leaves onResult uncalled.
			if (status == "SUCCESS" && !OrderManager.IsOrderExsists(orderId))
			{
				Order order = OrderManager.CreateOrder(orderId);
				yield return OrderManager.Fetch(order);
			}
			if (status == "SUCCESS")
			{
				onResult(PayResult.Succes);
			}
			else if (status == "CANCEL")
			{
				onResult(PayResult.Cancel);
			}
			else if (status == "FAIL")
			{
				onResult(PayResult.Fail);
			}
			break;
		}
		// The unblock uses the flag read at the start, so the overlay is removed only if this task
		// set it.
		if (open_pay_block)
		{
			Blocker.Instance.SetMaskAlpha(0);
			Blocker.Instance.Block = false;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Hide();
		}
	}
	/// <summary>
	/// Builds the share post from "fbshare-*" config values, each defaulting to "unknown". It waits
	/// for "facebookShare.result" and shows a localized dialog on FAIL. Blocking is on unless
	/// "fb-share-block" is false, and it ends only after any dialog closes.
	/// </summary>
	public static IEnumerator FacebookShareTask()
	{
		bool block = bool.Parse(GetStatic("fb-share-block", "true"));
		if (block)
		{
			Blocker.Instance.Block = true;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Show();
			Blocker.Instance.SetMaskAlpha(0.5f);
		}
		string msg = GetStatic("fbshare-msg", "unknown");
		string name = GetStatic("fbshare-name", "unknown");
		string caption = GetStatic("fbshare-caption", "unknown");
		string description = GetStatic("fbshare-description", "unknown");
		string picture = GetStatic("fbshare-picture", "unknown");
		string link = GetStatic("fbshare-link", "unknown");
		JsonData jd = new JsonData();
		jd["msg"] = msg;
		jd["name"] = name;
		jd["caption"] = caption;
		jd["description"] = description;
		jd["picture"] = picture;
		jd["link"] = link;
		NotifyNativeSDKManager("facebookShare", jd.ToJson());
		WaitForGameEvent<JsonData> wait = new WaitForGameEvent<JsonData>("facebookShare.result");
		yield return wait;
		string status = wait.arg["status"].ToString();
		if (status == "FAIL")
		{
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "FBShareFail");
		}
		if (block)
		{
			Blocker.Instance.Block = false;
			Blocker.Instance.SetMaskAlpha(0);
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Hide();
		}
	}
	/// <summary>
	/// Same pattern as the share task, using the "fbinvite-*" keys, the "fb-invite-block" switch
	/// and the "FBInviteFail" dialog.
	/// </summary>
	public static IEnumerator FacebookInviteTask()
	{
		bool block = bool.Parse(GetStatic("fb-invite-block", "true"));
		if (block)
		{
			Blocker.Instance.Block = true;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Show();
			Blocker.Instance.SetMaskAlpha(0.5f);
		}
		string picture = GetStatic("fbinvite-picture", "unknown");
		string link = GetStatic("fbinvite-link", "unknown");
		string msg = GetStatic("fbinvite-msg", "unknown");
		JsonData jd = new JsonData();
		jd["picture"] = picture;
		jd["link"] = link;
		jd["msg"] = msg;
		NotifyNativeSDKManager("facebookInvite", jd.ToJson());
		WaitForGameEvent<JsonData> wait = new WaitForGameEvent<JsonData>("facebookInvite.result");
		yield return wait;
		string status = wait.arg["status"].ToString();
		if (status == "FAIL")
		{
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "FBInviteFail");
		}
		if (block)
		{
			Blocker.Instance.Block = false;
			Blocker.Instance.SetMaskAlpha(0);
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Hide();
		}
	}
	public static IEnumerator EvnorioShareScreenshotTask()
	{
		return UzoneShareScreenshotTask();
	}
	public static IEnumerator UzoneShareScreenshotTask()
	{
		yield return UzoneUploadScrrenShot();
	}
	/// <summary>
	/// Captures the screenshot first and shows a dialog and stops if capture fails. The Uzone
	/// Android and iOS flows then send the saved path, in bare or selector form. On FAIL, code 2
	/// picks the "facebook_not_installed" message; every other code uses "share_fail".
	/// </summary>
	private static IEnumerator UzoneUploadScrrenShot()
	{
		string path = null;
		yield return CaptureScreenshot("Screenshot.png", delegate(string _path) {
			path = _path;
		});
		if (path == null)
		{
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "captrue_fail");
			yield break;
		}
		Blocker.Instance.Block = true;
		Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
		flower.Show();
		switch (Flow)
		{
		case FlowType.UzoneAndroid:
			NotifyNativeSDKManager("sharePersistentPngToFacebook", path);
			break;
		case FlowType.UzoneIOS:
			NotifyNativeSDKManager("sharePersistentPngToFacebook:", path);
			break;
		}
		WaitForGameEvent<JsonData> wait = new WaitForGameEvent<JsonData>("sharePersistentPngToFacebook.result");
		yield return wait;
		string status = wait.arg["status"].ToString();
		if (status == "FAIL")
		{
			string fail_msg_key = "share_fail";
			int code = wait.arg.TryGet<int>("code", 0);
			if (code == 2)
			{
				fail_msg_key = "facebook_not_installed";
			}
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, fail_msg_key);
		}
		Blocker.Instance.Block = false;
		flower.Hide();
	}
	/// <summary>
	/// Any old file is deleted first so the existence check detects the new capture rather than a
	/// stale one. The check relies on the relative file name being saved under persistentDataPath.
	/// The file is polled once per frame for up to 5000 ms.
	/// </summary>
	private static IEnumerator CaptureScreenshot(string fileName, Action<string> result)
	{
		string path = System.IO.Path.Combine(Application.persistentDataPath, fileName);
		if (System.IO.File.Exists(path))
		{
			System.IO.File.Delete(path);
			Debug.Log("[SDKManager] delete old screenshot");
		}
		Application.CaptureScreenshot(fileName);
		System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
		sw.Reset();
		sw.Start();
		while (true)
		{
			yield return null;
			// The timeout is checked before existence, so a file that appears on the same frame
			// the 5000 ms pass is still reported as a failure with null.
			if (sw.ElapsedMilliseconds >= 5000)
			{
				Debug.Log("[SDKManager] CaptureScreenshot FAIL");
				result(null);
				break;
			}
			if (System.IO.File.Exists(path))
			{
				Debug.Log("create file: " + path + " (in " + sw.ElapsedMilliseconds + "ms)");
				result(path);
				break;
			}
		}
		sw.Stop();
	}
	/// <summary>
	/// The logout request is sent only when the dialog's result is exactly "confirm"; cancelling or
	/// any other result sends nothing.
	/// </summary>
	public static IEnumerator Task_LogoutSDK()
	{
		string result = string.Empty;
		yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmCancel, "logout_confirm", delegate(string _result) {
			result = _result;
		});
		if (result == "confirm")
		{
			NotifyNativeSDKManager("logoutSDK");
		}
	}
	public static IEnumerator Task_SahreGame()
	{
		yield break;
	}
	public static IEnumerator EvnorioFacebookInviteTask()
	{
		return UzoneFacebookInviteTask();
	}
	/// <summary>
	/// In the Normal flow this only shows a fixed dialog. UzoneAndroid sends one config message,
	/// UzoneIOS sends four config values, and the Funmobi flows send no arguments. All of them then
	/// wait for "facebookInvite.result" and show "invite_fail" on FAIL.
	/// </summary>
	public static IEnumerator UzoneFacebookInviteTask()
	{
		if (Flow == FlowType.Normal)
		{
			yield return CoroutineHelper.Task_Dialog(DialogStyle.DS_ConfirmOnly, "NOT IMPLEMENT ON NORMAL FLOW");
			yield break;
		}
		Blocker.Instance.Block = true;
		Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
		flower.Show();
		Blocker.Instance.SetMaskAlpha(0.7f);
		switch (Flow)
		{
		case FlowType.UzoneAndroid:
			string msg = StaticDatar.GetSingle().m_base_dic.GetElement("FB_Android_InviteMsg").val;
			NotifyNativeSDKManager("facebookInvite", msg);
			break;
		case FlowType.UzoneIOS:
			string title = StaticDatar.GetSingle().m_base_dic.GetElement("FB_IOS_InviteTitle").val;
			string describle = StaticDatar.GetSingle().m_base_dic.GetElement("FB_IOS_InvtieDescription").val;
			string link = StaticDatar.GetSingle().m_base_dic.GetElement("FB_IOS_InviteLink").val;
			string pictureUrl = StaticDatar.GetSingle().m_base_dic.GetElement("FB_IOS_InvitePictrueUrl").val;
			// This selector has four colon-ended parts, one for each of the four arguments that
			// follow, in order.
			NotifyNativeSDKManager("facebookInviteWithTitle:WithDescrible:WithLink:WithPictureURL:", title, describle, link, pictureUrl);
			break;
		case FlowType.FunmobiAndroid:
			NotifyNativeSDKManager("facebookInvite");
			break;
		case FlowType.FunmobiIOS:
			NotifyNativeSDKManager("facebookInvite");
			break;
		}
		JsonData result = null;
		yield return CoroutineHelper.WaitEvent<JsonData>("facebookInvite.result", delegate(JsonData _result)
		{
			result = _result;
		});
		string status = result["status"].ToString();
		if (status == "FAIL")
		{
			yield return CoroutineHelper.Task_LocalizeDialog(DialogStyle.DS_ConfirmOnly, "invite_fail");
		}
		Blocker.Instance.Block = false;
		flower.Hide();
		Blocker.Instance.SetMaskAlpha(0);
	}
	/// <summary>
	/// The count stays -1 unless a Funmobi flow gets a reply. A reply without "count" also gives
	/// -1. Passing notBlock as true skips the overlay, and a null onResult is allowed.
	/// </summary>
	public static IEnumerator GetFacebookInviteCountTask(Action<int> onResult, bool notBlock = false)
	{
		if (!notBlock)
		{
			Blocker.Instance.Block = true;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Show();
			Blocker.Instance.SetMaskAlpha(0.7f);
		}
		int count = -1;
		switch (Flow)
		{
		case FlowType.Normal:
			break;
		case FlowType.FunmobiAndroid:
			NotifyNativeSDKManager("getFacebookInviteCount");
			JsonData msg = null;
			yield return CoroutineHelper.WaitEvent<JsonData>("getFacebookInviteCount.result", delegate(JsonData _msg)
				{
					msg = _msg;
				});
			count = msg.TryGet<int>("count", -1);
			break;
		case FlowType.FunmobiIOS:
			NotifyNativeSDKManager("getFacebookInviteCount");
			// No declaration is needed here: a variable declared in one switch section is in scope
			// in the whole switch block, so this reuses the msg from the previous case.
			msg = null;
			yield return CoroutineHelper.WaitEvent<JsonData>("getFacebookInviteCount.result", delegate(JsonData _msg)
				{
					msg = _msg;
				});
			count = msg.TryGet<int>("count", -1);
			break;
		}
		if (onResult != null)
		{
			onResult(count);
		}
		if (!notBlock)
		{
			Blocker.Instance.Block = false;
			Flower flower = Single<UIHandler>.Instance.GetControlInfo("Flower").view as Flower;
			flower.Hide();
			Blocker.Instance.SetMaskAlpha(0);
		}
	}
	/// <summary>
	/// Only the SixWaves flows return the reflected call's value; every other flow returns null.
	/// </summary>
	public static string GetCachedAccount()
	{
		return NotifyNativeSDKManager<string>("getCachedAccount");
	}
	public static void ClearChachedAccount()
	{
		NotifyNativeSDKManager("clearChachedAccount");
	}
	/// <summary>
	/// Every flow except SixWaves gets false, because the untyped dispatch returns null for them.
	/// </summary>
	public static bool HasCachedAccount()
	{
		return NotifyNativeSDKManager<bool>("hasCachedAccount");
	}
	public static void OnGuideComplete(JDguideStep subStep)
	{
		// An sdkstep of 0 sends nothing.
		if (subStep.sdkstep != 0)
		{
			NotifyNativeSDKManager("onGuideComplete", subStep.sdkstep.ToString());
		}
	}
	public static void OnGameEvent(string name)
	{
		Debug.Log("[SDKManager] onGameEvent: " + name);
		NotifyNativeSDKManager("onGameEvent", name);
	}
	/// <summary>
	/// SixWaves flows first send player metadata as JSON, then the button. The guild name is empty
	/// when the player has no club. Reading lastLoginedSdkUserInfo["uid"] needs a prior SDK login
	/// that returned user info.
	/// </summary>
	public static void OnSystemButton(SystemButton button)
	{
		switch (Flow)
		{
		case FlowType.SixWavesAndroid:
		case FlowType.SixWavesIOS:
		case FlowType.SixWavesEditor:
			JsonData metaData = new JsonData();
			metaData["6w_account_id"] = lastLoginedSdkUserInfo["uid"].ToString();
			metaData["server_id"] = GameInfo.SID.ToString();
			metaData["user_id"] = GameInfo.UID.ToString();
			metaData["user_name"] = GameInfo.UserInfo.Name.ToString();
			metaData["user_level"] = GameInfo.UserInfo.Level.ToString();
			metaData["user_vip_level"] = GameInfo.UserInfo.Vip.ToString();
			metaData["user_creation_date"] = GameInfo.UserInfo.time.ToString();
			metaData["user_spent"] = GameInfo.UserInfo.RMB.ToString();
			metaData["user_guild_name"] = GameInfo.UserInfo.club != null ? GameInfo.UserInfo.club.name : string.Empty;
			NotifyNativeSDKManager("setHelpshiftMetadata", metaData.ToJson());
			break;
		}
		NotifyNativeSDKManager("onSystemButton", button.ToString());
	}
	/// <summary>
	/// Each call builds a fresh list. Flows other than SixWaves and UzoneGames get an empty list.
	/// </summary>
	public static List<SystemButton> GetSystemButtonList()
	{
		List<SystemButton> ret = new List<SystemButton>();
		switch (Flow)
		{
		case FlowType.SixWavesAndroid:
		case FlowType.SixWavesIOS:
		case FlowType.SixWavesEditor:
			ret.Add(SystemButton.AccountSettings);
			ret.Add(SystemButton.FAQ);
			ret.Add(SystemButton.Conversation);
			break;
		case FlowType.UzoneGamesAndroid:
		case FlowType.UzoneGamesIOS:
		case FlowType.UzoneGamesEditor:
			ret.Add(SystemButton.SwitchAccount);
			break;
		}
		return ret;
	}
	public static void OnUserCheckIn()
	{
		Debug.Log("[SDKManager] onUserCheckIn");
		NotifyNativeSDKManager("onUserCheckIn");
	}
	public static void OnApplicationResume()
	{
		Debug.Log("[SDKManager] onApplicationResume");
		NotifyNativeSDKManager("onApplicationResume");
	}
	/// <summary>
	/// SwitchID is offered only in SixWaves flows, and only while HasCachedAccount is true. That
	/// check makes a reflected call on each invocation.
	/// </summary>
	public static List<FacadeButton> GetFacadeButtonList()
	{
		List<FacadeButton> ret = new List<FacadeButton>();
		switch (Flow)
		{
		case FlowType.SixWavesAndroid:
		case FlowType.SixWavesIOS:
		case FlowType.SixWavesEditor:
			if (HasCachedAccount())
			{
				ret.Add(FacadeButton.SwitchID);
			}
			break;
		}
		return ret;
	}
	/// <summary>
	/// The native side receives the button's enum name as text.
	/// </summary>
	public static void OnFacadeButton(FacadeButton button)
	{
		NotifyNativeSDKManager("onFacadeButton", button.ToString());
	}
}
