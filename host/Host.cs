// The host's part of Unity: boots the scenes, runs frames and carries out the device commands.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 1f / 30f;

    // When set, frames follow the wall clock (the interactive start); tests run them at once.
    public static bool RealTime;

    // While the app is in the background (focus lost) the game's loop stops: time passes, no frame runs.
    static bool background;

    public static void Boot(string dataPath, bool skipIntro = true)
    {
        Engine.Reset();
        NewProcess();
        background = false;
        Application.persistentDataPath = dataPath;
        System.IO.Directory.CreateDirectory(dataPath);
        Scenes.Register(skipIntro);
        SceneManager.LoadScene(Scenes.Permission);
        Frame();
    }

    // A start is a new process: the game's static state (singletons, the store connection) begins empty.
    static void NewProcess()
    {
        var flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        foreach (var type in typeof(GameManager).Assembly.GetTypes()) {
            var b = type.BaseType;
            if (type.IsGenericTypeDefinition || b == null || !b.IsGenericType || b.GetGenericTypeDefinition() != typeof(SingletonGeneric<>)) continue;
            b.GetField("instance", flags).SetValue(null, null);
            b.GetField("isDestroyer", flags).SetValue(null, false);
        }
        typeof(IapManager).GetField("storeController", flags).SetValue(null, null);
        typeof(IapManager).GetField("storeExtensionProvider", flags).SetValue(null, null);
        Assets.SimpleLocalization.LocalizationManager.changeEvent.RemoveAll();
    }

    public static void Frame()
    {
        if (RealTime) Thread.Sleep((int)(FrameTime * 1000));
        if (!background) Engine.Step(FrameTime);
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds && !Application.quitRequested; t += FrameTime) Frame();
    }

    // Runs one command line as a device event inside the frame loop; returns what it prints.
    public static string Do(string line)
    {
        var args = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (args.Length == 0) return "";
        try {
            string output = "";
            Engine.Run(() => output = Command(args));
            return output;
        } catch (Exception e) {
            return "can't do '" + line.Trim() + "': " + e.Message;
        }
    }

    static string Command(string[] args)
    {
        switch (args[0]) {
            case "click": {
                var b = Find<Button>(Rest(args, 1), x => x.IsInteractable());
                if (b == null || !b.Click()) return "no button " + Rest(args, 1);
                Frame();
                return "";
            }
            case "press": {
                // As a touch, the press reaches only a button that nothing covers.
                var t = Find<Transform>(Rest(args, 1), x => x.GetComponent<Selectable>()?.IsInteractable() != false);
                if (t == null) return "nothing to press at " + Rest(args, 1);
                var go = t.gameObject;
                foreach (var h in go.GetComponentsInChildren<IPointerDownHandler>()) h.OnPointerDown(new PointerEventData(EventSystem.current));
                Frame();
                return "";
            }
            case "release": {
                var go = Find<Transform>(Rest(args, 1)).gameObject;
                foreach (var h in go.GetComponentsInChildren<IPointerUpHandler>()) h.OnPointerUp(new PointerEventData(EventSystem.current));
                Frame();
                return "";
            }
            case "type": {
                var field = Find<InputField>(args[1]);
                field.SetText(Rest(args, 2));
                field.Submit();
                Frame();
                return "";
            }
            case "toggle":
                Find<Toggle>(args[1]).isOn = args[2] == "on";
                Frame();
                return "";
            case "slide":
                Find<Slider>(args[1]).value = Num(args[2]);
                Frame();
                return "";
            case "tap":
                Hold(new Vector3(Num(args[1]), Num(args[2]), 0f), 0f);
                return "";
            case "hold":
                Hold(new Vector3(Num(args[1]), Num(args[2]), 0f), Num(args[3]));
                return "";
            case "drag":
                Drag(new Vector3(Num(args[1]), Num(args[2]), 0f), new Vector3(Num(args[3]), Num(args[4]), 0f));
                return "";
            case "pinch":
                Pinch(new Vector2(Num(args[1]), Num(args[2])), Num(args[3]), Num(args[4]));
                return "";
            case "key": {
                // A quick press, as the device's back gesture gives it: down and up in one frame.
                var key = (KeyCode)Enum.Parse(typeof(KeyCode), args[1]);
                Input.SetKey(key, true);
                Input.SetKey(key, false);
                Frame();
                return "";
            }
            case "focus": {
                Focus(args[1] == "back");
                return "";
            }
            case "wait":
                Wait(Num(args[1]));
                return "";
            case "print":
                return Screen();
            case "quit":
                Application.Quit();
                return "";
            default:
                return "unknown command " + args[0];
        }
    }

    // The active UI texts, one a line, then the buttons that can be clicked.
    public static string Screen()
    {
        var sb = new StringBuilder();
        foreach (var t in UnityEngine.Object.FindObjectsOfType<Text>())
            if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.Append(t.name).Append(": ").Append(t.text.Replace("\n", " / ")).Append('\n');
        var buttons = UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.IsInteractable()).Select(b => b.name).Distinct();
        sb.Append("buttons: ").Append(string.Join(", ", buttons)).Append('\n');
        return sb.ToString();
    }

    // The first active object of that name (or path ending "Parent/Name") with a T on it.
    // "Name#2" is the second of several that share the name (rows of a list).
    public static T Find<T>(string path, Func<T, bool> ok = null) where T : Component
    {
        int nth = 1, hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) path = path.Substring(0, hash);
        var parts = path.Split('/');
        foreach (var c in UnityEngine.Object.FindObjectsOfType<T>()) {
            var tr = c.transform;
            bool match = true;
            for (int i = parts.Length - 1; i >= 0 && match; i--, tr = tr == null ? null : tr.parent)
                match = tr != null && tr.name == parts[i];
            if (match && (ok == null || ok(c)) && --nth <= 0) return c;
        }
        return null;
    }

    static void Focus(bool back)
    {
        background = false;
        Engine.SendApplicationPause(!back);
        Engine.SendApplicationFocus(back);
        Frame();
        background = !back;
    }

    static void Hold(Vector3 pos, float seconds)
    {
        Input.SetMousePosition(pos);
        Input.SetMouseButton(0, true);
        Frame();
        Wait(seconds);
        Input.SetMouseButton(0, false);
        Frame();
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Frame();
        for (int i = 1; i <= 10; i++) {
            Input.SetMousePosition(Vector3.Lerp(from, to, i / 10f));
            Frame();
        }
        Input.SetMouseButton(0, false);
        Frame();
    }

    // Two fingers either side of the centre, their distance going from one width to the other.
    static void Pinch(Vector2 centre, float from, float to)
    {
        for (int i = 0; i <= 10; i++) {
            var half = new Vector2(Mathf.Lerp(from, to, i / 10f) / 2f, 0f);
            Input.SetTouches(new Touch { fingerId = 0, position = centre - half }, new Touch { fingerId = 1, position = centre + half });
            Frame();
        }
        Input.SetTouches();
        Frame();
    }

    static string Rest(string[] args, int from)
    {
        return string.Join(" ", args.Skip(from));
    }

    static float Num(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }
}
