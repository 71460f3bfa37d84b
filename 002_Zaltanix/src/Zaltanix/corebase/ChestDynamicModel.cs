using System;
using Newtonsoft.Json;
using zaltanix.chests;

namespace zaltanix.corebase
{
    /// <summary>
    /// A chest the player holds, or a free one offered to the player: the arena it was won in, and
    /// while it opens, when it is done (finish_time, Unix seconds).
    /// </summary>
    public class ChestDynamicModel
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public string id;
        public string templateId;
        public string arena;
        public string status;
        public int finish_time;

        [JsonIgnore]
        public bool isOpening
        {
            get { return status == ChestsConstants.OPENING; }
        }

        [JsonIgnore]
        public DateTime finishOpenTime
        {
            get { return Epoch.AddSeconds(finish_time); }
        }
    }
}
