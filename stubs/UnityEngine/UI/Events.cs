// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent) on plain .NET.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { calls.Clear(); }

        // Listeners added or removed while invoking take effect from the next Invoke, as in Unity.
        public void Invoke() {
            foreach (var c in calls.ToArray()) c();
        }
    }

    public class UnityEvent<T0> {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.RemoveAll(c => c == call); }
        public void RemoveAllListeners() { calls.Clear(); }

        public void Invoke(T0 arg0) {
            foreach (var c in calls.ToArray()) c(arg0);
        }
    }
}
