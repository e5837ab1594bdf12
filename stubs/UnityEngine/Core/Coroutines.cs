// Stand-in for Unity's coroutine types (Coroutine, yield instructions, AsyncOperation); run by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal float waitUntil;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction {
        bool done;
        float prog;
        internal Action activate;
        public AsyncOperation() { }
        public bool isDone { get { return done; } }
        public float progress { get { return prog; } }
        public bool allowSceneActivation { get; set; } = true;

        // Called by the frame loop at the start of each frame while pending: loads to 0.9, then activates when allowed.
        internal void Advance() {
            if (done) return;
            prog = 0.9f;
            // A load finishes on its first Advance here, so progress jumps straight to 0.9 or 1.
            // In Unity a load takes as many frames as it needs, and the operation also has a
            // completed event and a priority.
            if (allowSceneActivation) Complete();
        }
        internal void Complete() {
            if (done) return;
            activate?.Invoke();
            prog = 1f;
            done = true;
        }
    }
}
