/*
 * Sends the registered commands to the login or game server one after another, in the order they
 * were asked for. The HTTP call runs in the background; a coroutine on the main loop waits for it
 * (at most NetworkInitializer.mTimeLimit seconds), reads the reply into the command's reply class
 * and calls back in the frame. A reply whose code is not 0 goes to the error callback, or, without
 * one, to a dialog with the server's message. A time-out asks the player whether to send again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using GameCore;
using UnityEngine;
using ValneLix;

namespace NetworkFrame
{
    /// <summary>
    /// Holds the commands by id and a single queue of requests worked through by one coroutine.
    /// Request enqueues and starts Process if none is running; Process sends only the head request
    /// and removes it once it is answered or given up, so replies come back in request order.
    /// mSession ties a running Process to the queue it was started for: Clear bumps it, so an older
    /// coroutine stops at its next check and its reply is dropped. A command must be registered
    /// under its id before Request is called with it.
    /// </summary>
    public class NetworkHandler
    {
        private static NetworkHandler mInstance;
        private static readonly HttpClient mClient = new HttpClient();

        private Dictionary<uint, NetworkCommand> mCommands = new Dictionary<uint, NetworkCommand>();
        private Queue<NetworkMsgRoutine> mRoutines = new Queue<NetworkMsgRoutine>();
        /// <summary>
        /// True while a Process coroutine works the queue; it keeps Request from starting a second
        /// one.
        /// </summary>
        private bool mRunning;
        /// <summary>
        /// Each Process compares the value it was started with against this one to know whether it
        /// still owns the queue.
        /// </summary>
        private int mSession;

        public static NetworkHandler Instance
        {
            get
            {
                // mInstance is set before Initialize runs, so any use of Instance during
                // initialization returns this object instead of building another.
                if (mInstance == null)
                {
                    mInstance = new NetworkHandler();
                    NetworkInitializer.Initialize();
                }
                return mInstance;
            }
        }

        public void RegisterCommand(uint id, NetworkCommand command)
        {
            // A second registration under the same id replaces the first.
            mCommands[id] = command;
        }

        public NetworkMsgRoutine Request(uint id, NetworkArgument args, NetworkCallback callback, NetworkErrorCallback errorCallback = null)
        {
            // Throws KeyNotFoundException for an unregistered id, before anything is queued.
            NetworkMsgRoutine routine = new NetworkMsgRoutine(mCommands[id], args, callback, errorCallback);
            mRoutines.Enqueue(routine);
            // A coroutine is started only from idle; a request made while one runs waits its turn
            // in the queue.
            if (!mRunning)
            {
                mRunning = true;
                CoroutineService.Start(Process(mSession));
            }
            return routine;
        }

        /// <summary>
        /// Drops every waiting request; a reply still on its way is not handed on.
        /// </summary>
        public void Clear()
        {
            mRoutines.Clear();
            mSession++;
            mRunning = false;
        }

        private IEnumerator Process(int session)
        {
            while (session == mSession && mRoutines.Count > 0)
            {
                // Peek, not Dequeue: the request stays at the head while on the wire or waiting
                // for a retry choice, so later requests cannot overtake it.
                NetworkMsgRoutine routine = mRoutines.Peek();
                NetworkCommand command = routine.mCommand;
                routine.CurState = ROUTINE_STATE.PROCESSING;
                if (command.isBlock)
                {
                    Single<EventManager>.Instance.SendEvent<bool>(EVENTTYPE.SWITCH_WAITER.ToString(), true);
                }

                Task<string> task = Post(routine.Url, routine.mArgs.ToForm());
                float start = Time.realtimeSinceStartup;
                // Waits in real time, so paused or scaled game time does not stretch the limit. On
                // time-out the HTTP task is left running and its result is never read.
                while (!task.IsCompleted && Time.realtimeSinceStartup - start < NetworkInitializer.mTimeLimit)
                {
                    yield return null;
                }
                // After Clear this reply belongs to dropped work, so the coroutine ends without
                // touching the new queue or any callback.
                if (session != mSession)
                {
                    yield break;
                }
                if (command.isBlock)
                {
                    Single<EventManager>.Instance.SendEvent<bool>(EVENTTYPE.SWITCH_WAITER.ToString(), false);
                }

                // A faulted task, for example from a non-success HTTP status, is handled like a
                // time-out below.
                if (task.IsCompleted && !task.IsFaulted)
                {
                    mRoutines.Dequeue();
                    routine.CurState = ROUTINE_STATE.IDLE;
                    // An exception from parsing or from the callback is only logged; the request
                    // is already out of the queue, so the next one still goes.
                    try
                    {
                        Reply(routine, task.Result);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    continue;
                }

                Debug.Log("[NetworkHandler] no reply from " + routine.Url);
                routine.CurState = ROUTINE_STATE.WAITING;
                // Background requests are dropped on failure with no dialog and no error callback.
                if (command.isBackGround)
                {
                    mRoutines.Dequeue();
                    continue;
                }
                string choice = null;
                Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmCancel, string.Empty, Localization.Get("NetTimeOut"), (string m) => choice = m);
                // Also stops waiting if Clear runs while the dialog is open.
                while (choice == null && session == mSession)
                {
                    yield return null;
                }
                if (session != mSession)
                {
                    yield break;
                }
                // Confirm leaves the routine at the head, so the loop posts it again; any other
                // answer gives it up.
                if (choice == "confirm")
                {
                    routine.CurState = ROUTINE_STATE.WILL_BE_SEND;
                    continue;
                }
                mRoutines.Dequeue();
                routine.CurState = ROUTINE_STATE.IDLE;
                if (routine.mErrorCallback != null)
                {
                    // The error callback gets a made-up reply with code -1 and msg NetTimeOut, the
                    // same key the dialog showed.
                    routine.mErrorCallback(command.mId, new CommonMsg() { code = -1, msg = "NetTimeOut" });
                }
            }
            // Only the coroutine that still owns the session clears mRunning, since after Clear a
            // newer one may already be running.
            if (session == mSession)
            {
                mRunning = false;
            }
        }

        private static async Task<string> Post(string url, string form)
        {
            StringContent content = new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
            // ConfigureAwait(false) lets the continuations run off the main thread; Process only
            // polls the task's state and reads its result.
            using (HttpResponseMessage response = await mClient.PostAsync(url, content).ConfigureAwait(false))
            {
                // A non-success status throws here and faults the task.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        private void Reply(NetworkMsgRoutine routine, string text)
        {
            NetworkCommand command = routine.mCommand;
            // The reply is first read only as NetMsg, to check code before the typed class is
            // chosen.
            NetMsg head = JsonMapper.Instance.ToObject<NetMsg>(text);
            if (head.code != 0)
            {
                if (routine.mErrorCallback != null)
                {
                    // With an error callback, that callback gets the reply as CommonMsg and no
                    // dialog shows; a background command without one fails silently.
                    routine.mErrorCallback(command.mId, JsonMapper.Instance.ToObject<CommonMsg>(text));
                }
                else if (!command.isBackGround)
                {
                    Single<UIHandler>.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(head.msg));
                }
                return;
            }
            // Type.GetType returns null for a name it cannot resolve, and the reply is then read
            // as a bare NetMsg.
            Type type = Type.GetType(command.mRuntimeClass) ?? typeof(NetMsg);
            object msg = JsonMapper.Instance.ToObject(text, type);
            NetworkCallback callback = routine.mCallback;
            // When TryDoHotfix returns true the callback is not called here; a null callback skips
            // both the hotfix and the callback.
            if (callback != null && !Single<HotfixManager>.Instance.TryDoHotfix(HotfixPoint.NetworkCallback, command.mId.ToString(), callback, command.mId, msg))
            {
                callback(command.mId, msg);
            }
        }
    }
}
