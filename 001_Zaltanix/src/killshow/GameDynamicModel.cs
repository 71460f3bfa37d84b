/*
 * Holds the player's changing game data and turns it into runtime objects. Skills, arsenal cards
 * and incremental flash sales are kept in dictionaries on top of the base class. The Init methods
 * pair each dynamic entry with its template from GameStaticModel, looked up by templateId, and
 * register the result in a warehouse. Init must run after Zenject injection, because those methods
 * read the injected static model, container and factories. Init empties every warehouse and then
 * calls RefreshWarehouses. RefreshWarehouses can run again later to add objects for new ids while
 * keeping the ones already registered.
 */
using zaltanix.buildings;
using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Inbox;
using Zaltanix.Core.Game.Base.Model.IncrementalSales;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Game.Scripts.Warehouses;
using Zaltanix.Game.Warehouses;
using zaltanix.core.model.character;
using zaltanix.coreserver.friends;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class GameDynamicModel : zaltanix.corebase.GameDynamicModel<
        PlayerDynamicModel, CharacterDynamicModel, ItemDynamicModel, BuildingDynamicModel,
        InventoryDynamicModel,
        ProgressDynamicModel,
        QuestDynamicModel,
        QuestGroupDynamicModel,
        StatisticsDynamicModel,
        InBoxModel,
        SaleDynamicModel,
        IncrementalSaleDynamicModel,
        FriendModel, SuggestedFriendsModel>
    {
        public float mmAverageWaitTime;

        /// <summary>
        /// Injected by Zenject, so these are null until injection is done. The Init methods depend
        /// on all four.
        /// </summary>
        [Inject] private DiContainer _zenject;
        [Inject] private GameStaticModel _gameStaticModel;
        [Inject] private CharacterFactory _characterFactory;
        [Inject] private ChestFactory _chestFactory;

        /// <summary>
        /// These back the skills, cards and incrementalFlashSales properties. Lookups on missing
        /// keys go through TryGetValue, so they return null instead of throwing.
        /// </summary>
        protected Dictionary<string, SkillDynamicModel> _skills = new Dictionary<string, SkillDynamicModel>();
        protected Dictionary<string, CardDynamicModel> _arsenal = new Dictionary<string, CardDynamicModel>();
        protected Dictionary<int, IncrementalFlashSaleDynamicModel> _incrementalFlashSales = new Dictionary<int, IncrementalFlashSaleDynamicModel>();

        /// <summary>
        /// Each warehouse is created once for the model's lifetime. Init clears them instead of
        /// replacing them, so the getters below keep returning the same instances.
        /// </summary>
        private BuildingWarehouse _buildingsWarehouse = new BuildingWarehouse();
        private ItemWarehouse _itemWarehouse = new ItemWarehouse();
        private InventoryWarehouse _inventoryWarehouse = new InventoryWarehouse();
        private CharacterWarehouse _characterWarehouse = new CharacterWarehouse();
        private SkillWarehouse _skillWarehouse = new SkillWarehouse();
        private CardWarehouse _cardWarehouse = new CardWarehouse();
        private ChestWarehouse _chestWarehouse = new ChestWarehouse();
        private ArenasWarehouse _arenasWarehouse = new ArenasWarehouse();
        private SeasonsWarehouse _seasonsWarehouse = new SeasonsWarehouse();
        private IncrementalFlashSalesWarehouse _incrementalFlashSalesWarehouse = new IncrementalFlashSalesWarehouse();
        private Zaltanix.Game.Warehouses.ProgressWarehouse _progressWarehouse = new Zaltanix.Game.Warehouses.ProgressWarehouse();
        private Zaltanix.Game.Warehouses.StatisticsWarehouse _statisticsWarehouse = new Zaltanix.Game.Warehouses.StatisticsWarehouse();

        public BuildingWarehouse buildingsWarehouse => _buildingsWarehouse;

        public ItemWarehouse itemWarehouse => _itemWarehouse;
        public InventoryWarehouse inventoryWarehouse => _inventoryWarehouse;
        public CharacterWarehouse characterWarehouse => _characterWarehouse;
        public SkillWarehouse skillWarehouse => _skillWarehouse;
        public CardWarehouse cardWarehouse => _cardWarehouse;
        public ChestWarehouse chestWarehouse => _chestWarehouse;
        public ProgressWarehouse progressWarehouse => _progressWarehouse;
        public StatisticsWarehouse statisticsWarehouse => _statisticsWarehouse;
        public ArenasWarehouse arenasWarehouse => _arenasWarehouse;
        public SeasonsWarehouse seasonsWarehouse => _seasonsWarehouse;
        public IncrementalFlashSalesWarehouse incrementalFlashSalesWarehouse => _incrementalFlashSalesWarehouse;

        /// <summary>
        /// With ObjectCreationHandling.Reuse, Json.NET fills the existing dictionary rather than
        /// building a new one. The setter likewise hands incoming data to PopulateDictionary
        /// together with _skills instead of swapping the field, so _skills stays the same object
        /// that other code holds.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, SkillDynamicModel> skills
        {
            get => _skills;
            set => _jsonSystem.PopulateDictionary(_skills, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<string, CardDynamicModel> cards
        {
            get => _arsenal;
            set => _jsonSystem.PopulateDictionary(_arsenal, value);
        }

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Reuse)]
        public Dictionary<int, IncrementalFlashSaleDynamicModel> incrementalFlashSales
        {
            get => _incrementalFlashSales;
            set => _jsonSystem.PopulateDictionary(_incrementalFlashSales, value);
        }

        /// <summary>
        /// Key views used by the Init methods to walk the ids. They are read-only and change as the
        /// dictionaries change.
        /// </summary>
        public IEnumerable<string> Skills => skills.Keys;
        public IEnumerable<string> Cards => cards.Keys;
        public IEnumerable<int> IncrementalFlashSales => incrementalFlashSales.Keys;

        /// <summary>
        /// Returns null for an unknown id. A null id throws, as Dictionary lookups do.
        /// </summary>
        public SkillDynamicModel GetSkill(string id)
        {
            skills.TryGetValue(id, out SkillDynamicModel skill);
            return skill;
        }

        /// <summary>
        /// Returns the first item in Items order whose templateId matches, or null if none matches.
        /// When several entries share a template, any later ones are not reached.
        /// </summary>
        public ItemDynamicModel GetItemByTemplateId(string templateId)
        {
            foreach (var itemId in Items)
            {
                ItemDynamicModel item = items[itemId];

                if (item.templateId == templateId)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Adds up quantity over every entry with this template, so entries of 3 and 4 give 7.
        /// Returns 0 when nothing matches.
        /// </summary>
        public int GetItemQuantity(string templateId)
        {
            int quantity = 0;
            foreach (var itemId in Items)
            {
                ItemDynamicModel item = items[itemId];

                if (item.templateId == templateId)
                {
                    quantity += item.quantity;
                }
            }

            return quantity;
        }

        public void SetSkill(string id, SkillDynamicModel skill)
        {
            skills[id] = skill;
        }

        public void RemoveSkill(string id)
        {
            skills.Remove(id);
        }

        public void RemoveItemQuantity(string templateId, int amount)
        {
            // Takes units from the matching entries in order, and removes an entry once it holds
            // none. With amount 2 and entries of this template holding 5 each, the first entry
            // keeps 3. With fewer units than amount, all matches go. Amount 0 removes nothing.
            int _amount = 0;
            // Emptied entries are collected here and removed only after the loop, so the set of
            // items is not changed while the foreach walks Items.
            List<string> _itemsToRemove = new List<string>();
            foreach (var itemId in Items)
            {
                // Stops scanning once the requested amount has been taken, so later entries keep
                // their full quantity.
                if (_amount == amount) break;
                ItemDynamicModel item = items[itemId];
                if (item.templateId == templateId)
                {
                    // Takes no more than this entry holds and no more than is still owed. With
                    // amount 5 and 2 already taken, an entry of 10 gives up 3 and keeps 7.
                    int taken = Mathf.Min(item.quantity, amount - _amount);
                    item.quantity -= taken;
                    if (item.quantity == 0) _itemsToRemove.Add(item.id);
                    _amount += taken;
                }
            }

            for(int i = 0; i < _itemsToRemove.Count; i++)
            {
                RemoveItem(_itemsToRemove[i]);
            }

        }

        public int GetSkillCount()
        {
            return skills.Count;
        }

        public string GetSerializedSkillsData()
        {
            return _jsonSystem.SerializeObject(skills);
        }

        /// <summary>
        /// Reads the cards property, which is the _arsenal dictionary. Returns null when the id is
        /// absent.
        /// </summary>
        public CardDynamicModel GetArsenalCard(string id)
        {
            cards.TryGetValue(id, out CardDynamicModel weapon);
            return weapon;
        }

        public void SetArsenalCard(string id, CardDynamicModel card)
        {
            cards[id] = card;
        }

        public void RemoveArsenalCard(string id)
        {
            cards.Remove(id);
        }

        public int GetArsenalCardCount()
        {
            return cards.Count;
        }

        public string GetSerializedArsenalCardsData()
        {
            return _jsonSystem.SerializeObject(cards);
        }

        /// <summary>
        /// Sales are keyed by int, unlike skills and cards. InitIncrementalFlashSales turns the key
        /// into a string for its warehouse.
        /// </summary>
        public IncrementalFlashSaleDynamicModel GetIncrementalFlashSale(int id)
        {
            incrementalFlashSales.TryGetValue(id, out IncrementalFlashSaleDynamicModel sale);
            return sale;
        }

        public void SetIncrementalFlashSale(int id, IncrementalFlashSaleDynamicModel sale)
        {
            incrementalFlashSales[id] = sale;
        }

        public void RemoveIncrementalFlashSale(int id)
        {
            incrementalFlashSales.Remove(id);
        }

        public int GetIncrementalFlashSaleCount()
        {
            return incrementalFlashSales.Count;
        }

        public string GetSerializedIncrementalFlashSalesData()
        {
            return _jsonSystem.SerializeObject(incrementalFlashSales);
        }

        /// <summary>
        /// Gives the character warehouse the card warehouse first, then empties all twelve
        /// warehouses and rebuilds them from the current data. Every runtime object from an earlier
        /// run is dropped from the warehouses.
        /// </summary>
        public void Init()
        {
            _characterWarehouse.cardWarehouse = _cardWarehouse;

            _buildingsWarehouse.Clear();
            _characterWarehouse.Clear();
            _inventoryWarehouse.Clear();
            _itemWarehouse.Clear();
            _skillWarehouse.Clear();
            _cardWarehouse.Clear();
            _chestWarehouse.Clear();
            _progressWarehouse.Clear();
            _statisticsWarehouse.Clear();
            _arenasWarehouse.Clear();
            _seasonsWarehouse.Clear();
            _incrementalFlashSalesWarehouse.Clear();

            RefreshWarehouses();
        }

        /// <summary>
        /// The order matters. Items are registered before inventories, so the item warehouse handed
        /// to each inventory already holds this pass's items. Skills and cards come before
        /// characters, whose warehouse was given the card warehouse in Init. Each step skips ids it
        /// already holds, except incremental flash sales, which refresh the objects they already
        /// have.
        /// </summary>
        public void RefreshWarehouses()
        {
            InitBuildings();
            InitItems();
            InitInventories();
            InitSkills();
            InitArsenalCards();
            InitCharacters();
            InitChests();
            InitProgresses();
            InitStatistics();
            InitArenas();
            InitSeasons();
            InitIncrementalFlashSales();
        }

        /// <summary>
        /// Shared pattern: for each building id not yet in the warehouse, take its dynamic model,
        /// find the template by templateId, get a Building from the container, Init it with both
        /// models, and register it under the id. ResolvePending runs once after the loop.
        /// </summary>
        protected void InitBuildings()
        {
            foreach (string itemId in Buildings)
            {
                if(_buildingsWarehouse.Find(itemId) == null)
                {
                    BuildingDynamicModel buildingDM = GetBuilding(itemId);
                    BuildingStaticModel buildingSM = _gameStaticModel.GetBuilding(buildingDM.templateId);
                    Building building = _zenject.Resolve<Building>();
                    building.Init(buildingSM, buildingDM);
                    _buildingsWarehouse.Register(itemId, building);
                }
            }
            _buildingsWarehouse.ResolvePending();
        }

        protected void InitItems()
        {
            foreach (string itemId in Items)
            {
                if (_itemWarehouse.Find(itemId) == null)
                {
                    ItemDynamicModel itemDM = GetItem(itemId);
                    // The static model's GetItem result is cast to the game's ItemStaticModel. A
                    // template of another type would throw here.
                    ItemStaticModel itemSM = (ItemStaticModel)_gameStaticModel.GetItem(itemDM.templateId);
                    zaltanix.corebase.Item item = _zenject.Resolve<zaltanix.corebase.Item>();
                    item.Init(itemSM, itemDM);
                    _itemWarehouse.Register(itemId, item);
                }
            }
            _itemWarehouse.ResolvePending();
        }

        protected void InitInventories()
        {
            foreach (string inventoryId in Inventories)
            {
                if (_inventoryWarehouse.Find(inventoryId) == null)
                {
                    InventoryDynamicModel inventoryDM = GetInventory(inventoryId);
                    InventoryStaticModel inventorySM = _gameStaticModel.GetInventory(inventoryDM.templateId);
                    Inventory inventory = _zenject.Resolve<Inventory>();
                    // Besides both models, each inventory gets the item warehouse and this dynamic
                    // model.
                    inventory.Init(inventorySM, inventoryDM, _itemWarehouse, this);
                    _inventoryWarehouse.Register(inventoryId, inventory);
                }
            }
            _inventoryWarehouse.ResolvePending();
        }

        protected void InitCharacters()
        {
            foreach (var characterId in Characters)
            {
                if (_characterWarehouse.Find(characterId) == null)
                {
                    var characterDM = GetCharacter(characterId);
                    var characterSM = _gameStaticModel.GetCharacter(characterDM.templateId);
                    // Characters are built by the injected factory instead of being resolved from
                    // the container directly.
                    var character = _characterFactory.Create(characterSM, characterDM);
                    _characterWarehouse.Register(characterId, character);
                }
            }
            _characterWarehouse.ResolvePending();
        }

        protected void InitSkills()
        {
            foreach (string skillId in Skills)
            {
                if (_skillWarehouse.Find(skillId) == null)
                {
                    SkillDynamicModel skillDM = GetSkill(skillId);
                    SkillStaticModel skillSM = _gameStaticModel.GetSkill(skillDM.templateId);
                    // Skill and card models are built with new, not through Zenject, so they get
                    // no injection.
                    SkillModel skill = new SkillModel(skillSM, skillDM);
                    _skillWarehouse.Register(skillId, skill);
                }
            }
            _skillWarehouse.ResolvePending();
        }

        protected void InitArsenalCards()
        {
            foreach (string cardId in Cards)
            {
                if (_cardWarehouse.Find(cardId) == null)
                {
                    CardDynamicModel cardDM = GetArsenalCard(cardId);
                    CardStaticModel cardSM = _gameStaticModel.GetArsenalCard(cardDM.templateId);
                    CardModel card = new CardModel(cardSM, cardDM);
                    _cardWarehouse.Register(cardId, card);
                }
            }
            _cardWarehouse.ResolvePending();
        }

        /// <summary>
        /// Player chests and free chests share one warehouse. Both loops skip an id when its
        /// dynamic model or its template cannot be found, so chests with missing data are left out
        /// with no error.
        /// </summary>
        protected void InitChests()
        {
            foreach (var playerChestDM in PlayerChests)
            {
                if (_chestWarehouse.Find(playerChestDM) == null)
                {
                    var chestDM = GetPlayerChest(playerChestDM);

                    if (chestDM == null)
                    {
                        continue;
                    }

                    var chestSM = _gameStaticModel.GetChest(chestDM.templateId);
                    if (chestSM == null)
                    {
                        continue;
                    }
                    var chest = _chestFactory.Create();
                    chest.Init(chestDM, chestSM);
                    // Registered under the dynamic model's own id, not the key used in the Find
                    // check above.
                    _chestWarehouse.Register(chestDM.id, chest);
                }
            }

            foreach (var freeChestDM in FreeChests)
            {
                if (_chestWarehouse.Find(freeChestDM) == null)
                {
                    var chestDM = GetFreeChest(freeChestDM);

                    if (chestDM == null)
                    {
                        continue;
                    }

                    var chestSM = _gameStaticModel.GetChest(chestDM.templateId);
                    if (chestSM == null)
                    {
                        continue;
                    }
                    var chest = _chestFactory.Create();
                    chest.Init(chestDM, chestSM);
                    _chestWarehouse.Register(chestDM.id, chest);
                }
            }

            _chestWarehouse.ResolvePending();
        }

        /// <summary>
        /// Built from the base class's _progress map. Each entry's value goes straight into a new
        /// Progress, under the same key.
        /// </summary>
        protected void InitProgresses()
        {
            foreach (var item in _progress)
            {
                if (_progressWarehouse.Find(item.Key) == null)
                {
                    Zaltanix.Core.Game.Base.Model.Progress.Progress progress = new Zaltanix.Core.Game.Base.Model.Progress.Progress(item.Value);
                    _progressWarehouse.Register(item.Key, progress);
                }
            }
        }
        protected void InitStatistics()
        {
            foreach (var item in _statistics)
            {
                if (_statisticsWarehouse.Find(item.Key) == null)
                {
                    Zaltanix.Frameworks.Statistics.Statistic statistics = new Zaltanix.Frameworks.Statistics.Statistic(item.Value);
                    _statisticsWarehouse.Register(item.Key, statistics);
                }
            }
        }

        /// <summary>
        /// Arenas and seasons come from static data alone, so every arena and season template gets
        /// a model whatever the player's data holds.
        /// </summary>
        protected void InitArenas()
        {
            foreach (System.Collections.Generic.KeyValuePair<string, ArenaStaticModel> item in _gameStaticModel.arenas)
            {
                if (_arenasWarehouse.Find(item.Key) == null)
                {
                    ArenaModel arenaModel = new ArenaModel(item.Value);

                    _arenasWarehouse.Register(item.Key, arenaModel);
                }
            }
        }

        protected void InitSeasons()
        {
            foreach (System.Collections.Generic.KeyValuePair<string, Zaltanix.Core.Game.Base.Model.Seasons.SeasonStaticModel> item in _gameStaticModel.seasons)
            {
                if (_seasonsWarehouse.Find(item.Key) == null)
                {
                    Zaltanix.Core.Game.Base.Model.Seasons.Season season = new Zaltanix.Core.Game.Base.Model.Seasons.Season();

                    // Each season is created empty and then tied to its template.
                    season.AssociateWith(item.Value);

                    _seasonsWarehouse.Register(item.Key, season);
                }
            }
        }
        
        /// <summary>
        /// Unlike the other Init methods, an existing model is not skipped. It is re-initialised
        /// with the current static and dynamic data, so changed sale data reaches it on each
        /// refresh.
        /// </summary>
        protected void InitIncrementalFlashSales()
        {
            foreach (var key in IncrementalFlashSales)
            {
                var dm = GetIncrementalFlashSale(key);
                var sm = _gameStaticModel.GetIncrementalFlashSale(dm.templateId);
                // The warehouse is keyed by string, so int key 7 is stored and found as "7".
                var id = key.ToString();
                var model = _incrementalFlashSalesWarehouse.Find(id);
                
                if (model == null)
                {
                    model = new IncrementalFlashSaleModel(sm, dm);
                    _incrementalFlashSalesWarehouse.Register(id, model);
                    continue;
                }
                
                model.Init(sm, dm);
            }
            _incrementalFlashSalesWarehouse.ResolvePending();
        }

        /// <summary>
        /// Zenject factory type, used to create GameDynamicModel instances that receive the
        /// [Inject] fields above.
        /// </summary>
        public class Factory : Factory<GameDynamicModel>
        {
        }
    }
}
