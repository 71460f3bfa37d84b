/*
 * Defines the store for static game definitions, keyed by string id. It covers in-app and in-game
 * offers, resources, characters, leveling, items, buildings, inventories, configuration, gacha
 * spins, bundles, arenas, quests and chests, plus a crc string per id. Most categories expose an
 * id enumerable, a getter and setter by id, and a serialized-text export. No entry can be removed
 * one at a time; Clear is the only removal. The two bundle methods at the end take a target,
 * bundle name and crc, and each reports a bool.
 */
using System.Collections.Generic;

namespace zaltanix.corebase
{
    public interface IGameStaticModel
    {
        /// <summary>
        /// The only settable property, holding the local user id beside the static data.
        /// </summary>
        string LocalUserId { get; set; }
        IEnumerable<string> Crcs { get; }
        IEnumerable<string> InApps { get; }
        IEnumerable<string> InGames { get; }
        IEnumerable<string> Resources { get; }
        IEnumerable<string> Characters { get; }
        IEnumerable<string> Levelings { get; }
        IEnumerable<string> Items { get; }
        IEnumerable<string> Buildings { get; }
        IEnumerable<string> Inventories { get; }
        IEnumerable<string> Configurations { get; }
        IEnumerable<string> GachaSpins { get; }
        IEnumerable<string> Bundles { get; }
        IEnumerable<string> Arenas { get; }
        IEnumerable<string> QuestGroups { get; }
        IEnumerable<string> Quests { get; }
        IEnumerable<string> Chests { get; }

        /// <summary>
        /// Crcs map ids to plain strings, unlike the other categories, which map ids to model
        /// objects.
        /// </summary>
        string GetCrc(string id);
        InAppStaticModel GetInApp(string id);
        InGameStaticModel GetInGame(string id);
        zaltanix.resources.ResourceStaticModel GetResource(string id);
        zaltanix.core.model.character.CharacterStaticModel GetCharacter(string id);
        /// <summary>
        /// Returns the whole id-to-model dictionary instead of one entry, although SetLeveling adds
        /// one id at a time.
        /// </summary>
        Dictionary<string, LevelingStaticModel> GetLeveling();
        ItemStaticModel GetItem(string id);
        zaltanix.buildings.BuildingStaticModel GetBuilding(string id);
        InventoryStaticModel GetInventory(string id);
        /// <summary>
        /// Configuration is a single object: there is a Configurations id list, but this getter
        /// takes no id and there is no setter.
        /// </summary>
        ConfigurationStaticModel GetConfiguration();
        GachaSpinStaticModel GetGachaSpin(string id);
        /// <summary>
        /// Bundles can be read by id but have no setter and no serialized export in this interface.
        /// </summary>
        BundleModel GetBundleModel(string id);
        Zaltanix.Core.Game.Arenas.ArenaStaticModel GetArena(string id);
        Zaltanix.Core.Game.Base.Model.Quests.QuestGroupStaticModel GetQuestGroup(string id);
        Zaltanix.Core.Game.Base.Model.Quests.QuestStaticModel GetQuest(string id);
        ChestStaticModel GetChest(string id);
        zaltanix.resources.ResourceStaticModel[] GetResourcesArray();
        /// <summary>
        /// Returns a resource id string, not the resource model itself.
        /// </summary>
        string GetPremiumResourceId();

        void SetCrc(string id, string value);
        void SetInApp(string id, InAppStaticModel inApp);
        void SetInGame(string id, InGameStaticModel inGame);
        void SetResource(string id, zaltanix.resources.ResourceStaticModel resource);
        void SetCharacter(string id, zaltanix.core.model.character.CharacterStaticModel character);
        void SetLeveling(string id, LevelingStaticModel leveling);
        void SetItem(string id, ItemStaticModel item);
        void SetBuilding(string id, zaltanix.buildings.BuildingStaticModel building);
        void SetInventory(string id, InventoryStaticModel inventory);
        void SetGachaSpin(string id, GachaSpinStaticModel gachaSpin);
        void SetArena(string id, Zaltanix.Core.Game.Arenas.ArenaStaticModel arena);
        void SetQuestGroup(string id, Zaltanix.Core.Game.Base.Model.Quests.QuestGroupStaticModel questGroup);
        void SetQuest(string id, Zaltanix.Core.Game.Base.Model.Quests.QuestStaticModel quest);
        void SetChest(string id, ChestStaticModel chest);

        /// <summary>
        /// Exports cover fourteen categories; crcs and bundles have none.
        /// </summary>
        string GetSerializedInAppData();
        string GetSerializedInGameData();
        string GetSerializedResourceData();
        string GetSerializedCharacterData();
        string GetSerializedLevelingData();
        string GetSerializedItemData();
        string GetSerializedBuildingData();
        string GetSerializedInventoryData();
        string GetSerializedConfigurationData();
        string GetSerializedGachaSpinData();
        string GetSerializedArenaData();
        string GetSerializedQuestGroupData();
        string GetSerializedQuestData();
        string GetSerializedChestData();

        void Clear();
        /// <summary>
        /// Takes the same target, name and crc as SetAndSave but no content text.
        /// </summary>
        bool UseBundleInCache(object target, string bundleName, string crc);
        bool SetAndSave(object target, string bundleName, string crc, string content);
    }
}
