// Stand-in for the Unity engine (UnityEngine): Time, the clock of the player loop. Each
// PlayerLoop.RunFrame advances it by the frame's delta time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;
        private static double s_UnscaledTime;
        private static Stopwatch s_Clock = Stopwatch.StartNew();
        /// <summary>Game time at the start of this frame, in seconds.</summary>
        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledTime
        {
            get { return (float)s_UnscaledTime; }
        }

        public static int frameCount { get; private set; }

        /// <summary>
        /// Real seconds since the start, never behind the frames' unscaled time, so a host that runs
        /// frames faster than real time still sees real-time waits end.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)Math.Max(s_Clock.Elapsed.TotalSeconds, s_UnscaledTime); }
        }

        internal static void Advance(float delta)
        {
            frameCount++;
            deltaTime = delta;
            s_UnscaledTime += delta;
            s_Time += deltaTime;
        }

        internal static void Reset()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_Clock = Stopwatch.StartNew();
            deltaTime = 0f;
            frameCount = 0;
        }
    }
}
