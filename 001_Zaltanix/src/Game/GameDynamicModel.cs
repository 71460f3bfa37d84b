/*
 * Fixes the generic dynamic game model to this game's concrete model types so it can be bound and
 * injected as one plain class.
 */
using Zaltanix.Frameworks.Statistics;
using zaltanix.buildings;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.core.model.character;
using zaltanix.coreserver.friends;

namespace Zaltanix.Game
{
    /// <summary>
    /// Adds no members; the fourteen type arguments set which player, item, quest, sale, friend and
    /// other dynamic models the base holds.
    /// </summary>
    public class GameDynamicModel : zaltanix.corebase.GameDynamicModel<PlayerDynamicModel,
        CharacterDynamicModel,
        ItemDynamicModel,
        BuildingDynamicModel,
        InventoryDynamicModel,
        ProgressDynamicModel,
        QuestDynamicModel,
        QuestGroupDynamicModel,
        StatisticsDynamicModel,
        InBoxModel,
        SaleDynamicModel,
        IncrementalSaleDynamicModel,
        FriendModel,
        SuggestedFriendsModel>
    {
        
    }
}
