// Stand-in for UnityEngine.Time (Unity engine): frame clock advanced by PlayerHost.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// realtimeSinceStartup advances only by the stepped dt in this stub, unlike Unity, where
        /// it follows the real clock whatever the frame steps.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = System.Math.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = timeSinceLevelLoad = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
