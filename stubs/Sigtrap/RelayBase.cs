// Replacement for the parts of Sigtrap.Relays that src/Sigtrap/Relays/Relay.cs builds on (RelayBase, IRelayLink), written from their callers in src/.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Sigtrap.Relays {
    public interface IRelayLinkBase<TDelegate> where TDelegate : class {
        uint listenerCount { get; }
        bool AddListener(TDelegate listener, bool allowDuplicates = false);
        bool AddOnce(TDelegate listener, bool allowDuplicates = false);
        bool RemoveListener(TDelegate listener);
        void RemoveAll(bool removePersistentListeners = true, bool removeOnceListeners = true);
    }

    public interface IRelayLink : IRelayLinkBase<Action> { }
    public interface IRelayLink<T> : IRelayLinkBase<Action<T>> { }
    public interface IRelayLink<T, U> : IRelayLinkBase<Action<T, U>> { }
    public interface IRelayLink<T, U, V> : IRelayLinkBase<Action<T, U, V>> { }

    // Removing a listener only empties its slot, so a Dispatch in progress never sees the lists
    // shift under it; Dispatch drops the empty persistent slots and adds reuse empty slots.
    public abstract class RelayBase<TDelegate> : IRelayLinkBase<TDelegate> where TDelegate : class {
        protected static readonly IndexOutOfRangeException _eIOOR =
            new IndexOutOfRangeException("Relay listener list was changed during Dispatch");

        protected TDelegate[] _listeners = new TDelegate[1];
        protected uint _count;
        protected TDelegate[] _listenersOnce = new TDelegate[1];
        protected uint _onceCount;
        protected bool _hasLink;

        public uint listenerCount {
            get { return CountSet(_listeners, _count) + CountSet(_listenersOnce, _onceCount); }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool AddListener(TDelegate listener, bool allowDuplicates = false) {
            if (listener == null || (!allowDuplicates && IndexOf(_listeners, _count, listener) >= 0)) return false;
            _count = Add(ref _listeners, _count, listener);
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool AddOnce(TDelegate listener, bool allowDuplicates = false) {
            if (listener == null || (!allowDuplicates && IndexOf(_listenersOnce, _onceCount, listener) >= 0)) return false;
            _onceCount = Add(ref _listenersOnce, _onceCount, listener);
            return true;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool RemoveListener(TDelegate listener) {
            bool removed = false;
            int i = IndexOf(_listeners, _count, listener);
            if (i >= 0) { _listeners[i] = null; removed = true; }
            i = IndexOf(_listenersOnce, _onceCount, listener);
            if (i >= 0) { _listenersOnce[i] = null; removed = true; }
            return removed;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void RemoveAll(bool removePersistentListeners = true, bool removeOnceListeners = true) {
            if (removePersistentListeners) Array.Clear(_listeners, 0, _listeners.Length);
            if (removeOnceListeners) Array.Clear(_listenersOnce, 0, _listenersOnce.Length);
        }

        protected void RemoveAt(uint index) {
            _count = RemoveAt(_listeners, _count, index);
        }

        protected static uint RemoveAt(TDelegate[] array, uint count, uint index) {
            for (uint i = index + 1; i < count; ++i) array[i - 1] = array[i];
            array[count - 1] = null;
            return count - 1;
        }

        static uint Add(ref TDelegate[] array, uint count, TDelegate listener) {
            for (uint i = 0; i < count; ++i) {
                if (array[i] == null) { array[i] = listener; return count; }
            }
            if (count == array.Length) Array.Resize(ref array, array.Length * 2);
            array[count] = listener;
            return count + 1;
        }

        static int IndexOf(TDelegate[] array, uint count, TDelegate listener) {
            for (uint i = 0; i < count; ++i) {
                if (array[i] != null && EqualityComparer<TDelegate>.Default.Equals(array[i], listener)) return (int)i;
            }
            return -1;
        }

        static uint CountSet(TDelegate[] array, uint count) {
            uint n = 0;
            for (uint i = 0; i < count; ++i) {
                if (array[i] != null) ++n;
            }
            return n;
        }
    }
}
