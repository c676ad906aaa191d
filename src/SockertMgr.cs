/*
 * The battle connection: one TCP connection to a queue or fight server ("ip:port"). Each frame on
 * the wire is [length][type][status] as big-endian ints followed by the message's protocol-buffer
 * bytes, length counting what follows it. Reading runs in the background; the handlers registered
 * with Reg get each reply's status and bytes on the main loop. A fight connection also beats: when
 * m_master_beat runs out it sends a beat (type 0) and m_ping is the milliseconds its echo took.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf;
using UnityEngine;

public class SockertMgr
{
    /// <summary>
    /// Type 0 is the beat. Dispatch handles its echo itself and never passes it to a registered
    /// handler.
    /// </summary>
    private const int BEAT = 0;
    /// <summary>
    /// The seconds the countdown runs before a beat is sent.
    /// </summary>
    private const float BEAT_TIME = 1f;

    private static SockertMgr _single;

    public float m_ping;
    public float m_master_beat = BEAT_TIME;

    private Dictionary<SocketMsgType, SocketMsgDel> m_handlers = new Dictionary<SocketMsgType, SocketMsgDel>();
    /// <summary>
    /// Entries are (type, (status, body)). The receive thread fills the queue and Dispatch drains
    /// it on the main loop. Every access locks the queue.
    /// </summary>
    private Queue<KeyValuePair<int, KeyValuePair<int, byte[]>>> m_received = new Queue<KeyValuePair<int, KeyValuePair<int, byte[]>>>();
    private TcpClient m_client;
    private NetworkStream m_stream;
    private string m_address;
    private bool m_beat;
    /// <summary>
    /// -1 means no beat is in flight. Otherwise it holds the real time the beat was sent.
    /// </summary>
    private float m_beat_sent = -1f;
    /// <summary>
    /// Close increments this. A connect coroutine keeps the value it started with and stops once
    /// the two differ.
    /// </summary>
    private int m_session;

    public static SockertMgr GetSingle()
    {
        if (_single == null)
        {
            _single = new SockertMgr();
        }
        return _single;
    }

    public void Reg(SocketMsgType type, SocketMsgDel del)
    {
        // One handler per type; registering the same type again replaces the earlier handler.
        m_handlers[type] = del;
    }

    public void TryConnect(string address, SocketSucDel del, bool beat = true)
    {
        // Closing first bumps the session, so the previous connection's coroutine ends and its
        // late results are ignored.
        Close();
        m_address = address;
        m_beat = beat;
        int session = m_session;
        // The address must be exactly host:port, and the port must parse as an int.
        string[] parts = address.Split(':');
        TcpClient client = new TcpClient();
        System.Threading.Tasks.Task connect = client.ConnectAsync(parts[0], int.Parse(parts[1]));
        CoroutineService.Start(Connecting(session, client, connect, del));
    }

    private IEnumerator Connecting(int session, TcpClient client, System.Threading.Tasks.Task connect, SocketSucDel del)
    {
        float start = Time.realtimeSinceStartup;
        // Waits until the connect finishes or NetworkInitializer.mTimeLimit seconds of real time
        // pass, whichever comes first.
        while (!connect.IsCompleted && Time.realtimeSinceStartup - start < NetworkFrame.NetworkInitializer.mTimeLimit)
        {
            yield return null;
        }
        // A superseded attempt, a timeout or a failed connect closes the client. Only an attempt
        // that is still current reports false.
        if (session != m_session || !connect.IsCompleted || connect.IsFaulted)
        {
            client.Close();
            if (session == m_session && del != null)
            {
                del(false);
            }
            yield break;
        }
        m_client = client;
        m_stream = client.GetStream();
        // The beat countdown restarts for each new connection.
        m_master_beat = BEAT_TIME;
        // Reads block, so they run on a background thread that does not keep the process alive.
        new Thread(() => Receive(session, m_stream)) { IsBackground = true }.Start();
        if (del != null)
        {
            del(true);
        }
        // Runs every frame until Close or another TryConnect changes the session.
        while (session == m_session)
        {
            Dispatch();
            // The countdown runs only while beats are enabled and no beat awaits its echo, so at
            // most one beat is in flight.
            if (m_beat && m_beat_sent < 0)
            {
                m_master_beat -= Time.deltaTime;
                if (m_master_beat <= 0)
                {
                    // Recorded before writing, which pauses the countdown until the echo arrives.
                    m_beat_sent = Time.realtimeSinceStartup;
                    Write(BEAT, new byte[0]);
                }
            }
            yield return null;
        }
    }

    private void Dispatch()
    {
        while (true)
        {
            KeyValuePair<int, KeyValuePair<int, byte[]>> msg;
            lock (m_received)
            {
                if (m_received.Count == 0)
                {
                    return;
                }
                msg = m_received.Dequeue();
            }
            if (msg.Key == BEAT)
            {
                // Sent at 10.00 s and dispatched at 10.05 s gives 50 ms. The time is measured at
                // dispatch, so it includes the wait for the next frame.
                m_ping = (Time.realtimeSinceStartup - m_beat_sent) * 1000f;
                m_beat_sent = -1f;
                m_master_beat = BEAT_TIME;
                continue;
            }
            SocketMsgDel del;
            // Replies of a type with no handler are dropped.
            if (m_handlers.TryGetValue((SocketMsgType)msg.Key, out del))
            {
                del(msg.Value.Key, msg.Value.Value);
            }
        }
    }

    private void Receive(int session, NetworkStream stream)
    {
        try
        {
            BinaryReader reader = new BinaryReader(stream);
            while (true)
            {
                // The length counts type, status and body, so the body is length minus 8: a length
                // of 20 carries 12 body bytes.
                int length = ReadInt(reader);
                int type = ReadInt(reader);
                int status = ReadInt(reader);
                byte[] body = reader.ReadBytes(length - 8);
                lock (m_received)
                {
                    m_received.Enqueue(new KeyValuePair<int, KeyValuePair<int, byte[]>>(type, new KeyValuePair<int, byte[]>(status, body)));
                }
            }
        }
        catch (Exception e)
        {
            // Any read failure, including the stream closing, ends this thread. Only the log
            // records it.
            Debug.Log("[SockertMgr] " + m_address + " closed: " + e.Message);
        }
    }

    private static int ReadInt(BinaryReader reader)
    {
        byte[] b = reader.ReadBytes(4);
        if (b.Length < 4)
        {
            // A short read means the stream ended. The exception stops the receive loop.
            throw new EndOfStreamException();
        }
        // Big-endian: the bytes 00 00 01 02 give 258.
        return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
    }

    public void Send(SocketMsgType type)
    {
        Write((int)type, new byte[0]);
    }

    public void Send(SocketMsgType type, IExtensible msg)
    {
        // The message is serialized with protocol buffers and becomes the frame body.
        Write((int)type, ProtobufUtility.Serialize(msg).ToArray());
    }

    private void Write(int type, byte[] body)
    {
        if (m_stream == null)
        {
            // Nothing is sent while no connection is open, including before the connect completes.
            return;
        }
        MemoryStream frame = new MemoryStream();
        // The header is the length (body + 8), the type and a status that is always 0, each
        // written as a big-endian int.
        foreach (int v in new int[] { body.Length + 8, type, 0 })
        {
            frame.WriteByte((byte)(v >> 24));
            frame.WriteByte((byte)(v >> 16));
            frame.WriteByte((byte)(v >> 8));
            frame.WriteByte((byte)v);
        }
        frame.Write(body, 0, body.Length);
        try
        {
            // GetBuffer can be longer than the data written, so the frame's length bounds the
            // write. The write blocks the calling thread.
            m_stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
        }
        catch (Exception e)
        {
            Debug.Log("[SockertMgr] send to " + m_address + " failed: " + e.Message);
        }
    }

    /// <summary>
    /// The fight's quick reconnect: ReLinkPage shows while OnlineMgr joins the last fight room again
    /// as a reconnect; the fight's reset that follows its answer closes the page (DmResetFight).
    /// </summary>
    public void QuckReconnect()
    {
        // The flag and the page are set before the join request is sent.
        Single<FightState>.Instance.NeedQuickReconnect = true;
        Single<GameCore.UIHandler>.Instance.ShowPage("ReLinkPage");
        OnlineMgr.GetSingle().QuickRecJoinFight(null);
    }

    public void Close()
    {
        // Bumping the session stops the running coroutine at its next check. Closing the client
        // makes the receive thread's pending read fail.
        m_session++;
        m_beat_sent = -1f;
        if (m_client != null)
        {
            m_client.Close();
            m_client = null;
            m_stream = null;
        }
        lock (m_received)
        {
            // Replies left undispatched are dropped, so the next connection's handlers never see
            // them.
            m_received.Clear();
        }
    }
}
