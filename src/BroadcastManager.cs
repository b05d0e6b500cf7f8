/*
 * Routes events identified by a ushort ID to delegates held in four static tables, one for each
 * argument count from zero to three, so the same ID can carry independent listeners in each table.
 * AddListener combines a handler into the table entry for its ID. RemoveListener subtracts it and
 * drops the entry once it is empty. Broadcast looks up the entry and invokes it only if its
 * runtime delegate type exactly matches the broadcast's type arguments. All state is static and
 * shared by the whole program until CleanUp empties it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



namespace UnityFramework
{
    /// <summary>
    /// 事件广播管理：按参数个数（0~3个）分别保存监听者。
    /// 添加签名不一致的监听者时会打印错误并忽略；广播时签名不一致会抛出异常。
    /// 每一次AddListener调用应该对应一次RemoveListener调用。
    /// </summary>
    public class BroadcastManager
    {
        // 注册事件集合
        static private Dictionary<ushort, Delegate> _eventTable = new Dictionary<ushort, Delegate>();

        // 清空数据
        public static void CleanUp()
        {
            // Clears every table, dropping all listeners registered so far.
            _eventTable.Clear();
            _eventTableParam1.Clear();
            _eventTableParam2.Clear();
            _eventTableParam3.Clear();
        }

        // 打印消息盒子集合
        public static void PrintEventTable()
        {
            Debug.Log("\t\t\t=== MESSENGER PrintEventTable ===");
            foreach (KeyValuePair<ushort, Delegate> pair in _eventTable)
            {
                Debug.Log("\t\t\t" + pair.Key + "\t\t" + pair.Value);
            }

            foreach (KeyValuePair<ushort, Delegate> pair in _eventTableParam1)
            {
                Debug.Log("\t\t\t" + pair.Key + "\t\t" + pair.Value);
            }

            foreach (KeyValuePair<ushort, Delegate> pair in _eventTableParam2)
            {
                Debug.Log("\t\t\t" + pair.Key + "\t\t" + pair.Value);
            }

            foreach (KeyValuePair<ushort, Delegate> pair in _eventTableParam3)
            {
                Debug.Log("\t\t\t" + pair.Key + "\t\t" + pair.Value);
            }

            // Forces a garbage collection after the dump.
            GC.Collect();
            Debug.Log("\n");
        }

        static private bool OnListenerAdding(Dictionary<ushort, Delegate> eventTable, ushort eventType, Delegate listenerBeingAdded)
        {
            // A new ID gets a null entry first; since the type check below rejects only a non-null
            // entry, the first listener for an ID is always accepted.
            if (!eventTable.ContainsKey(eventType))
            {
                eventTable.Add(eventType, null);
            }

            Delegate d = eventTable[eventType];
            // Types must match exactly: Callback<int> and Callback<long> under the same ID are
            // different types, so the second is logged as an error and the add is skipped.
            if ((d != null) && (d.GetType() != listenerBeingAdded.GetType()))
            {
                Debug.LogError(
                    string.Format(
                        "Attempting to add listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being added has type {2}", eventType,
                        d.GetType().Name, listenerBeingAdded.GetType().Name));
                return false;
            }
            return true;
        }

        static private void OnListenerRemoving(ushort eventType, Delegate listenerBeingRemoved)
        {
            // Checks only the zero-argument table; an ID that is not present passes silently, and
            // a present entry that is null or of another delegate type throws ListenerException.
            if (_eventTable.ContainsKey(eventType))
            {
                Delegate d = _eventTable[eventType];
                if (d == null)
                {
                    throw new ListenerException(string.Format("Attempting to remove listener with for event type \"{0}\" but current listener is null.", eventType));
                }
                else if (d.GetType() != listenerBeingRemoved.GetType())
                {
                    throw new ListenerException(
                        string.Format(
                            "Attempting to remove listener with inconsistent signature for event type {0}. Current listeners have type {1} and listener being removed has type {2}", eventType,
                            d.GetType().Name, listenerBeingRemoved.GetType().Name));
                }
            }
        }

        static private void OnListenerRemoved(ushort eventType)
        {
            // Throws KeyNotFoundException if the ID is absent, since the indexer is used without a
            // check.
            if (_eventTable[eventType] == null)
            {
                _eventTable.Remove(eventType);
            }
        }

        static private void OnBroadcasting(ushort eventType)
        {
        }

        static private BroadcastException CreateBroadcastSignatureException(ushort eventType)
        {
            return new BroadcastException(string.Format("Broadcasting message \"{0}\" but listeners have a different signature than the broadcaster.", eventType));
        }

        /// <summary>
        /// Both exception types are private, so code outside this class can catch them only as
        /// Exception.
        /// </summary>
        private class BroadcastException : Exception
        {
            public BroadcastException(string msg)
                : base(msg)
            {
            }
        }

        private class ListenerException : Exception
        {
            public ListenerException(string msg)
                : base(msg)
            {
            }
        }

        #region Callback 无参数 1

        static public void AddListener(ushort eventType, Callback handler)
        {
            // Unlike the typed overloads this one skips the signature check; only this method and
            // RemoveListener(ushort, Callback) write this table, so the cast always meets a
            // Callback or null.
            if (!_eventTable.ContainsKey(eventType))
            {
                _eventTable.Add(eventType, null);
            }
            // Combining with a null entry yields the handler itself; adding the same handler twice
            // makes it run twice per broadcast.
            _eventTable[eventType] = (Callback)_eventTable[eventType] + handler;
        }

        #endregion

        #region 1个参数
        // 注册事件集合
        static private Dictionary<ushort, Delegate> _eventTableParam1 = new Dictionary<ushort, Delegate>();

        static public void AddListener<T>(ushort eventType, Callback<T> handler)
        {
            // Returns early on a type clash, leaving the existing listeners unchanged.
            bool result = OnListenerAdding(_eventTableParam1, eventType, handler);
            if (!result)
                return;

            if (!_eventTableParam1.ContainsKey(eventType))
            {
                _eventTableParam1.Add(eventType, null);
            }
            // The cast cannot fail here because OnListenerAdding has just confirmed the stored
            // delegate is null or exactly Callback<T>.
            _eventTableParam1[eventType] = (Callback<T>)_eventTableParam1[eventType] + handler;
        }

        #endregion


        #region 2个参数
        // 注册事件集合
        static private Dictionary<ushort, Delegate> _eventTableParam2 = new Dictionary<ushort, Delegate>();

        static public void AddListener<T, U>(ushort eventType, Callback<T, U> handler)
        {
            bool result = OnListenerAdding(_eventTableParam2, eventType, handler);
            if (!result)
                return;

            if (!_eventTableParam2.ContainsKey(eventType))
            {
                _eventTableParam2.Add(eventType, null);
            }
            _eventTableParam2[eventType] = (Callback<T, U>)_eventTableParam2[eventType] + handler;
        }

        #endregion

        #region 3个参数

        // 注册事件集合
        static private Dictionary<ushort, Delegate> _eventTableParam3 = new Dictionary<ushort, Delegate>();

        static public void AddListener<T, U, V>(ushort eventType, Callback<T, U, V> handler)
        {
            bool result = OnListenerAdding(_eventTableParam3, eventType, handler);
            if (!result)
                return;

            if (!_eventTableParam3.ContainsKey(eventType))
            {
                _eventTableParam3.Add(eventType, null);
            }
            _eventTableParam3[eventType] = (Callback<T, U, V>)_eventTableParam3[eventType] + handler;
        }

        #endregion

        static public void RemoveListener(ushort eventType, Callback handler)
        {
            if (_eventTable.ContainsKey(eventType))
            {
                Delegate d = _eventTable[eventType];
                if (d != null)
                {
                    // Subtracting removes the last occurrence of the handler; a handler that was
                    // never added leaves the delegate unchanged.
                    _eventTable[eventType] = (Callback)_eventTable[eventType] - handler;
                }

                // When the last handler is gone the delegate becomes null and the ID is dropped,
                // so Broadcast finds no entry and does nothing.
                if (_eventTable[eventType] == null)
                {
                    _eventTable.Remove(eventType);
                }
            }
        }

        static public void RemoveListener<T>(ushort eventType, Callback<T> handler)
        {
            if (_eventTableParam1.ContainsKey(eventType))
            {
                Delegate d = _eventTableParam1[eventType];
                if (d != null)
                {
                    // If T differs from the stored delegate's type, this cast throws
                    // InvalidCastException instead of ignoring the call.
                    _eventTableParam1[eventType] = (Callback<T>)_eventTableParam1[eventType] - handler;
                }

                if (_eventTableParam1[eventType] == null)
                {
                    _eventTableParam1.Remove(eventType);
                }
            }
        }

        static public void RemoveListener<T, U>(ushort eventType, Callback<T, U> handler)
        {
            if (_eventTableParam2.ContainsKey(eventType))
            {
                Delegate d = _eventTableParam2[eventType];
                if (d != null)
                {
                    _eventTableParam2[eventType] = (Callback<T, U>)_eventTableParam2[eventType] - handler;
                }

                if (_eventTableParam2[eventType] == null)
                {
                    _eventTableParam2.Remove(eventType);
                }
            }
        }

        static public void RemoveListener<T, U, V>(ushort eventType, Callback<T, U, V> handler)
        {
            if (_eventTableParam3.ContainsKey(eventType))
            {
                Delegate d = _eventTableParam3[eventType];
                if (d != null)
                {
                    _eventTableParam3[eventType] = (Callback<T, U, V>)_eventTableParam3[eventType] - handler;
                }

                if (_eventTableParam3[eventType] == null)
                {
                    _eventTableParam3.Remove(eventType);
                }
            }
        }

        static public void Broadcast(ushort eventType)
        {
            Delegate d;
            // An ID with no entry is not an error: the broadcast is simply dropped.
            if (_eventTable.TryGetValue(eventType, out d))
            {
                var callback = d as Callback;

                if (callback != null)
                {
                    // Handlers run in the order they were added; one that throws stops the rest,
                    // and the exception reaches the caller.
                    callback();
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        static public void Broadcast<T>(ushort eventType, T arg1)
        {
            Delegate d;
            if (_eventTableParam1.TryGetValue(eventType, out d))
            {
                // The as cast needs the exact type, so listeners added as Callback<int> are not
                // reached by Broadcast<long>, which throws BroadcastException instead; with
                // inferred type arguments, a literal 5 broadcasts as int.
                var callback = d as Callback<T>;

                if (callback != null)
                {
                    callback(arg1);
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        static public void Broadcast<T, U>(ushort eventType, T arg1, U arg2)
        {
            Delegate d;
            if (_eventTableParam2.TryGetValue(eventType, out d))
            {
                // The exact-type rule covers both type arguments, so argument order matters:
                // Callback<int, string> does not match Broadcast<string, int>.
                var callback = d as Callback<T, U>;

                if (callback != null)
                {
                    callback(arg1, arg2);
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }

        static public void Broadcast<T, U, V>(ushort eventType, T arg1, U arg2, V arg3)
        {
            Delegate d;
            if (_eventTableParam3.TryGetValue(eventType, out d))
            {
                var callback = d as Callback<T, U, V>;

                if (callback != null)
                {
                    callback(arg1, arg2, arg3);
                }
                else
                {
                    throw CreateBroadcastSignatureException(eventType);
                }
            }
        }
    }


}
