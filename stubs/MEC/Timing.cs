// Replacement for the MEC coroutine library (Timing, Segment, CoroutineHandle, Delay), written from its callers in src/.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MEC {
    /// <summary>
    /// MEC also has a FixedUpdate segment, which this enum lacks, so the numbers behind these
    /// values differ from MEC's.
    /// </summary>
    public enum Segment { Update, LateUpdate, SlowUpdate, RealtimeUpdate }

    /// <summary>
    /// Holds only an id, while MEC's handle also offers IsRunning and IsValid.
    /// </summary>
    public struct CoroutineHandle {
        internal readonly int id;

        internal CoroutineHandle(int id) { this.id = id; }
    }

    // Runs IEnumerator<float> coroutines from its own Update/LateUpdate. A yielded float is the
    // segment time to resume at (so 0 and -Infinity mean the next frame of that segment); NaN
    // holds the coroutine on what WaitUntilDone gave it.
    public class Timing : MonoBehaviour {
        public const float WaitForOneFrame = float.NegativeInfinity;
        const float SlowUpdateInterval = 1f / 7f;

        class Proc {
            public IEnumerator<float> routine;
            public Segment segment;
            public GameObject gameObject;
            public bool linked;
            public string tag;
            public int id;
            public bool done;
            public float resumeAt;
            public int waitFor;
            public AsyncOperation waitOp;
        }

        static Timing instance;
        static int nextId;
        static Proc current;

        readonly List<Proc>[] segments = { new List<Proc>(), new List<Proc>(), new List<Proc>(), new List<Proc>() };
        readonly Dictionary<int, Proc> byId = new Dictionary<int, Proc>();
        float nextSlowUpdate;

        static Timing Instance {
            get {
                if (instance == null) {
                    var go = new GameObject("Timing Controller");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<Timing>();
                }
                return instance;
            }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine) {
            return Instance.Run(coroutine, Segment.Update, null, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, string tag) {
            return Instance.Run(coroutine, Segment.Update, null, tag);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment) {
            return Instance.Run(coroutine, segment, null, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, GameObject gameObj) {
            return Instance.Run(coroutine, Segment.Update, gameObj, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, GameObject gameObj, string tag) {
            return Instance.Run(coroutine, Segment.Update, gameObj, tag);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, GameObject gameObj) {
            return Instance.Run(coroutine, segment, gameObj, null);
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine, Segment segment, GameObject gameObj, string tag) {
            return Instance.Run(coroutine, segment, gameObj, tag);
        }

        public static int KillCoroutines(GameObject gameObj) {
            return instance == null ? 0 : instance.Kill(gameObj, null);
        }

        public static int KillCoroutines(GameObject gameObj, string tag) {
            return instance == null ? 0 : instance.Kill(gameObj, tag);
        }

        public static float WaitForSeconds(float waitTime) {
            return LocalTime(current != null ? current.segment : Segment.Update) + waitTime;
        }

        public static float WaitUntilDone(CoroutineHandle otherCoroutine) {
            if (current == null || !IsAlive(otherCoroutine)) return 0f;
            current.waitFor = otherCoroutine.id;
            return float.NaN;
        }

        public static float WaitUntilDone(IEnumerator<float> newCoroutine) {
            Proc caller = current;
            if (caller == null) {
                RunCoroutine(newCoroutine);
                return 0f;
            }
            CoroutineHandle handle = Instance.Run(newCoroutine, caller.segment, caller.linked ? caller.gameObject : null, null);
            return WaitUntilDone(handle);
        }

        public static float WaitUntilDone(AsyncOperation operation) {
            if (current == null || operation == null || operation.isDone) return 0f;
            current.waitOp = operation;
            return float.NaN;
        }

        static bool IsAlive(CoroutineHandle handle) {
            Proc p;
            return instance != null && instance.byId.TryGetValue(handle.id, out p) && !p.done;
        }

        static float LocalTime(Segment segment) {
            return segment == Segment.Update || segment == Segment.LateUpdate ? Time.time : Time.unscaledTime;
        }

        CoroutineHandle Run(IEnumerator<float> coroutine, Segment segment, GameObject gameObj, string tag) {
            if (coroutine == null) return default(CoroutineHandle);
            var p = new Proc { routine = coroutine, segment = segment, gameObject = gameObj, linked = gameObj != null, tag = tag, id = ++nextId };
            segments[(int)segment].Add(p);
            byId[p.id] = p;
            Step(p);
            return new CoroutineHandle(p.id);
        }

        int Kill(GameObject gameObj, string tag) {
            int killed = 0;
            foreach (var list in segments) {
                foreach (var p in list) {
                    if (p.done || !p.linked || !ReferenceEquals(p.gameObject, gameObj)) continue;
                    if (tag != null && p.tag != tag) continue;
                    Finish(p);
                    killed++;
                }
            }
            return killed;
        }

        void Finish(Proc p) {
            p.done = true;
            byId.Remove(p.id);
        }

        void Step(Proc p) {
            Proc caller = current;
            current = p;
            try {
                if (!p.routine.MoveNext()) {
                    Finish(p);
                } else if (!p.done) {
                    p.resumeAt = p.routine.Current;
                }
            } catch (Exception e) {
                Debug.LogError(e);
                Finish(p);
            } finally {
                current = caller;
            }
        }

        void Tick(Segment segment) {
            List<Proc> list = segments[(int)segment];
            float now = LocalTime(segment);
            int count = list.Count;
            for (int i = 0; i < count; i++) {
                Proc p = list[i];
                if (p.done) continue;
                if (p.linked && p.gameObject == null) {
                    Finish(p);
                    continue;
                }
                if (float.IsNaN(p.resumeAt)) {
                    Proc other;
                    if (p.waitOp != null ? !p.waitOp.isDone : byId.TryGetValue(p.waitFor, out other)) continue;
                    p.waitOp = null;
                } else if (p.resumeAt > now) {
                    continue;
                }
                Step(p);
            }
            list.RemoveAll(p => p.done);
        }

        void Update() {
            Tick(Segment.Update);
            Tick(Segment.RealtimeUpdate);
            if (Time.unscaledTime >= nextSlowUpdate) {
                nextSlowUpdate = Time.unscaledTime + SlowUpdateInterval;
                Tick(Segment.SlowUpdate);
            }
        }

        void LateUpdate() {
            Tick(Segment.LateUpdate);
        }
    }

    public static class MECExtensionMethods {
        public static IEnumerator<float> Delay(this IEnumerator<float> coroutine, float timeToDelay) {
            yield return Timing.WaitForSeconds(timeToDelay);
            while (coroutine.MoveNext()) yield return coroutine.Current;
        }
    }
}
