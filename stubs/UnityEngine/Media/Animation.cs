// Stand-in for Unity's Animation, Animator, AnimationClip and AnimationEvent (plain .NET; nothing moves, a clip keeps time and fires its events).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine {
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationEvent {
        public string functionName = "";
        public float time;
        public string stringParameter = "";
        public float floatParameter;
        public int intParameter;
    }

    public sealed class AnimationClip : Object {
        List<AnimationEvent> list = new List<AnimationEvent>();
        float len;

        // Stand-in: the length may be set; it is at least the time of the last event.
        public float length {
            get { return list.Aggregate(len, (m, e) => Math.Max(m, e.time)); }
            set { len = value; }
        }

        public AnimationEvent[] events {
            get { return list.ToArray(); }
            set { list = new List<AnimationEvent>(value); }
        }

        public void AddEvent(AnimationEvent evt) {
            list.Add(evt);
        }
    }

    // One play of a clip: time runs on and each event is sent when its time has passed.
    sealed class ClipPlayback {
        public readonly string name;
        public readonly AnimationClip clip;
        public bool stopped, done;
        float time;
        int next;
        readonly AnimationEvent[] evts;

        public ClipPlayback(string name, AnimationClip clip, float start) {
            this.name = name;
            this.clip = clip;
            time = start;
            evts = clip.events.OrderBy(e => e.time).ToArray();
            while (next < evts.Length && evts[next].time < start) next++;
        }

        // Returns true once the clip has played to its end.
        public bool Advance(float dt, GameObject target) {
            time += dt;
            while (!stopped && next < evts.Length && evts[next].time <= time) {
                var e = evts[next++];
                object p = !string.IsNullOrEmpty(e.stringParameter) ? e.stringParameter
                    : e.intParameter != 0 ? e.intParameter : e.floatParameter != 0 ? (object)e.floatParameter : null;
                if (p == null) target.SendMessage(e.functionName);
                else target.SendMessage(e.functionName, p);
            }
            done = time >= clip.length;
            return done;
        }
    }

    public sealed class Animation : Behaviour {
        public AnimationClip clip;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        ClipPlayback current;

        public bool isPlaying { get { return current != null; } }

        public void AddClip(AnimationClip clip, string newName) {
            clips[newName] = clip;
        }

        public AnimationClip GetClip(string name) {
            AnimationClip c;
            if (clips.TryGetValue(name, out c)) return c;
            return clip != null && clip.name == name ? clip : null;
        }

        public bool Play(PlayMode mode = PlayMode.StopSameLayer) {
            return Begin(clip == null ? null : clip.name, clip);
        }

        public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer) {
            return Begin(animation, GetClip(animation));
        }

        // As in Unity, a clip that is already playing goes on without rewinding, and a missing one plays nothing.
        bool Begin(string name, AnimationClip c) {
            if (c == null) return false;
            if (current != null && current.name == name) return true;
            Stop();
            current = new ClipPlayback(name, c, 0f);
            return true;
        }

        public void Stop() {
            if (current != null) current.stopped = true;
            current = null;
        }

        void Update() {
            var p = current;
            if (p != null && p.Advance(Time.deltaTime, gameObject) && current == p) current = null;
        }
    }

    public struct AnimatorClipInfo {
        internal AnimatorClipInfo(AnimationClip clip, float weight) {
            this.clip = clip;
            this.weight = weight;
        }

        public AnimationClip clip { get; }
        public float weight { get; }
    }

    public class Animator : Behaviour {
        readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        string defaultState;
        ClipPlayback current;
        bool evaluated;

        public float speed { get; set; } = 1f;

        public static int StringToHash(string name) {
            var b = Encoding.UTF8.GetBytes(name);
            return (int)Crc32.Compute(b, 0, b.Length);
        }

        // Stand-in: gives a state its clip (the controller asset is not here). The first state added
        // is the default one, entered whenever the Animator is enabled.
        public void AddClip(string stateName, AnimationClip clip) {
            states[stateName] = clip;
            if (defaultState != null) return;
            defaultState = stateName;
            if (enabled && gameObject.activeInHierarchy) Enter(stateName, 0f);
        }

        void OnEnable() {
            if (defaultState != null) Enter(defaultState, 0f);
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            AnimationClip c;
            if (stateName == null || !states.TryGetValue(stateName, out c)) return;
            bool keep = float.IsNegativeInfinity(normalizedTime);
            if (keep && current != null && current.name == stateName) return;
            Enter(stateName, keep ? 0f : normalizedTime * c.length);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
            Play(states.Keys.FirstOrDefault(k => StringToHash(k) == stateNameHash), layer, normalizedTime);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1) {
            Play(stateName, layer);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) {
            Play(stateName);
        }

        public void SetBool(string name, bool value) {
            bools[name] = value;
        }

        public bool GetBool(string name) {
            bool b;
            bools.TryGetValue(name, out b);
            return b;
        }

        // Until it is first evaluated (its first frame, or an Update call) an Animator gives no clip info.
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) {
            var c = !evaluated ? null : current != null ? current.clip : defaultState != null ? states[defaultState] : null;
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo(c, 1f) };
        }

        void Enter(string name, float time) {
            if (current != null) current.stopped = true;
            current = new ClipPlayback(name, states[name], time);
        }

        // Evaluates the Animator at once, deltaTime seconds on.
        public void Update(float deltaTime) {
            evaluated = true;
            if (current != null && !current.done) current.Advance(deltaTime * speed, gameObject);
        }

        void Update() {
            Update(Time.deltaTime);
        }
    }
}

namespace UnityEngine.Playables {
    public enum PlayState { Paused, Playing }

    public class PlayableDirector : Behaviour {
        // Stand-in: the timeline asset is not here; the host may set its length.
        public double duration;
        public double time;
        public PlayState state { get; private set; }

        public void Play() {
            time = 0;
            state = PlayState.Playing;
        }

        void Update() {
            if (state == PlayState.Playing && (time += Time.deltaTime) >= duration) state = PlayState.Paused;
        }
    }
}
