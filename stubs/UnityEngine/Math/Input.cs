// Stand-in for Unity's UnityEngine.Input, Touch, TouchPhase and KeyCode (plain .NET): the host or a
// test sets the mouse, touches and keys; at the start of each frame NextFrame works out the down/up
// edges, the mouse axes and the touch phases and deltas.
using System.Collections.Generic;

namespace UnityEngine {
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input {
        const int Buttons = 3;
        static readonly bool[] held = new bool[Buttons], wasHeld = new bool[Buttons], down = new bool[Buttons], up = new bool[Buttons];
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), prevKeys = new HashSet<KeyCode>(),
            keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
        static Vector3 mouse, lastMouse;
        static Vector2 mouseAxes;
        static Touch[] setTouches = new Touch[0], frameTouches = new Touch[0];

        static Input() {
            Engine.FrameStarted += NextFrame;
            Engine.Resetting += Reset;
        }

        public static Vector3 mousePosition => mouse;
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => down[button];
        public static bool GetMouseButtonUp(int button) => up[button];

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

        // "Mouse X" / "Mouse Y": the mouse movement since the last frame in pixels, times Unity's
        // default sensitivity of 0.1.
        public static float GetAxis(string axisName) =>
            axisName == "Mouse X" ? mouseAxes.x : axisName == "Mouse Y" ? mouseAxes.y : 0f;

        // The stand-in plays a desktop: touches can be set, but the game takes its mouse paths.
        public static bool touchSupported => false;
        public static int touchCount => frameTouches.Length;
        public static Touch GetTouch(int index) => frameTouches[index];
        public static Touch[] touches => (Touch[])frameTouches.Clone();

        // Stand-in setters for the host and tests. Position and held state apply at once; the down/up
        // edges, the mouse axes and the touches follow at the next frame.
        public static void SetMousePosition(Vector3 position) { mouse = position; }
        public static void SetMouseButton(int button, bool isDown) { held[button] = isDown; }
        public static void SetKey(KeyCode key, bool isDown) {
            if (isDown)
                keys.Add(key);
            else if (keys.Remove(key) && !prevKeys.Contains(key))
                // Pressed and released between two frames: the next frame has both edges, as in Unity.
                tapped.Add(key);
        }

        // The fingers now on the screen. Phases Ended and Canceled are kept; any other phase and the
        // delta are worked out per frame from the finger's position in the previous frame.
        public static void SetTouches(params Touch[] touches) { setTouches = (Touch[])touches.Clone(); }

        internal static void NextFrame() {
            for (int i = 0; i < Buttons; i++) {
                down[i] = held[i] && !wasHeld[i];
                up[i] = !held[i] && wasHeld[i];
                wasHeld[i] = held[i];
            }
            keysDown.Clear();
            keysUp.Clear();
            foreach (KeyCode k in keys) {
                if (!prevKeys.Contains(k))
                    keysDown.Add(k);
            }
            foreach (KeyCode k in prevKeys) {
                if (!keys.Contains(k))
                    keysUp.Add(k);
            }
            keysDown.UnionWith(tapped);
            keysUp.UnionWith(tapped);
            tapped.Clear();
            prevKeys.Clear();
            prevKeys.UnionWith(keys);
            mouseAxes = (Vector2)(mouse - lastMouse) * 0.1f;
            lastMouse = mouse;

            var next = new Touch[setTouches.Length];
            for (int i = 0; i < next.Length; i++) {
                Touch t = setTouches[i];
                int prev = System.Array.FindIndex(frameTouches, p => p.fingerId == t.fingerId);
                t.deltaPosition = prev >= 0 ? t.position - frameTouches[prev].position : Vector2.zero;
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
                    t.phase = prev < 0 ? TouchPhase.Began : t.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                next[i] = t;
            }
            frameTouches = next;
        }

        static void Reset() {
            System.Array.Clear(held, 0, Buttons);
            System.Array.Clear(wasHeld, 0, Buttons);
            System.Array.Clear(down, 0, Buttons);
            System.Array.Clear(up, 0, Buttons);
            keys.Clear();
            prevKeys.Clear();
            keysDown.Clear();
            keysUp.Clear();
            tapped.Clear();
            mouse = lastMouse = Vector3.zero;
            mouseAxes = Vector2.zero;
            setTouches = frameTouches = new Touch[0];
        }
    }
}
