// Stand-in for Unity's UnityEngine.Debug and its logger: messages go to the console.
using System;

namespace UnityEngine {
    public class Logger {
        public bool logEnabled { get; set; } = true;
        /// <summary>
        /// Only logEnabled filters output here. Unity's Logger also filters by filterLogType and
        /// hands output to its logHandler.
        /// </summary>
        internal void Write(string kind, object message) {
            if (!logEnabled) return;
            if (kind == null) Console.Out.WriteLine(message ?? "Null");
            else Console.Error.WriteLine(kind + ": " + (message ?? "Null"));
        }
    }

    public static class Debug {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) { unityLogger.Write(null, message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { unityLogger.Write("Warning", message); }
        public static void LogError(object message) { unityLogger.Write("Error", message); }
        public static void LogException(Exception exception) { unityLogger.Write("Exception", exception); }
    }
}
