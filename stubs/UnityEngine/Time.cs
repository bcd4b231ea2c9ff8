// Stand-in for UnityEngine.Time: the clock the host's Engine.Step advances (deterministic).
namespace UnityEngine
{
    public static class Time
    {
        private static double clock, unscaledClock;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)clock; } }
        public static double timeAsDouble { get { return clock; } }
        public static float realtimeSinceStartup { get { return (float)unscaledClock; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            unscaledDeltaTime = dt;
            clock += deltaTime;
            unscaledClock += dt;
            frameCount++;
        }

        internal static void ResetClock()
        {
            clock = unscaledClock = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
