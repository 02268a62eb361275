// Stand-in for the Unity engine, written for this project; not the engine.
namespace UnityEngine
{
    /// <summary>
    /// Game time as advanced by the stand-in's frame loop (StandIn.Frame).
    /// </summary>
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float maximumDeltaTime { get; } = 0.3333333f;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0 ? 0 : value; }
        }

        internal static void ResetStandIn()
        {
            scale = 1f;
            time = deltaTime = unscaledTime = fixedTime = realtimeSinceStartup = 0;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
