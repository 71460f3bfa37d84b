/*
 * Defines the store for per-player runtime state, split into thirteen string-keyed collections
 * such as players, characters, items, buildings, quests, sales and chests. Each collection has an
 * id enumerable, a setter and remover by id, a count and a serialized-text export. All collections
 * except progress also have a by-id getter. Some state is singular and read only, with no id: the
 * inbox, friends, suggested friends and the main character. Save and Clear take no collection
 * argument, so they act on the store as a whole.
 */
using System.Collections.Generic;

namespace zaltanix.corebase
{
    public interface IGameDynamicModel
    {
        /// <summary>
        /// Each enumerable lists the ids of one collection, the same string keys that collection's
        /// by-id methods below take.
        /// </summary>
        IEnumerable<string> Players { get; }
        IEnumerable<string> Characters { get; }
        IEnumerable<string> Items { get; }
        IEnumerable<string> Buildings { get; }
        IEnumerable<string> Inventories { get; }
        IEnumerable<string> Progress { get; }
        IEnumerable<string> Quests { get; }
        IEnumerable<string> QuestsGroups { get; }
        IEnumerable<string> Statistics { get; }
        IEnumerable<string> Sales { get; }
        IEnumerable<string> IncrementalSales { get; }
        IEnumerable<string> PlayerChests { get; }
        IEnumerable<string> FreeChests { get; }

        PlayerDynamicModel GetPlayer(string id);
        zaltanix.core.model.character.CharacterDynamicModel GetCharacter(string id);
        ItemDynamicModel GetItem(string id);
        zaltanix.buildings.BuildingDynamicModel GetBuilding(string id);
        InventoryDynamicModel GetInventory(string id);
        /// <summary>
        /// Inventories can also be found by template id, so a caller holding only the static
        /// template key can reach the dynamic entry.
        /// </summary>
        InventoryDynamicModel GetInventoryByTemplateId(string templateId);
        /// <summary>
        /// Progress has no getter by entry id; it is read back only by template id, although
        /// SetProgress and RemoveProgress take an id.
        /// </summary>
        Zaltanix.Core.Game.Base.Model.Progress.ProgressDynamicModel GetProgressByTemplateId(string templateId);
        /// <summary>
        /// Returns just the integer level for a progress template rather than the whole model.
        /// </summary>
        int GetProgressLevel(string templateId);
        Zaltanix.Core.Game.Base.Model.Quests.QuestDynamicModel GetQuest(string id);
        Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel GetQuestGroup(string id);
        Zaltanix.Core.Game.Base.Model.Statistics.StatisticsDynamicModel GetStatistic(string id);
        /// <summary>
        /// The inbox, friends and suggested friends are single objects: they take no id and have no
        /// setter, remover or count here.
        /// </summary>
        Zaltanix.Core.Game.Base.Model.Inbox.InBoxModel GetInbox();
        Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel GetSale(string id);
        Zaltanix.Core.Game.Base.Model.IncrementalSales.IncrementalSaleDynamicModel GetIncrementalSale(string id);
        ChestDynamicModel GetPlayerChest(string id);
        ChestDynamicModel GetFreeChest(string id);
        zaltanix.coreserver.friends.FriendModel GetFriends();
        zaltanix.coreserver.friends.SuggestedFriendsModel GetSuggestedFriends();
        /// <summary>
        /// Takes no id; which stored character counts as the main one is decided by the
        /// implementation.
        /// </summary>
        zaltanix.core.model.character.CharacterDynamicModel GetMainCharacter();
        /// <summary>
        /// Array form of the building collection, for callers that need indexing or a length
        /// instead of an id enumeration.
        /// </summary>
        zaltanix.buildings.BuildingDynamicModel[] GetBuildingsArray();

        /// <summary>
        /// Setters take the id separately from the model, so the caller chooses the key an entry is
        /// stored under.
        /// </summary>
        void SetPlayer(string id, PlayerDynamicModel player);
        void SetCharacter(string id, zaltanix.core.model.character.CharacterDynamicModel character);
        void SetItem(string id, ItemDynamicModel item);
        void SetBuilding(string id, zaltanix.buildings.BuildingDynamicModel building);
        void SetInventory(string id, InventoryDynamicModel inventory);
        void SetProgress(string id, Zaltanix.Core.Game.Base.Model.Progress.ProgressDynamicModel progress);
        void SetQuest(string id, Zaltanix.Core.Game.Base.Model.Quests.QuestDynamicModel quest);
        /// <summary>
        /// Quest groups are read through GetQuestGroup but written and removed through
        /// SetQuestsGroup and RemoveQuestsGroup; the spellings differ.
        /// </summary>
        void SetQuestsGroup(string id, Zaltanix.Core.Game.Base.Model.Quests.QuestGroupDynamicModel questGroup);
        void SetStatistic(string id, Zaltanix.Core.Game.Base.Model.Statistics.StatisticsDynamicModel statistic);
        void SetSale(string id, Zaltanix.Core.Game.Base.Model.Sales.SaleDynamicModel sale);
        void SetIncrementalSale(string id, Zaltanix.Core.Game.Base.Model.IncrementalSales.IncrementalSaleDynamicModel sale);
        void SetPlayerChest(string id, ChestDynamicModel chest);
        void SetFreeChest(string id, ChestDynamicModel chest);

        void RemovePlayer(string id);
        void RemoveCharacter(string id);
        void RemoveItem(string id);
        void RemoveBuilding(string id);
        void RemoveInventory(string id);
        void RemoveProgress(string id);
        void RemoveQuest(string id);
        void RemoveQuestsGroup(string id);
        void RemoveStatistic(string id);
        void RemoveSale(string id);
        void RemoveIncrementalSale(string id);
        void RemovePlayerChest(string id);
        void RemoveFreeChest(string id);

        /// <summary>
        /// One count per collection, matching the thirteen id enumerables above.
        /// </summary>
        int GetPlayerCount();
        int GetCharacterCount();
        int GetItemCount();
        int GetBuildingCount();
        int GetInventoryCount();
        int GetProgressCount();
        int GetQuestsCount();
        int GetQuestsGroupsCount();
        int GetStatisticsCount();
        int GetSalesCount();
        int GetIncrementalSalesCount();
        int GetPlayerChestsCount();
        int GetFreeChestsCount();

        /// <summary>
        /// Each export returns one collection as a single string; the format is left to the
        /// implementation.
        /// </summary>
        string GetSerializedPlayerData();
        string GetSerializedCharacterData();
        string GetSerializedItemsData();
        string GetSerializedBuildingsData();
        string GetSerializedInventoryData();
        string GetSerializedProgressData();
        string GetSerializedQuestsData();
        string GetSerializedQuestsGroupsData();
        string GetSerializedStatisticsData();
        string GetSerializedSalesData();
        string GetSerializedIncrementalSalesData();
        string GetSerializedPlayerChestData();
        string GetSerializedFreeChestData();

        void Save();
        void Clear();
    }
}
