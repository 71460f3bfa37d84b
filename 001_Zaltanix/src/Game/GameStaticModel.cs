/*
 * Fixes the generic static game model to this game's concrete static data types so it can be bound
 * as one plain class.
 */
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.resources;
using zaltanix.ranking;
using zaltanix.corebase;
using zaltanix.buildings;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Sales;
using zaltanix.core.model.character;
using UnityEngine;

namespace Zaltanix.Game
{
    /// <summary>
    /// Adds no members; its fourteen type arguments choose the static models for in-app, resources,
    /// characters, items, arenas, quests and the rest.
    /// </summary>
    public class GameStaticModel : zaltanix.corebase.GameStaticModel<
        InAppStaticModel,
        InGameStaticModel,
        ResourceStaticModel,
        CharacterStaticModel,
        LevelingStaticModel,
        ItemStaticModel,
        BuildingStaticModel,
        InventoryStaticModel,
        ConfigurationStaticModel,
        GachaSpinStaticModel,
        BundleModel,
        ArenaStaticModel,
        QuestStaticModel,
        QuestGroupStaticModel
            >
    {
    }
}
