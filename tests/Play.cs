// Test helper: starts the game through the host's scenes as a player would.
using System;
using System.IO;
using UnityEngine;

public static class Play
{
    // A fresh data folder per test.
    public static string NewDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "caketest-" + Guid.NewGuid().ToString("N"));
    }

    // Boots on that folder, passes the policy gate on a first start, and waits until the game has started.
    public static void Start(string dataPath, bool skipIntro = true)
    {
        Host.Boot(dataPath, skipIntro);
        if (Host.Find<UnityEngine.UI.Toggle>("PolicyToggle") != null) {
            Host.Do("toggle PolicyToggle on");
            Host.Do("click PolicyOKBtn");
        }
        Until(() => GameManager.Instance != null && GameManager.Instance.IsGameStart, 60f);
    }

    public static string NewGame(bool skipIntro = true)
    {
        var path = NewDataPath();
        Start(path, skipIntro);
        return path;
    }

    // Runs frames until the condition holds; fails after the given game seconds.
    public static void Until(Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0; !condition(); t += Host.FrameTime) {
            if (t > seconds) throw new TimeoutException("condition not reached in " + seconds + " s");
            Host.Frame();
        }
    }
}
