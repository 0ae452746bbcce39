// Stand-in for UnityEngine.Application (Unity engine): player paths, version and state.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Unknown = 42
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static bool isFocused => true;
        public static bool isBatchMode => true;
        public static bool runInBackground { get; set; }
        public static string version => "0.1.0";
        public static string productName => "Snowtopia";
        public static string companyName => "Snowtopia";
        public static string unityVersion => "2019.4";
        public static string persistentDataPath => PlayerHost.PersistentDataPath;
        public static string dataPath => AppContext.BaseDirectory;
        public static string streamingAssetsPath => PlayerHost.ResourcesRoot;
        public static string temporaryCachePath => System.IO.Path.GetTempPath();
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        internal static bool s_quitRequested;

        public static event Action quitting;

        public static void Quit()
        {
            s_quitRequested = true;
            quitting?.Invoke();
        }

        public static void Quit(int exitCode) => Quit();

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }
}
