// Stand-in for the Unity engine (UnityEngine): Time on simulated frames.
using System;

namespace UnityEngine
{
    public partial class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_LevelLoadTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
        internal static int s_FrameCount;
        internal static bool s_InFixed;

        internal static void ResetAll()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0;
            s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_FrameCount = 0; s_InFixed = false;
            maximumDeltaTime = 0.3333333f; captureFramerate = 0;
        }

        public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_DeltaTime;
        public static float unscaledDeltaTime => s_InFixed ? fixedUnscaledDeltaTime : s_UnscaledDeltaTime;
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        public static float unscaledTime => (float)s_UnscaledTime;
        /// <summary>
        /// This follows simulated unscaled time, unlike Unity, where it is wall-clock time since
        /// startup.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0 ? 0 : value; }
        public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = Math.Max(0.0001f, value); }
        public static float fixedUnscaledDeltaTime => s_TimeScale > 0 ? s_FixedDeltaTime / s_TimeScale : s_FixedDeltaTime;
        public static int frameCount => s_FrameCount;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }
    }
}
