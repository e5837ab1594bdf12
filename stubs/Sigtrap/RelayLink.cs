// Replacement for Sigtrap.Relays.Link: the link objects a Relay hands out (listen-only views, no Dispatch), written from src/Sigtrap/Relays/Relay.cs.
using System;

namespace Sigtrap.Relays.Link {
    public abstract class RelayLinkBase<TDelegate> : IRelayLinkBase<TDelegate> where TDelegate : class {
        readonly IRelayLinkBase<TDelegate> _relay;

        protected RelayLinkBase(IRelayLinkBase<TDelegate> relay) { _relay = relay; }

        public uint listenerCount { get { return _relay.listenerCount; } }
        public bool AddListener(TDelegate listener, bool allowDuplicates = false) { return _relay.AddListener(listener, allowDuplicates); }
        public bool AddOnce(TDelegate listener, bool allowDuplicates = false) { return _relay.AddOnce(listener, allowDuplicates); }
        public bool RemoveListener(TDelegate listener) { return _relay.RemoveListener(listener); }
        public void RemoveAll(bool removePersistentListeners = true, bool removeOnceListeners = true) { _relay.RemoveAll(removePersistentListeners, removeOnceListeners); }
    }

    public class RelayLink : RelayLinkBase<Action>, IRelayLink {
        public RelayLink(IRelayLink relay) : base(relay) { }
    }

    public class RelayLink<T> : RelayLinkBase<Action<T>>, IRelayLink<T> {
        public RelayLink(IRelayLink<T> relay) : base(relay) { }
    }

    public class RelayLink<T, U> : RelayLinkBase<Action<T, U>>, IRelayLink<T, U> {
        public RelayLink(IRelayLink<T, U> relay) : base(relay) { }
    }

    public class RelayLink<T, U, V> : RelayLinkBase<Action<T, U, V>>, IRelayLink<T, U, V> {
        public RelayLink(IRelayLink<T, U, V> relay) : base(relay) { }
    }
}
