using System;

namespace zaltanix.coreserver.controllers
{
    /// <summary>
    /// The server's clock as the client sees it: the server time last received (Unix seconds)
    /// plus the real time passed since then. Until a reply sets it, it is the device's clock.
    /// </summary>
    public class ServerTimeController
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private double _serverReferenceTime = (DateTime.UtcNow - Epoch).TotalSeconds;
        private DateTime _localReferenceTime = DateTime.UtcNow;

        public double ServerReferenceTime
        {
            get { return _serverReferenceTime; }
            set
            {
                _serverReferenceTime = value;
                _localReferenceTime = DateTime.UtcNow;
            }
        }

        public DateTime GetServerTime()
        {
            return Epoch.AddSeconds(_serverReferenceTime + (DateTime.UtcNow - _localReferenceTime).TotalSeconds);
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
