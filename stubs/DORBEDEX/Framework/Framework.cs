// Stand-in for the DORBEDEX framework's entry point (studio code, absent).
using System;

namespace DORBEDEX.Unity.Framework
{
    public static class Framework
    {
        public static SceneController SceneController { get; } = new SceneController();
        public static ILog Log = new ConsoleLog("Framework");
        public static event Action OnDrawGizmos;

        public static void DrawGizmos()
        {
            OnDrawGizmos?.Invoke();
        }
    }
}
