using System;
<<<<<<< HEAD
=======
using Newtonsoft.Json;
using zaltanix.chests;
>>>>>>> issue7

namespace zaltanix.corebase
{
    /// <summary>
<<<<<<< HEAD
    /// A chest the player holds, or a free one offered to the player; a held chest may be being
    /// opened, until finishOpenTime (server time).
=======
    /// A chest the player holds, or a free one offered to the player: the arena it was won in, and
    /// while it opens, when it is done (finish_time, Unix seconds).
>>>>>>> issue7
    /// </summary>
    public class ChestDynamicModel
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public string id;
        public string templateId;
<<<<<<< HEAD
        public bool isOpening;
        public DateTime finishOpenTime;
=======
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
>>>>>>> issue7
    }
}
