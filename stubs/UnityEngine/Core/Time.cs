// Stand-in for Unity's UnityEngine.Time: advanced by the EngineLoop a fixed step a frame, scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact;
        internal static double unscaledExact;
        internal static double fixedExact;
        internal static double levelLoadTime;
        internal static float frameDelta;
        internal static float unscaledFrameDelta;
        internal static int fixedStepCount;
        internal static bool inFixedUpdate;
        static float scale = 1f;

        public static float time
        {
            get { return inFixedUpdate ? (float)fixedExact : (float)timeExact; }
        }

        public static float deltaTime
        {
            get { return inFixedUpdate ? fixedDeltaTime : frameDelta; }
        }

        public static float unscaledTime
        {
            get { return (float)unscaledExact; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledFrameDelta; }
        }

        public static float realtimeSinceStartup
        {
            // This is the stepped unscaled time of the loop, so it does not move within a frame;
            // in Unity it reads the real clock and grows between two calls in the same frame.
            get { return (float)unscaledExact; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(timeExact - levelLoadTime); }
        }

        public static float timeScale
        {
            get { return scale; }
            // Negative values become 0 and there is no upper limit here; Unity accepts only values
            // from 0 to 100 and logs an error for others.
            set { scale = value < 0f ? 0f : value; }
        }

        public static float fixedDeltaTime { get; set; }

        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            timeExact = unscaledExact = fixedExact = levelLoadTime = 0;
            frameDelta = unscaledFrameDelta = 0f;
            fixedStepCount = 0;
            inFixedUpdate = false;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }

        static Time()
        {
            Reset();
        }
    }
}
