/*
 * Stand-in for the engine plug-in's socket.io client (namespace SocketIO): a component that
 * connects to a socket.io server over a WebSocket through the SocketIOClient package, and hands
 * each event the server pushes to its listeners on the main thread, in its Update. "open" and
 * "connect" follow the connection, "disconnect" and "close" its loss, "error" a failure.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

namespace SocketIO
{
	// A JSON value carried by an event, kept as System.Text.Json nodes.
	public class JSONObject
	{
		private readonly JsonNode m_node;

		public JSONObject(string json)
		{
			m_node = JsonNode.Parse(json);
		}

		public override string ToString()
		{
			return m_node == null ? "null" : m_node.ToJsonString();
		}
	}

	public class SocketIOEvent
	{
		public string name;
		public JSONObject data;

		public SocketIOEvent(string name, JSONObject data = null)
		{
			this.name = name;
			this.data = data;
		}
	}

	public class SocketIOComponent : MonoBehaviour
	{
		private SocketIOClient.SocketIO m_client;
		private Dictionary<string, List<Action<SocketIOEvent>>> m_handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		private ConcurrentQueue<SocketIOEvent> m_events = new ConcurrentQueue<SocketIOEvent>();

		public bool IsConnected { get { return m_client != null && m_client.Connected; } }

		// url: ws://host:port/socket.io/?EIO=4&transport=websocket
		public void Init(string url)
		{
			Close();
			Uri uri = new Uri(url);
			m_client = new SocketIOClient.SocketIO(new Uri("http://" + uri.Host + ":" + uri.Port), new SocketIOClient.SocketIOOptions
			{
				EIO = SocketIOClient.Common.EngineIO.V4,
				Transport = SocketIOClient.Common.TransportProtocol.WebSocket,
				Path = uri.AbsolutePath.TrimEnd('/'),
				Reconnection = false,
			});
			m_client.OnConnected += (sender, e) => { Enqueue("open", null); Enqueue("connect", null); };
			m_client.OnDisconnected += (sender, reason) => { Enqueue("disconnect", reason); Enqueue("close", reason); };
			m_client.OnError += (sender, error) => Enqueue("error", error);
			// RawText is the event's array: its name, then its data when it has any.
			m_client.OnAny((name, context) =>
			{
				JsonArray raw = JsonNode.Parse(context.RawText) as JsonArray;
				JSONObject data = raw != null && raw.Count > 1 ? new JSONObject(raw[1] == null ? "null" : raw[1].ToJsonString()) : null;
				m_events.Enqueue(new SocketIOEvent(name, data));
				return System.Threading.Tasks.Task.CompletedTask;
			});
		}

		public void Connect()
		{
			SocketIOClient.SocketIO client = m_client;
			client.ConnectAsync().ContinueWith(t =>
			{
				if (t.IsFaulted && client == m_client)
					Enqueue("error", t.Exception.GetBaseException().Message);
			});
		}

		public void Close()
		{
			if (m_client == null)
				return;
			SocketIOClient.SocketIO client = m_client;
			m_client = null;
			client.DisconnectAsync().ContinueWith(t => client.Dispose());
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			if (!m_handlers.ContainsKey(ev))
				m_handlers[ev] = new List<Action<SocketIOEvent>>();
			m_handlers[ev].Add(callback);
		}

		public void Off(string ev, Action<SocketIOEvent> callback)
		{
			if (m_handlers.ContainsKey(ev))
				m_handlers[ev].Remove(callback);
		}

		public void Emit(string ev, JSONObject data)
		{
			if (IsConnected)
				m_client.EmitAsync(ev, new object[] { JsonDocument.Parse(data.ToString()).RootElement });
		}

		private void Enqueue(string name, string text)
		{
			m_events.Enqueue(new SocketIOEvent(name, text == null ? null : new JSONObject(JsonSerializer.Serialize(text))));
		}

		private void Update()
		{
			SocketIOEvent e;
			while (m_events.TryDequeue(out e))
			{
				List<Action<SocketIOEvent>> handlers;
				if (!m_handlers.TryGetValue(e.name, out handlers))
					continue;
				foreach (Action<SocketIOEvent> handler in handlers.ToArray())
					handler(e);
			}
		}
	}
}
