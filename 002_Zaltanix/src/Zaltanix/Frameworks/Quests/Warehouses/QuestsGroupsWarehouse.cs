using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Frameworks.Quests.Warehouses
{
    /// <summary>
    /// Resolving a group fills its quests from the quests' warehouse; a quest of the group that
    /// is not there (claimed and gone) is left out, and the group counts as unresolved.
    /// </summary>
    public class QuestsGroupsWarehouse : DataWarehouse<QuestGroup>
    {
        [Inject] private IWarehouse<Quest> _questsWarehouse;

        protected override bool ResolveReferences(QuestGroup group)
        {
            group.Quests.Clear();
            bool resolved = true;
            foreach (string questId in group.Data.quests ?? new string[0])
            {
                Quest quest = _questsWarehouse.Find(questId);
                if (quest == null)
                {
                    resolved = false;
                    continue;
                }
                group.Quests[questId] = quest;
            }
            return resolved;
        }
    }
}
