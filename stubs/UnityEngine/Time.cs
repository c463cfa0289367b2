// Stand-in for UnityEngine.Time: simulated time, one fixed step per frame scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real, levelLoadTime;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; } = 1f / 60f;
        public static float unscaledDeltaTime { get; private set; } = 1f / 60f;
        public static float unscaledTime { get { return (float)real; } }
        public static float realtimeSinceStartup { get { return (float)real; } }
        public static float timeSinceLevelLoad { get { return (float)(now - levelLoadTime); } }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;

        static float scale = 1f;
        public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * scale;
            now += deltaTime;
            real += step;
        }

        internal static void Reset()
        {
            now = real = levelLoadTime = 0;
            frameCount = 0;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            deltaTime = unscaledDeltaTime = Engine.FixedStep;
        }
    }
}
