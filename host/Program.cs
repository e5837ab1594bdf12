// The start: `dotnet run --project host [-- --data DIR] [--intro]`; commands on stdin stand for the device.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = Path.Combine(Environment.CurrentDirectory, "playerdata");
        bool skipIntro = true;
        for (int i = 0; i < args.Length; i++) {
            // A trailing --data with no value after it is ignored, and the default folder stays.
            if (args[i] == "--data" && i + 1 < args.Length) data = Path.GetFullPath(args[++i]);
            else if (args[i] == "--intro") skipIntro = false;
        }
        var lines = new BlockingCollection<string>();
        // A background thread reads stdin so the loop below keeps running frames while no command
        // is waiting.
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Host.RealTime = true;
        Host.Boot(data, skipIntro);
        while (!Application.quitRequested) {
            string line;
            if (lines.TryTake(out line)) {
                var output = Host.Do(line);
                if (output.Length > 0) Console.Write(output.EndsWith("\n") ? output : output + "\n");
            } else if (lines.IsCompleted) {
                // Stdin is closed and every queued command handled, so ask the game to quit.
                Host.Do("quit");
            } else {
                Host.Frame();
            }
        }
        return 0;
    }
}
