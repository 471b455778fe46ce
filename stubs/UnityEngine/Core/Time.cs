// Stand-in for UnityEngine.Time: the clock the stand-in's player loop advances (scaled, unscaled and fixed).
namespace UnityEngine
{
    public static class Time
    {
        static float frameDelta;
        static bool inFixed;
        static float fixedTime;

        static float frameTime;

        public static float time
        {
            get { return inFixed ? fixedTime : frameTime; }
        }

        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        public static float deltaTime
        {
            get { return inFixed ? fixedDeltaTime : frameDelta; }
        }

        internal static void BeginFrame(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // The frame delta is not capped here, whereas Unity clamps deltaTime to
            // Time.maximumDeltaTime.
            frameDelta = dt * timeScale;
            frameTime += frameDelta;
            frameCount++;
        }

        internal static void BeginFixed()
        {
            inFixed = true;
            fixedTime += fixedDeltaTime;
        }

        internal static void EndFixed()
        {
            inFixed = false;
        }

        internal static void Reset()
        {
            frameTime = unscaledTime = unscaledDeltaTime = frameDelta = fixedTime = 0f;
            frameCount = 0;
            inFixed = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
