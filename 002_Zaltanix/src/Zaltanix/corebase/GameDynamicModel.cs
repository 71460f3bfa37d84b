/*
 * Each kind sits in a protected dictionary behind a JSON property. The getter returns the live
 * dictionary, and the setter passes an incoming one to IJsonSystem.PopulateDictionary with the
 * held dictionary as target. The interface methods take and return the base model types: reads,
 * removes and counts work on them directly, while setters cast to the game's type. Inbox, friends,
 * suggested friends and main_player_id are plain fields. Clear empties everything in place, and
 * Save writes the whole object through the same JSON system.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.buildings;
using zaltanix.core.model.character;
using zaltanix.coreserver.friends;
using zaltanix.json;
using Zenject;

namespace zaltanix.corebase
{
    /// <summary>
    /// One player's data, one dictionary by id for each kind, filled from JSON whose keys are the
    /// dictionaries' names. Filling from JSON adds and replaces entries in the dictionaries already
    /// held, so references to them stay valid. A game closes it over its own subclasses of each
    /// model.
    /// </summary>
    public class GameDynamicModel<TPlayer, TCharacter, TItem, TBuilding, TInventory, TProgress, TQuest,
        TQuestGroup, TStatistics, TInBox, TSale, TIncrementalSale, TFriends, TSuggestedFriends> : IGameDynamicModel
        where TPlayer : PlayerDynamicModel
        where TCharacter : CharacterDynamicModel
        where TItem : ItemDynamicModel
        where TBuilding : BuildingDynamicModel
        where TInventory : InventoryDynamicModel
        where TProgress : ProgressDynamicModel
        where TQuest : QuestDynamicModel
        where TQuestGroup : QuestGroupDynamicModel
        where TStatistics : StatisticsDynamicModel
        where TInBox : InBoxModel
        where TSale : SaleDynamicModel
        where TIncrementalSale : IncrementalSaleDynamicModel
        where TFriends : FriendModel
        where TSuggestedFriends : SuggestedFriendsModel
    {
        /// <summary>
        /// Every dictionary setter, Save and the serialized getters use this. Assigning a
        /// dictionary property before injection throws NullReferenceException.
        /// </summary>
        [Inject] protected IJsonSystem _jsonSystem;

        /// <summary>
        /// Each dictionary is created once and never reassigned in this class, so references handed
        /// out by the getters stay valid across loads and Clear.
        /// </summary>
        protected Dictionary<string, TPlayer> _players = new Dictionary<string, TPlayer>();
        protected Dictionary<string, TCharacter> _characters = new Dictionary<string, TCharacter>();
        protected Dictionary<string, TItem> _items = new Dictionary<string, TItem>();
        protected Dictionary<string, TBuilding> _buildings = new Dictionary<string, TBuilding>();
        protected Dictionary<string, TInventory> _inventories = new Dictionary<string, TInventory>();
        protected Dictionary<string, TProgress> _progress = new Dictionary<string, TProgress>();
        protected Dictionary<string, TQuest> _quests = new Dictionary<string, TQuest>();
        protected Dictionary<string, TQuestGroup> _questsGroups = new Dictionary<string, TQuestGroup>();
        protected Dictionary<string, TStatistics> _statistics = new Dictionary<string, TStatistics>();
        protected Dictionary<string, TSale> _sales = new Dictionary<string, TSale>();
        protected Dictionary<string, TIncrementalSale> _incrementalSales = new Dictionary<string, TIncrementalSale>();
        /// <summary>
        /// Both chest dictionaries hold ChestDynamicModel itself rather than a type parameter, so a
        /// game cannot substitute its own chest data type here.
        /// </summary>
        protected Dictionary<string, ChestDynamicModel> _playerChests = new Dictionary<string, ChestDynamicModel>();
        /// <summary>
        /// Free chests are kept apart from held ones. ChestSystem finds them with GetFreeChest and
        /// only changes their finish_time.
        /// </summary>
        protected Dictionary<string, ChestDynamicModel> _freeChests = new Dictionary<string, ChestDynamicModel>();

        /// <summary>
        /// With Reuse, Json.NET fills the dictionary the getter returns. With Replace, used for
        /// quests, quest groups and statistics, it builds a new dictionary and hands it to the
        /// setter.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TPlayer> players
        {
            get => _players;
            // Whether Json.NET or code calls the setter, the getter afterwards still returns the
            // same held instance.
            set => _jsonSystem.PopulateDictionary(_players, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TCharacter> characters
        {
            get => _characters;
            set => _jsonSystem.PopulateDictionary(_characters, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TItem> items
        {
            get => _items;
            set => _jsonSystem.PopulateDictionary(_items, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TBuilding> buildings
        {
            get => _buildings;
            set => _jsonSystem.PopulateDictionary(_buildings, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TInventory> inventories
        {
            get => _inventories;
            set => _jsonSystem.PopulateDictionary(_inventories, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TProgress> progress
        {
            get => _progress;
            set => _jsonSystem.PopulateDictionary(_progress, value);
        }

        /// <summary>
        /// Here Json.NET always makes a fresh dictionary from the JSON. How entries missing from it
        /// are treated is then up to PopulateDictionary, not Json.NET.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TQuest> quests
        {
            get => _quests;
            set => _jsonSystem.PopulateDictionary(_quests, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TQuestGroup> questsGroups
        {
            get => _questsGroups;
            set => _jsonSystem.PopulateDictionary(_questsGroups, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public Dictionary<string, TStatistics> statistics
        {
            get => _statistics;
            set => _jsonSystem.PopulateDictionary(_statistics, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TSale> sales
        {
            get => _sales;
            set => _jsonSystem.PopulateDictionary(_sales, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, TIncrementalSale> incrementalSales
        {
            get => _incrementalSales;
            set => _jsonSystem.PopulateDictionary(_incrementalSales, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, ChestDynamicModel> playerChests
        {
            get => _playerChests;
            set => _jsonSystem.PopulateDictionary(_playerChests, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, ChestDynamicModel> freeChests
        {
            get => _freeChests;
            set => _jsonSystem.PopulateDictionary(_freeChests, value);
        }

        /// <summary>
        /// The id of the player's main character.
        /// </summary>
        public string main_player_id;
        /// <summary>
        /// These three are null until loaded and after Clear. GetInbox, GetFriends and
        /// GetSuggestedFriends return them as they are, so callers can get null.
        /// </summary>
        public TInBox inbox;
        public TFriends friends;
        public TSuggestedFriends suggestedFriends;

        /// <summary>
        /// Live key views: changing the dictionary while enumerating one throws.
        /// </summary>
        [JsonIgnore] public IEnumerable<string> Players => _players.Keys;
        [JsonIgnore] public IEnumerable<string> Characters => _characters.Keys;
        [JsonIgnore] public IEnumerable<string> Items => _items.Keys;
        [JsonIgnore] public IEnumerable<string> Buildings => _buildings.Keys;
        [JsonIgnore] public IEnumerable<string> Inventories => _inventories.Keys;
        [JsonIgnore] public IEnumerable<string> Progress => _progress.Keys;
        [JsonIgnore] public IEnumerable<string> Quests => _quests.Keys;
        [JsonIgnore] public IEnumerable<string> QuestsGroups => _questsGroups.Keys;
        [JsonIgnore] public IEnumerable<string> Statistics => _statistics.Keys;
        [JsonIgnore] public IEnumerable<string> Sales => _sales.Keys;
        [JsonIgnore] public IEnumerable<string> IncrementalSales => _incrementalSales.Keys;
        [JsonIgnore] public IEnumerable<string> PlayerChests => _playerChests.Keys;
        [JsonIgnore] public IEnumerable<string> FreeChests => _freeChests.Keys;

        /// <summary>
        /// Every getter answers null for an unknown id.
        /// </summary>
        public PlayerDynamicModel GetPlayer(string id) => Get(_players, id);
        public CharacterDynamicModel GetCharacter(string id) => Get(_characters, id);
        public ItemDynamicModel GetItem(string id) => Get(_items, id);
        public BuildingDynamicModel GetBuilding(string id) => Get(_buildings, id);
        public InventoryDynamicModel GetInventory(string id) => Get(_inventories, id);
        public QuestDynamicModel GetQuest(string id) => Get(_quests, id);
        public QuestGroupDynamicModel GetQuestGroup(string id) => Get(_questsGroups, id);
        public StatisticsDynamicModel GetStatistic(string id) => Get(_statistics, id);
        public SaleDynamicModel GetSale(string id) => Get(_sales, id);
        public IncrementalSaleDynamicModel GetIncrementalSale(string id) => Get(_incrementalSales, id);
        public ChestDynamicModel GetPlayerChest(string id) => Get(_playerChests, id);
        public ChestDynamicModel GetFreeChest(string id) => Get(_freeChests, id);
        /// <summary>
        /// This scans every value. If several inventories share a template, it returns the first in
        /// the dictionary's enumeration order, which Dictionary does not define.
        /// </summary>
        public InventoryDynamicModel GetInventoryByTemplateId(string templateId) => _inventories.Values.FirstOrDefault(inventory => inventory.templateId == templateId);
        /// <summary>
        /// This scans every value in the same way, returning the first progress of the template or
        /// null.
        /// </summary>
        public ProgressDynamicModel GetProgressByTemplateId(string templateId) => _progress.Values.FirstOrDefault(progress => progress.templateId == templateId);

        /// <summary>
        /// 0 when the player has no progress of that template.
        /// </summary>
        public int GetProgressLevel(string templateId)
        {
            ProgressDynamicModel progress = GetProgressByTemplateId(templateId);
            return progress == null ? 0 : progress.currentLevel;
        }

        public InBoxModel GetInbox() => inbox;
        public FriendModel GetFriends() => friends;
        public SuggestedFriendsModel GetSuggestedFriends() => suggestedFriends;
        /// <summary>
        /// Null when no main id is set or when that id names no loaded character.
        /// </summary>
        public CharacterDynamicModel GetMainCharacter() => main_player_id == null ? null : GetCharacter(main_player_id);
        /// <summary>
        /// The array is a copy: later adds and removes do not show in it, but its models are the
        /// same objects.
        /// </summary>
        public BuildingDynamicModel[] GetBuildingsArray() => _buildings.Values.ToArray<BuildingDynamicModel>();

        /// <summary>
        /// The setters replace the entry of the id, and throw InvalidCastException for a model that
        /// is not of the game's type.
        /// </summary>
        public void SetPlayer(string id, PlayerDynamicModel player) => _players[id] = (TPlayer)player;
        public void SetCharacter(string id, CharacterDynamicModel character) => _characters[id] = (TCharacter)character;
        public void SetItem(string id, ItemDynamicModel item) => _items[id] = (TItem)item;
        public void SetBuilding(string id, BuildingDynamicModel building) => _buildings[id] = (TBuilding)building;
        public void SetInventory(string id, InventoryDynamicModel inventory) => _inventories[id] = (TInventory)inventory;
        public void SetProgress(string id, ProgressDynamicModel progress) => _progress[id] = (TProgress)progress;
        public void SetQuest(string id, QuestDynamicModel quest) => _quests[id] = (TQuest)quest;
        public void SetQuestsGroup(string id, QuestGroupDynamicModel questGroup) => _questsGroups[id] = (TQuestGroup)questGroup;
        public void SetStatistic(string id, StatisticsDynamicModel statistic) => _statistics[id] = (TStatistics)statistic;
        public void SetSale(string id, SaleDynamicModel sale) => _sales[id] = (TSale)sale;
        public void SetIncrementalSale(string id, IncrementalSaleDynamicModel sale) => _incrementalSales[id] = (TIncrementalSale)sale;
        /// <summary>
        /// Chests are stored without a cast because both chest dictionaries hold the base chest
        /// type.
        /// </summary>
        public void SetPlayerChest(string id, ChestDynamicModel chest) => _playerChests[id] = chest;
        public void SetFreeChest(string id, ChestDynamicModel chest) => _freeChests[id] = chest;

        /// <summary>
        /// Removing an unknown id does nothing, and a null id throws ArgumentNullException.
        /// </summary>
        public void RemovePlayer(string id) => _players.Remove(id);
        public void RemoveCharacter(string id) => _characters.Remove(id);
        public void RemoveItem(string id) => _items.Remove(id);
        public void RemoveBuilding(string id) => _buildings.Remove(id);
        public void RemoveInventory(string id) => _inventories.Remove(id);
        public void RemoveProgress(string id) => _progress.Remove(id);
        public void RemoveQuest(string id) => _quests.Remove(id);
        public void RemoveQuestsGroup(string id) => _questsGroups.Remove(id);
        public void RemoveStatistic(string id) => _statistics.Remove(id);
        public void RemoveSale(string id) => _sales.Remove(id);
        public void RemoveIncrementalSale(string id) => _incrementalSales.Remove(id);
        /// <summary>
        /// ChestSystem calls this once a held chest is opened, so that chest leaves playerChests.
        /// </summary>
        public void RemovePlayerChest(string id) => _playerChests.Remove(id);
        public void RemoveFreeChest(string id) => _freeChests.Remove(id);

        public int GetPlayerCount() => _players.Count;
        public int GetCharacterCount() => _characters.Count;
        public int GetItemCount() => _items.Count;
        public int GetBuildingCount() => _buildings.Count;
        public int GetInventoryCount() => _inventories.Count;
        public int GetProgressCount() => _progress.Count;
        public int GetQuestsCount() => _quests.Count;
        public int GetQuestsGroupsCount() => _questsGroups.Count;
        public int GetStatisticsCount() => _statistics.Count;
        public int GetSalesCount() => _sales.Count;
        public int GetIncrementalSalesCount() => _incrementalSales.Count;
        public int GetPlayerChestsCount() => _playerChests.Count;
        public int GetFreeChestsCount() => _freeChests.Count;

        /// <summary>
        /// Each getter serializes only its own dictionary, keyed by id, in the same shape as that
        /// dictionary's value in a full load.
        /// </summary>
        public string GetSerializedPlayerData() => _jsonSystem.SerializeObject(_players);
        public string GetSerializedCharacterData() => _jsonSystem.SerializeObject(_characters);
        public string GetSerializedItemsData() => _jsonSystem.SerializeObject(_items);
        public string GetSerializedBuildingsData() => _jsonSystem.SerializeObject(_buildings);
        public string GetSerializedInventoryData() => _jsonSystem.SerializeObject(_inventories);
        public string GetSerializedProgressData() => _jsonSystem.SerializeObject(_progress);
        public string GetSerializedQuestsData() => _jsonSystem.SerializeObject(_quests);
        public string GetSerializedQuestsGroupsData() => _jsonSystem.SerializeObject(_questsGroups);
        public string GetSerializedStatisticsData() => _jsonSystem.SerializeObject(_statistics);
        public string GetSerializedSalesData() => _jsonSystem.SerializeObject(_sales);
        public string GetSerializedIncrementalSalesData() => _jsonSystem.SerializeObject(_incrementalSales);
        public string GetSerializedPlayerChestData() => _jsonSystem.SerializeObject(_playerChests);
        public string GetSerializedFreeChestData() => _jsonSystem.SerializeObject(_freeChests);

        /// <summary>
        /// Writes the whole model to the player's save file.
        /// </summary>
        public void Save()
        {
            // Each call overwrites the same file under Application.persistentDataPath, so only the
            // latest save is kept.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "player_data.json"), _jsonSystem.SerializeObject(this));
        }

        public void Clear()
        {
            // The dictionaries are emptied in place rather than replaced. Key views and references
            // taken earlier stay tied to this model and now see nothing.
            _players.Clear();
            _characters.Clear();
            _items.Clear();
            _buildings.Clear();
            _inventories.Clear();
            _progress.Clear();
            _quests.Clear();
            _questsGroups.Clear();
            _statistics.Clear();
            _sales.Clear();
            _incrementalSales.Clear();
            _playerChests.Clear();
            _freeChests.Clear();
            // Resetting these fields makes GetMainCharacter, GetInbox and the friends getters
            // answer null until the next load.
            main_player_id = null;
            inbox = null;
            friends = null;
            suggestedFriends = null;
        }

        /// <summary>
        /// Unlike GameStaticModel's Get, this has no null guard. A null id throws
        /// ArgumentNullException from TryGetValue, while an unknown id gives default, which is null
        /// for every dictionary here.
        /// </summary>
        private static T Get<T>(Dictionary<string, T> models, string id)
        {
            T model;
            models.TryGetValue(id, out model);
            return model;
        }
    }
}
