// Stand-in for UnityEngine.Screen, Resolution and Cursor (Unity engine): a 1920x1080 screen by default.
using System;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen,
        FullScreenWindow,
        MaximizedWindow,
        Windowed
    }

    [Serializable]
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.FullScreenWindow;

        /// <summary>
        /// Width and height change at once here, while Unity applies a resolution switch only when
        /// the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            SetResolution(width, height, fullscreenMode != FullScreenMode.Windowed);
            fullScreenMode = fullscreenMode;
        }

        internal static void Reset() => SetResolution(1920, 1080, true);
    }
}
