// Stand-in for Unity's player loop (a stand-in API, not Unity's): the frame loop and object registry the host and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine {
    public static class Engine {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> all = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

        // Hooks for other parts of the stand-in (input edges, physics): run at the start of each frame / on Reset.
        internal static event Action FrameStarted;
        internal static event Action Resetting;

        class Invocation { public MonoBehaviour owner; public string name; public float due; public int frame; }

        // Task continuations made during a frame (ContinueWith, await) run on the frame thread at the start of the
        // next frame, so service callbacks don't race the scripts.
        sealed class FrameScheduler : TaskScheduler {
            readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();
            [ThreadStatic] internal static bool onFrame;
            /// <summary>
            /// Each frame runs inside a task on this scheduler, so TaskScheduler.Current is this
            /// scheduler. ContinueWith or Task.Factory.StartNew with no scheduler therefore queue
            /// here too. On Unity's main thread those calls use the thread pool, and only await
            /// comes back through Unity's synchronization context.
            /// </summary>
            protected override void QueueTask(Task task) { queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) { return onFrame && TryExecuteTask(task); }
            protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }
            internal void RunQueued() {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var t); n--) TryExecuteTask(t);
            }
        }
        static readonly FrameScheduler scheduler = new FrameScheduler();

        public static void Step(float deltaTime) {
            Run(() => { scheduler.RunQueued(); StepFrame(deltaTime); });
        }

        // Stand-in API: runs a device event (a click, a typed text) on the frame thread as part of the loop, so the
        // task continuations it makes run there too.
        public static void Run(Action action) {
            var task = new Task(action);
            bool was = FrameScheduler.onFrame;
            FrameScheduler.onFrame = true;
            try { task.RunSynchronously(scheduler); } finally { FrameScheduler.onFrame = was; }
            if (task.IsFaulted) ExceptionDispatchInfo.Capture(task.Exception.InnerException).Throw();
        }

        static void StepFrame(float deltaTime) {
            // Scene loads come first, so what they build starts and updates in this frame, as in Unity.
            foreach (var op in pendingOps.ToArray()) op.Advance();
            pendingOps.RemoveAll(op => op.isDone);
            Time.Advance(deltaTime);
            int frame = Time.frameCount;
            FrameStarted?.Invoke();

            var snapshot = all.Where(c => c.addedFrame < frame).ToArray();
            foreach (var c in snapshot) TryStart(c);
            foreach (var c in snapshot) if (TryStart(c)) Send(c, "Update");
            RunInvokes(frame);
            RunCoroutines(false);
            foreach (var c in snapshot) if (TryStart(c)) Send(c, "LateUpdate");
            RunCoroutines(true);
            RunDestroys();
        }

        public static void Reset() {
            // Dropped without OnDisable/OnDestroy, so scripts' static state (e.g. singletons) is not marked as torn down.
            foreach (var g in objects.Where(g => !g.isAsset)) {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear(); all.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroys.Clear(); pendingOps.Clear();
            Time.ResetState();
            SceneManager.ResetState();
            PlayerPrefs.ResetState();
            Application.quitRequested = false;
            Resetting?.Invoke();
        }

        public static void SendApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { Broadcast("OnApplicationPause", pause); }
        internal static void Broadcast(string message, params object[] args) {
            foreach (var c in all.ToArray())
                if (!c.destroyed && c.awoken && c.go.activeInHierarchy) Send(c, message, args);
        }

        static bool TryStart(Component c) {
            if (c.destroyed || !c.EnabledSelf || !c.awoken || !c.go.activeInHierarchy) return false;
            if (!c.started) { c.started = true; Send(c, "Start"); }
            return !c.destroyed && c.EnabledSelf && c.go.activeInHierarchy;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name) {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            methods[(type, name)] = m;
            return m;
        }

        // Calls a message on one component if its type declares it; exceptions are logged. Returns whether it was found.
        internal static bool Send(Component c, string message, params object[] args) {
            var m = FindMethod(c.GetType(), message);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] callArgs = ps.Length == 0 ? null : ps.Select((p, i) => args != null && i < args.Length ? args[i] : (p.HasDefaultValue ? p.DefaultValue : null)).ToArray();
            try {
                var result = m.Invoke(c, callArgs);
                // Here any message whose method returns an IEnumerator runs as a coroutine, Awake
                // and Update included. Unity does this only for Start and a few event messages,
                // such as the collision ones.
                if (result is IEnumerator e && c is MonoBehaviour mb && !c.destroyed) StartCoroutine(mb, e);
            } catch (TargetInvocationException ex) {
                Debug.LogException(ex.InnerException ?? ex);
            } catch (ArgumentException ex) {
                Debug.LogException(ex);
            }
            return true;
        }
        internal static bool SendMessageTo(Component c, string message, object value) {
            return Send(c, message, value == null ? null : new[] { value });
        }

        // ---- registry and lifecycle ----
        internal static void Register(GameObject g) { objects.Add(g); g.transform.addedFrame = Time.frameCount; all.Add(g.transform); }
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.isAsset); }
        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive) {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (var g in LiveObjects()) if (includeInactive || g.activeInHierarchy) yield return g;
            foreach (var c in all.ToArray())
                if (!c.destroyed && type.IsInstanceOfType(c) && !c.go.isAsset && (includeInactive || c.go.activeInHierarchy)) yield return c;
        }

        internal static void RegisterClone(GameObject root) {
            foreach (var g in root.Tree()) {
                objects.Add(g);
                foreach (var c in g.components) { c.addedFrame = Time.frameCount; all.Add(c); }
            }
            if (root.activeInHierarchy) HierarchyActivationChanged(root, true);
        }

        internal static void ComponentAdded(Component c) {
            c.addedFrame = Time.frameCount;
            all.Add(c);
            if (c.go.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c) {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.destroyed && c.EnabledSelf && !c.enabledSent && c.go.activeInHierarchy) { c.enabledSent = true; Send(c, "OnEnable"); }
        }
        static void Sleep(Component c) {
            if (c.enabledSent) { c.enabledSent = false; Send(c, "OnDisable"); }
        }

        internal static void HierarchyActivationChanged(GameObject g, bool nowActive) {
            foreach (var c in g.components.ToArray()) {
                if (c.destroyed) continue;
                if (nowActive) Wake(c);
                else { Sleep(c); if (c is MonoBehaviour mb) StopCoroutines(mb, x => true); }
            }
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.active) HierarchyActivationChanged(child.gameObject, nowActive);
        }
        internal static void EnabledChanged(Behaviour b) {
            if (b.go == null || b.destroyed || !b.go.activeInHierarchy) return;
            if (b.enabledField) Wake(b); else Sleep(b);
        }

        internal static void MakeAsset(GameObject root) {
            foreach (var g in root.Tree()) {
                g.isAsset = true;
                foreach (var c in g.components) if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object obj, float t) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        static void RunDestroys() {
            var due = pendingDestroys.Where(p => p.Value <= Time.time).ToList();
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
            all.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj) {
            if (obj == null) return;
            if (obj is GameObject g) {
                var tree = g.Tree().ToList();
                foreach (var x in tree) foreach (var c in x.components.ToArray()) Sleep(c);
                foreach (var x in tree) foreach (var c in x.components.ToArray()) Kill(c);
                foreach (var x in tree) x.destroyed = true;
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
            } else if (obj is Component c) {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                Sleep(c);
                Kill(c);
                c.go.components.Remove(c);
            } else {
                obj.destroyed = true;
            }
        }
        static void Kill(Component c) {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); invokes.RemoveAll(i => i.owner == mb); }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float time) {
            invokes.Add(new Invocation { owner = owner, name = name, due = Time.time + time, frame = Time.frameCount });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string name) { invokes.RemoveAll(i => i.owner == owner && i.name == name); }
        static void RunInvokes(int frame) {
            foreach (var inv in invokes.ToArray()) {
                if (inv.frame >= frame || inv.due > Time.time || !invokes.Contains(inv)) continue;
                invokes.Remove(inv);
                if (!inv.owner.destroyed) Send(inv.owner, inv.name);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: routine is null"); return null; }
            if (!owner.go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Resume(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match) {
            foreach (var co in coroutines.Where(c => c.owner == owner && match(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
        }

        static void Resume(Coroutine co) {
            while (!co.done) {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); } catch (Exception ex) { Debug.LogException(ex); co.done = true; break; }
                if (co.done) break;
                if (!moved) {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; break; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.waitFrame = Time.frameCount;
                if (cur is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
                return;
            }
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame) {
            foreach (var co in coroutines.ToArray()) {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
                bool ready;
                if (co.wait is WaitForEndOfFrame) ready = endOfFrame;
                else if (endOfFrame) ready = false;
                else if (co.wait is WaitForSeconds) ready = Time.time >= co.waitUntil && Time.frameCount > co.waitFrame;
                else if (co.wait is Coroutine other) ready = other.done;
                else if (co.wait is AsyncOperation op) ready = op.isDone;
                else ready = Time.frameCount > co.waitFrame;
                if (ready) Resume(co);
            }
        }
    }
}
