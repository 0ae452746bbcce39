// Stand-in for UnityEngine.Application (Unity engine): player paths, version and state.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string version => "0.1.0";
        public static string persistentDataPath => PlayerHost.PersistentDataPath;
        internal static bool s_quitRequested;

        public static event Action quitting;

        /// <summary>
        /// Quit only sets a flag and raises quitting here, while Unity shuts the player down.
        /// </summary>
        public static void Quit()
        {
            s_quitRequested = true;
            quitting?.Invoke();
        }

        public static void Quit(int exitCode) => Quit();

        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }
}
