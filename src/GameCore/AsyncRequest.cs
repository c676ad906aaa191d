/*
 * Yield instructions for coroutines. GameRequest sends a server request as soon as it is
 * constructed and keeps the reply in response or the failure in error. WaitForGameEvent subscribes
 * to a named event when constructed, keeps the first argument it receives, and then unsubscribes
 * and stops the wait.
 */
using NetworkFrame;
using UnityEngine;

namespace GameCore
{
    public class GameRequest : CustomYieldInstruction
    {
        public bool httpError;
        public NetMsg error;
        public NetMsg response;
        public NetworkMsgRoutine networkMsgRoutine;

        /// <summary>
        /// When true, a failed request shows its message in a confirm dialog, with the error's msg
        /// used as a localization key.
        /// </summary>
        public bool autoLogicErrorDeal;
        public bool isDone;

        public GameRequest(NetworkCmd cmd, NetworkArgument args, bool autoLogicErrorDeal = true)
        {
            this.autoLogicErrorDeal = autoLogicErrorDeal;
            networkMsgRoutine = NetworkHandler.Instance.Request((uint)cmd, args, OnSuccess, OnError);
        }

        public void OnSuccess(uint id, object msg)
        {
            response = msg as NetMsg;
        }

        public void OnError(uint id, object error)
        {
            this.error = error as NetMsg;
            if (autoLogicErrorDeal)
            {
                UIHandler.Instance.ShowDialog(DialogStyle.DS_ConfirmOnly, string.Empty, Localization.Get(this.error.msg));
            }
        }

        public override bool keepWaiting
        {
            get
            {
                // Unity polls this getter every frame while a coroutine yields on the request, so
                // the routine state is logged on each poll.
                UnityEngine.Debug.Log(networkMsgRoutine.CurState);
                bool finished = (networkMsgRoutine.CurState != ROUTINE_STATE.IDLE && networkMsgRoutine.CurState != ROUTINE_STATE.WAITING);
                if (!finished && response == null && error == null)
                {
                    error = new NetMsg() { code = -1, msg = "HTTP ERROR" };
                    httpError = true;
                }
                return finished;
            }
        }
    }

    public class WaitForGameEvent<T> : CustomYieldInstruction
    {
        public T arg;
        public string eventName;

        public bool isDone;

        public WaitForGameEvent(string name)
        {
            eventName = name;
            EventManager.Instance.AddListener<T>(name, OnEvent);
        }

        void OnEvent(T arg)
        {
            this.arg = arg;
            // Only the first event is captured; later events are not seen.
            EventManager.Instance.RemoveListener<T>(eventName, OnEvent);
            isDone = true;
        }

        public override bool keepWaiting { get { return !isDone; } }
    }
}
