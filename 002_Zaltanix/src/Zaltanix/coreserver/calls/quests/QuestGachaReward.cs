using System.Collections.Generic;
using zaltanix.coreserver.calls.gachas;

namespace zaltanix.coreserver.calls.quests
{
    /// <summary>
    /// The chest a claimed quest gives, opened: its prizes.
    /// </summary>
    public class QuestGachaReward
    {
        public List<GachaPrizesModel> gacha;
    }
}
