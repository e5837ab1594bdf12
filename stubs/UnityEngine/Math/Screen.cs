// Stand-in for Unity's UnityEngine.Screen and SleepTimeout (plain .NET): a portrait phone screen
// whose size the host may set.
namespace UnityEngine {
    public static class Screen {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi => 254f;
        public static Rect safeArea => new Rect(0f, 0f, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen) => SetSize(width, height);

        // Stand-in only: the host sets the screen size.
        public static void SetSize(int width, int height) {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
