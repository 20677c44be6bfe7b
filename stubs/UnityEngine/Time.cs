// Stand-in for Unity's Time (headless): a simulated clock of 60 frames a second.
namespace UnityEngine
{
    /// <summary>
    /// The simulated clock. It moves only when frames are stepped: each frame adds 1/60 s of
    /// unscaled time and timeScale/60 s of scaled time.
    /// </summary>
    public static class Time
    {
        internal const float FrameSeconds = 1f / 60f;
        private static float s_TimeScale = 1f;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        /// <summary>Scaled seconds of the current frame.</summary>
        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>Scaled seconds since the start.</summary>
        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = FrameSeconds;
            deltaTime = FrameSeconds * s_TimeScale;
            unscaledTime += unscaledDeltaTime;
            time += deltaTime;
        }
    }
}
