using System;
using UnityEngine;
using Zaltanix.Core.Game.Utils;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The server's clock as the client sees it: the server time last received (Unix seconds)
    /// plus the player loop's unscaled time passed since then, so it holds still within a frame.
    /// Until a reply sets it, it starts from the device's clock.
    /// </summary>
    public class ServerTimeController : ITimeProvider
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private double _serverReferenceTime = (DateTime.UtcNow - Epoch).TotalSeconds;
        private float _localReferenceTime = Time.unscaledTime;

        public double ServerReferenceTime
        {
            get { return _serverReferenceTime; }
            set
            {
                _serverReferenceTime = value;
                _localReferenceTime = Time.unscaledTime;
            }
        }

        public DateTime GetServerTime()
        {
            return Epoch.AddTicks((long)((_serverReferenceTime + (Time.unscaledTime - _localReferenceTime)) * TimeSpan.TicksPerSecond));
        }

        public int GetServerTimestamp()
        {
            return (int)(GetServerTime() - Epoch).TotalSeconds;
        }

        /// <summary>
        /// Whole hours between the device's local time and the server's (UTC) time: the device's
        /// time zone as the server sees it.
        /// </summary>
        public int GetHoursDifferenceWithServer()
        {
            return (int)Math.Round((DateTime.Now - GetServerTime()).TotalHours);
        }
    }
}
