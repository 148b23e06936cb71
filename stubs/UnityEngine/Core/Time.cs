// Stand-in for UnityEngine.Time (Unity engine, not available here). Game time is frame time: each
// Engine.Step() is one frame of 1/60 s, scaled by timeScale, so tests need not wait on the clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static int s_frameCount;
        internal static int s_fixedSteps;
        internal static bool s_inFixed;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = (float)FrameSeconds;
        public static float deltaTime { get { return s_inFixed ? fixedDeltaTime : (float)(FrameSeconds * timeScale); } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float unscaledDeltaTime { get { return (float)FrameSeconds; } }
        public static float time { get { return (float)(s_inFixed ? s_fixedTime : s_time); } }
        public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }

        internal static void BeginFrame()
        {
            s_frameCount++;
            s_unscaledTime += FrameSeconds;
            s_time += FrameSeconds * timeScale;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_fixedTime = 0;
            s_frameCount = s_fixedSteps = 0;
            s_inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = (float)FrameSeconds;
        }
    }
}
