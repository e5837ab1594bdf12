// Stand-in for Unity's UnityEngine.Application and its enums (plain .NET; the host sets the data folder).
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine {
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, Unknown = 42 }
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application {
        static string dataPath;

        // Stand-in: set by Application.Quit after OnApplicationQuit was sent; the host ends when it sees it.
        public static bool quitRequested { get; set; }

        public static string persistentDataPath {
            get { return dataPath ?? (dataPath = Path.Combine(AppContext.BaseDirectory, "data")); }
            set { dataPath = value; PlayerPrefs.ResetState(); }
        }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        public static SystemLanguage systemLanguage { get { return FromCulture(CultureInfo.CurrentUICulture); } }
        public static RuntimePlatform platform {
            get {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }
        // Settable by the host or a test; the stand-in services are local, so the default is reachable.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static string identifier { get; set; } = "com.standin.game";

        // As on a phone, the app is paused and loses the focus before it quits.
        public static void Quit() {
            Engine.Broadcast("OnApplicationPause", true);
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationQuit");
            quitRequested = true;
        }

        static SystemLanguage FromCulture(CultureInfo c) {
            switch (c.TwoLetterISOLanguageName) {
                case "en": return SystemLanguage.English;
                case "ja": return SystemLanguage.Japanese;
                case "zh": return SystemLanguage.Chinese;
                case "ko": return SystemLanguage.Korean;
                default: return SystemLanguage.Unknown;
            }
        }
    }

    public static class QualitySettings {
        public static int vSyncCount { get; set; }
        public static int asyncUploadTimeSlice { get; set; } = 2;
        public static int asyncUploadBufferSize { get; set; } = 16;
        public static bool asyncUploadPersistentBuffer { get; set; } = true;
    }
}
