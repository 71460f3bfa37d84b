/*
 * Unlike the dynamic model, the dictionaries are public fields that JSON fills directly, with no
 * merge step of their own. Alongside the models, crcs keeps the crc of the content each bundle was
 * last loaded from. A disk cache holds each bundle's JSON under persistentDataPath, named by
 * bundle and crc. UseBundleInCache fills a target from that cache, and SetAndSave fills it from
 * new content and rewrites the cache. Both can fill any target object, not only this one, and both
 * record the crc only after the fill succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Core.Game.Base.Model.Quests;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.json;
using zaltanix.resources;
using Zenject;

namespace zaltanix.corebase
{
    /// <summary>
    /// The game's static data, one dictionary by id for each kind, filled from JSON whose keys
    /// are the dictionaries' names. A game closes it over its own subclasses of each model.
    /// </summary>
    public class GameStaticModel<TInApp, TInGame, TResource, TCharacter, TLeveling, TItem, TBuilding,
        TInventory, TConfiguration, TGachaSpin, TBundle, TArena, TQuest, TQuestGroup> : IGameStaticModel
        where TInApp : InAppStaticModel
        where TInGame : InGameStaticModel
        where TResource : ResourceStaticModel
        where TCharacter : CharacterStaticModel
        where TLeveling : LevelingStaticModel
        where TItem : ItemStaticModel
        where TBuilding : BuildingStaticModel
        where TInventory : InventoryStaticModel
        where TConfiguration : ConfigurationStaticModel
        where TGachaSpin : GachaSpinStaticModel
        where TBundle : BundleModel
        where TArena : ArenaStaticModel
        where TQuest : QuestStaticModel
        where TQuestGroup : QuestGroupStaticModel
    {
        [Inject] protected IJsonSystem _jsonSystem;

        /// <summary>
        /// Maps a bundle name to the crc of the content last filled from it. SetCrc writes it, and
        /// both cache methods call SetCrc after a successful fill.
        /// </summary>
        public Dictionary<string, string> crcs = new Dictionary<string, string>();
        public Dictionary<string, TInApp> inApps = new Dictionary<string, TInApp>();
        public Dictionary<string, TInGame> inGames = new Dictionary<string, TInGame>();
        public Dictionary<string, TResource> resources = new Dictionary<string, TResource>();
        public Dictionary<string, TCharacter> characters = new Dictionary<string, TCharacter>();
        public Dictionary<string, TLeveling> leveling = new Dictionary<string, TLeveling>();
        public Dictionary<string, TItem> items = new Dictionary<string, TItem>();
        public Dictionary<string, TBuilding> buildings = new Dictionary<string, TBuilding>();
        public Dictionary<string, TInventory> inventories = new Dictionary<string, TInventory>();
        /// <summary>
        /// The game reads one configuration, the first.
        /// </summary>
        public Dictionary<string, TConfiguration> configurations = new Dictionary<string, TConfiguration>();
        public Dictionary<string, TGachaSpin> gachaSpins = new Dictionary<string, TGachaSpin>();
        /// <summary>
        /// Bundles have a getter and are emptied by Clear, but this class has no setter or
        /// serialized getter for them.
        /// </summary>
        public Dictionary<string, TBundle> bundles = new Dictionary<string, TBundle>();
        public Dictionary<string, TArena> arenas = new Dictionary<string, TArena>();
        public Dictionary<string, TQuestGroup> questGroups = new Dictionary<string, TQuestGroup>();
        public Dictionary<string, TQuest> quests = new Dictionary<string, TQuest>();
        public Dictionary<string, ChestStaticModel> chests = new Dictionary<string, ChestStaticModel>();

        /// <summary>
        /// Not part of the JSON and not reset by Clear.
        /// </summary>
        [JsonIgnore] public string LocalUserId { get; set; }

        [JsonIgnore] public IEnumerable<string> Crcs => crcs.Keys;
        [JsonIgnore] public IEnumerable<string> InApps => inApps.Keys;
        [JsonIgnore] public IEnumerable<string> InGames => inGames.Keys;
        [JsonIgnore] public IEnumerable<string> Resources => resources.Keys;
        [JsonIgnore] public IEnumerable<string> Characters => characters.Keys;
        [JsonIgnore] public IEnumerable<string> Levelings => leveling.Keys;
        [JsonIgnore] public IEnumerable<string> Items => items.Keys;
        [JsonIgnore] public IEnumerable<string> Buildings => buildings.Keys;
        [JsonIgnore] public IEnumerable<string> Inventories => inventories.Keys;
        [JsonIgnore] public IEnumerable<string> Configurations => configurations.Keys;
        [JsonIgnore] public IEnumerable<string> GachaSpins => gachaSpins.Keys;
        [JsonIgnore] public IEnumerable<string> Bundles => bundles.Keys;
        [JsonIgnore] public IEnumerable<string> Arenas => arenas.Keys;
        [JsonIgnore] public IEnumerable<string> QuestGroups => questGroups.Keys;
        [JsonIgnore] public IEnumerable<string> Quests => quests.Keys;
        [JsonIgnore] public IEnumerable<string> Chests => chests.Keys;

        /// <summary>
        /// Every getter answers null for an unknown id.
        /// </summary>
        public string GetCrc(string id) => Get(crcs, id);
        public InAppStaticModel GetInApp(string id) => Get(inApps, id);
        public InGameStaticModel GetInGame(string id) => Get(inGames, id);
        public ResourceStaticModel GetResource(string id) => Get(resources, id);
        public CharacterStaticModel GetCharacter(string id) => Get(characters, id);
        /// <summary>
        /// Builds a new dictionary on each call, casting each value to the base type. Edits to the
        /// result do not reach this model, though the models themselves are shared.
        /// </summary>
        public Dictionary<string, LevelingStaticModel> GetLeveling() => leveling.ToDictionary(entry => entry.Key, entry => (LevelingStaticModel)entry.Value);
        public ItemStaticModel GetItem(string id) => Get(items, id);
        public BuildingStaticModel GetBuilding(string id) => Get(buildings, id);
        public InventoryStaticModel GetInventory(string id) => Get(inventories, id);
        /// <summary>
        /// Null when no configuration is loaded, so callers reading max_history_messages or
        /// latency_ranges must handle that.
        /// </summary>
        public ConfigurationStaticModel GetConfiguration() => configurations.Values.FirstOrDefault();
        public GachaSpinStaticModel GetGachaSpin(string id) => Get(gachaSpins, id);
        public BundleModel GetBundleModel(string id) => Get(bundles, id);
        public ArenaStaticModel GetArena(string id) => Get(arenas, id);
        public QuestGroupStaticModel GetQuestGroup(string id) => Get(questGroups, id);
        public QuestStaticModel GetQuest(string id) => Get(quests, id);
        public ChestStaticModel GetChest(string id) => Get(chests, id);
        /// <summary>
        /// A copy taken at call time; the resource objects in it are shared.
        /// </summary>
        public ResourceStaticModel[] GetResourcesArray() => resources.Values.ToArray<ResourceStaticModel>();
        /// <summary>
        /// The id of the first resource flagged premium in enumeration order, or null if none is
        /// flagged. ChestSystem prices instant opening in this resource.
        /// </summary>
        public string GetPremiumResourceId() => resources.Values.Where(resource => resource.premium).Select(resource => resource.id).FirstOrDefault();

        /// <summary>
        /// The setters throw InvalidCastException for a model that is not of the game's type.
        /// </summary>
        public void SetCrc(string id, string value) => crcs[id] = value;
        public void SetInApp(string id, InAppStaticModel inApp) => inApps[id] = (TInApp)inApp;
        public void SetInGame(string id, InGameStaticModel inGame) => inGames[id] = (TInGame)inGame;
        public void SetResource(string id, ResourceStaticModel resource) => resources[id] = (TResource)resource;
        public void SetCharacter(string id, CharacterStaticModel character) => characters[id] = (TCharacter)character;
        public void SetLeveling(string id, LevelingStaticModel leveling) => this.leveling[id] = (TLeveling)leveling;
        public void SetItem(string id, ItemStaticModel item) => items[id] = (TItem)item;
        public void SetBuilding(string id, BuildingStaticModel building) => buildings[id] = (TBuilding)building;
        public void SetInventory(string id, InventoryStaticModel inventory) => inventories[id] = (TInventory)inventory;
        public void SetGachaSpin(string id, GachaSpinStaticModel gachaSpin) => gachaSpins[id] = (TGachaSpin)gachaSpin;
        public void SetArena(string id, ArenaStaticModel arena) => arenas[id] = (TArena)arena;
        public void SetQuestGroup(string id, QuestGroupStaticModel questGroup) => questGroups[id] = (TQuestGroup)questGroup;
        public void SetQuest(string id, QuestStaticModel quest) => quests[id] = (TQuest)quest;
        /// <summary>
        /// Chests need no cast, as the dictionary holds the base chest type.
        /// </summary>
        public void SetChest(string id, ChestStaticModel chest) => chests[id] = chest;

        /// <summary>
        /// Each getter serializes only the named dictionary; crcs and bundles have no such getter.
        /// </summary>
        public string GetSerializedInAppData() => _jsonSystem.SerializeObject(inApps);
        public string GetSerializedInGameData() => _jsonSystem.SerializeObject(inGames);
        public string GetSerializedResourceData() => _jsonSystem.SerializeObject(resources);
        public string GetSerializedCharacterData() => _jsonSystem.SerializeObject(characters);
        public string GetSerializedLevelingData() => _jsonSystem.SerializeObject(leveling);
        public string GetSerializedItemData() => _jsonSystem.SerializeObject(items);
        public string GetSerializedBuildingData() => _jsonSystem.SerializeObject(buildings);
        public string GetSerializedInventoryData() => _jsonSystem.SerializeObject(inventories);
        public string GetSerializedConfigurationData() => _jsonSystem.SerializeObject(configurations);
        public string GetSerializedGachaSpinData() => _jsonSystem.SerializeObject(gachaSpins);
        public string GetSerializedArenaData() => _jsonSystem.SerializeObject(arenas);
        public string GetSerializedQuestGroupData() => _jsonSystem.SerializeObject(questGroups);
        public string GetSerializedQuestData() => _jsonSystem.SerializeObject(quests);
        public string GetSerializedChestData() => _jsonSystem.SerializeObject(chests);

        public void Clear()
        {
            // Empties every dictionary, crcs included, so the recorded crcs are gone afterwards
            // while the cached files on disk stay.
            crcs.Clear();
            inApps.Clear();
            inGames.Clear();
            resources.Clear();
            characters.Clear();
            leveling.Clear();
            items.Clear();
            buildings.Clear();
            inventories.Clear();
            configurations.Clear();
            gachaSpins.Clear();
            bundles.Clear();
            arenas.Clear();
            questGroups.Clear();
            quests.Clear();
            chests.Clear();
        }

        /// <summary>
        /// Fills target from the copy of the bundle saved with this crc, if there is one, and
        /// records the crc.
        /// </summary>
        public bool UseBundleInCache(object target, string bundleName, string crc)
        {
            // The crc is part of the file name, so asking with a different crc looks for a
            // different file and misses.
            string path = CachePath(bundleName, crc);
            if (!File.Exists(path))
            {
                return false;
            }
            // This call has no try, so cached content that fails to parse throws out of this
            // method, whereas SetAndSave turns a JsonException into false.
            _jsonSystem.PopulateObject(File.ReadAllText(path), target);
            // Recorded only after the fill has returned without throwing.
            SetCrc(bundleName, crc);
            return true;
        }

        /// <summary>
        /// Fills target from the content, then keeps the content as the bundle's only saved copy
        /// and records its crc. False, with nothing saved, when the content cannot be read.
        /// </summary>
        public bool SetAndSave(object target, string bundleName, string crc, string content)
        {
            try
            {
                // Parsing comes first: on a JsonException, no file is deleted or written and no
                // crc is recorded. Other exception types pass through.
                _jsonSystem.PopulateObject(content, target);
            }
            catch (JsonException)
            {
                return false;
            }
            // The folder is the bundles directory, and CreateDirectory does nothing if it already
            // exists.
            string folder = Path.GetDirectoryName(CachePath(bundleName, crc));
            Directory.CreateDirectory(folder);
            // The pattern matches the names CachePath gives for any crc of this bundle: for bundle
            // b, both b.1.json and b.2.json.
            foreach (string old in Directory.GetFiles(folder, bundleName + ".*.json"))
            {
                File.Delete(old);
            }
            // Saving the same crc again first deletes that file in the loop above and then writes
            // it anew.
            File.WriteAllText(CachePath(bundleName, crc), content);
            SetCrc(bundleName, crc);
            return true;
        }

        private static string CachePath(string bundleName, string crc)
        {
            // Example: bundle b with crc 7 maps to persistentDataPath/bundles/b.7.json. Neither
            // part is escaped, so both must be valid in a file name.
            return Path.Combine(Path.Combine(Application.persistentDataPath, "bundles"), bundleName + "." + crc + ".json");
        }

        private static T Get<T>(Dictionary<string, T> models, string id)
        {
            // A null id finds nothing, as an unknown one does.
            T model = default(T);
            if (id != null)
            {
                // TryGetValue sets model to default on a miss, which is null for the
                // reference-typed values stored here.
                models.TryGetValue(id, out model);
            }
            return model;
        }
    }
}
