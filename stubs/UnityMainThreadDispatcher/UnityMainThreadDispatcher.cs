// Replacement for UnityMainThreadDispatcher, written from its callers in src/: actions queued from any thread run in the frame loop's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour {
    static UnityMainThreadDispatcher instance;
    readonly Queue<Action> queue = new Queue<Action>();

    // Found or made on first use; the first use should be on the main thread (or one placed in a scene).
    public static UnityMainThreadDispatcher Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<UnityMainThreadDispatcher>();
                if (instance == null) instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
            }
            return instance;
        }
    }

    public void Enqueue(Action action) {
        lock (queue) queue.Enqueue(action);
    }

    void Awake() {
        if (instance == null) instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Update() {
        while (true) {
            Action action;
            lock (queue) {
                if (queue.Count == 0) return;
                action = queue.Dequeue();
            }
            action();
        }
    }
}
