/*
 * Named events with no argument or one typed argument. Listeners are kept per event name in
 * adding order; SendEvent calls every listener registered under that name whose argument type
 * accepts the value, and a listener removed during a send is not called afterwards.
 */
using System;
using System.Collections.Generic;

namespace GameCore
{
    public class EventManager : Single<EventManager>
    {
        /// <summary>
        /// Each event name maps to its listeners in adding order. Remove drops a name whose list
        /// becomes empty, so every stored list has at least one listener.
        /// </summary>
        Dictionary<string, List<Delegate>> mListeners = new Dictionary<string, List<Delegate>>();

        /// <summary>
        /// A null listener is ignored. The same delegate can be added twice, and it is then called
        /// twice per send.
        /// </summary>
        void Add(string eventType, Delegate listener)
        {
            if (listener == null) return;
            List<Delegate> list;
            if (!mListeners.TryGetValue(eventType, out list))
            {
                list = new List<Delegate>();
                mListeners[eventType] = list;
            }
            list.Add(listener);
        }

        void Remove(string eventType, Delegate listener)
        {
            List<Delegate> list;
            if (listener != null && mListeners.TryGetValue(eventType, out list))
            {
                list.Remove(listener);
                if (list.Count == 0) mListeners.Remove(eventType);
            }
        }

        public void AddListener(string eventType, Action listener) { Add(eventType, listener); }

        public void AddListener<T>(string eventType, Action<T> listener) { Add(eventType, listener); }

        public void RemoveListener(string eventType, Action listener) { Remove(eventType, listener); }

        public void RemoveListener<T>(string eventType, Action<T> listener) { Remove(eventType, listener); }

        /// <summary>
        /// Sending walks this copy, so listeners added during a send wait for the next send.
        /// Removals during the send are caught by Alive.
        /// </summary>
        List<Delegate> Snapshot(string eventType)
        {
            List<Delegate> list;
            return mListeners.TryGetValue(eventType, out list) ? new List<Delegate>(list) : null;
        }

        /// <summary>
        /// Called before each listener in a send, so a listener removed by an earlier one in the
        /// same send is skipped.
        /// </summary>
        bool Alive(string eventType, Delegate listener)
        {
            List<Delegate> list;
            return mListeners.TryGetValue(eventType, out list) && list.Contains(listener);
        }

        public void SendEvent(string eventType)
        {
            List<Delegate> list = Snapshot(eventType);
            if (list == null) return;
            foreach (Delegate d in list)
            {
                if (!Alive(eventType, d)) continue;
                Action a = d as Action;
                if (a != null) a();
                else if (d.Method.GetParameters().Length == 1) d.DynamicInvoke(new object[] { null });
            }
        }

        public void SendEvent(string eventType, object arg)
        {
            SendEvent<object>(eventType, arg);
        }

        public void SendEvent<T>(string eventType, T arg)
        {
            List<Delegate> list = Snapshot(eventType);
            if (list == null) return;
            foreach (Delegate d in list)
            {
                if (!Alive(eventType, d)) continue;
                Action<T> a = d as Action<T>;
                // With reference types, the cast also accepts a listener for a base type, since
                // Action<T> is contravariant.
                if (a != null) { a(arg); continue; }
                Action a0 = d as Action;
                // A no-argument listener under the same name is called too, and the value is
                // dropped.
                if (a0 != null) { a0(); continue; }
                // Takes the parameter type of a one-argument generic delegate. For example,
                // SendEvent<object>("x", "abc") fails the Action<object> cast for an
                // Action<string> listener, but string matches "abc", so it is invoked. Values of
                // another type are skipped silently.
                Type p = d.GetType().GetGenericArguments().Length == 1 ? d.GetType().GetGenericArguments()[0] : null;
                if (p != null && (arg == null || p.IsInstanceOfType(arg))) d.DynamicInvoke(arg);
            }
        }
    }
}
