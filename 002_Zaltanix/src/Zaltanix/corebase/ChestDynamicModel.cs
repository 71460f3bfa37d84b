using System;

namespace zaltanix.corebase
{
    /// <summary>
    /// A chest the player holds, or a free one offered to the player; a held chest may be being
    /// opened, until finishOpenTime (server time).
    /// </summary>
    public class ChestDynamicModel
    {
        public string id;
        public string templateId;
        public bool isOpening;
        public DateTime finishOpenTime;
    }
}
