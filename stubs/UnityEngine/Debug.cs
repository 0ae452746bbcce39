// Stand-in for UnityEngine.Debug (Unity engine): log to standard output; drawing calls do nothing.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>
        /// This is always true, unlike a Unity non-development player build.
        /// </summary>
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            string line = type switch
            {
                LogType.Warning => "Warning: " + text,
                LogType.Error => "Error: " + text,
                LogType.Assert => "Assert: " + text,
                LogType.Exception => "Exception: " + text,
                _ => text
            };
            Console.Out.WriteLine(line);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        /// <summary>
        /// This draws nothing, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
