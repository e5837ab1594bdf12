// The host's scene-building helpers: objects, UI and clips made in code, with blank art.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Build
{
    /// <summary>
    /// Makes a plain object with an ordinary Transform; with active false, components added
    /// afterwards wait to wake until a caller activates the object or its root.
    /// </summary>
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(active);
        // Parenting with worldPositionStays false keeps the new object's local position, rotation
        // and scale as created instead of adjusting them to keep its world pose.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A UI object: its transform is a RectTransform.
    public static GameObject UI(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(active);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(Transform parent, string name, bool active = true) where T : Component
    {
        // Each call makes a fresh UI child, so every component gets its own RectTransform object
        // named as given.
        return UI(name, parent, active).AddComponent<T>();
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name)
    {
        return Add<Image>(parent, name);
    }

    public static Button Button(Transform parent, string name, string label = null)
    {
        var go = UI(name, parent);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        // The label becomes a child named "Text"; passing null skips it, while an empty string
        // still makes an empty Text child.
        if (label != null) Text(go.transform, "Text", label);
        return b;
    }

    public static Slider Slider(Transform parent, string name)
    {
        return Add<Slider>(parent, name);
    }

    public static Toggle Toggle(Transform parent, string name)
    {
        return Add<Toggle>(parent, name);
    }

    public static InputField Input(Transform parent, string name)
    {
        return Add<InputField>(parent, name);
    }

    // A clip of the given length whose events (function names) fire at its end.
    public static AnimationClip Clip(string name, float length, params string[] events)
    {
        var clip = new AnimationClip { name = name, length = length };
        // Every event is placed at time equal to length, so all of them fire together as the clip
        // ends; with no names the clip has no events.
        foreach (var e in events) clip.AddEvent(new AnimationEvent { functionName = e, time = length });
        return clip;
    }

    public static Animation Animation(GameObject go, params AnimationClip[] clips)
    {
        // An Animation already on the object is reused, so a second call adds its clips alongside
        // the first call's clips.
        var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        foreach (var c in clips) anim.AddClip(c, c.name);
        // The first clip becomes the default; an empty array leaves the default as it was.
        if (clips.Length > 0) anim.clip = clips[0];
        return anim;
    }

    // Clips of 0.3 s, one per name, without events.
    public static Animation Animation(GameObject go, params string[] names)
    {
        // For example, ("Open", "Close") adds two 0.3 s clips, with "Open" as the default.
        return Animation(go, names.Select(n => Clip(n, 0.3f)).ToArray());
    }

    // Registers an inactive template as a prefab loadable from Resources.
    public static GameObject Prefab(string path, GameObject template)
    {
        // The template itself is returned, so the caller can keep setting it up after registering
        // it.
        Resources.RegisterPrefab(path, template);
        return template;
    }
}
