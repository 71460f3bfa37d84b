using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine.StandIn;

namespace Zaltanix.Host
{
    /// <summary>
    /// Runs the player loop in real time, about a hundred frames a second.
    /// </summary>
    public static class Loop
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        private static double _lastFrame;

        public static void Frame()
        {
            Thread.Sleep(10);
            double now = _clock.Elapsed.TotalSeconds;
            PlayerLoop.RunFrame((float)(now - _lastFrame));
            _lastFrame = now;
        }

        /// <summary>
        /// Runs frames until the condition holds (true) or the seconds pass (false).
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            var watch = Stopwatch.StartNew();
            _lastFrame = _clock.Elapsed.TotalSeconds;
            while (!condition())
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }
    }
}
