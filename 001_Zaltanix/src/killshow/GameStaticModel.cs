/*
 * Holds the game's template data, with one dictionary per kind of template keyed by template id.
 * It also offers lookups that return null for unknown ids instead of throwing. The JsonProperty
 * and JsonIgnore attributes control which members Json.NET binds, so the key views stay out of the
 * data. A few methods go beyond lookup: a random bot, the arena whose elo range holds a rating, an
 * arena's position, a lobby chosen by mode, and a character chosen by ui order with wrap-around.
 * GameDynamicModel reads these templates through templateId when it builds its runtime objects.
 */
using Zaltanix.Core.Game.Base.Model.FlashSales;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Seasons;
using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;
using zaltanix.killshow.api.static_data.model;
using zaltanix.resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace zaltanix.killshow
{
    public class GameStaticModel : zaltanix.corebase.GameStaticModel<
        InAppStaticModel,
        InGameStaticModel,
        ResourceStaticModel,
        CharacterStaticModel,
        LevelingStaticModel,
        ItemStaticModel,
        zaltanix.buildings.BuildingStaticModel,
        InventoryStaticModel,
        ConfigurationStaticModel,
        GachaSpinStaticModel,
        BundleModel,
        ArenaStaticModel,
        QuestStaticModel,
        QuestGroupStaticModel>
    {
        public Dictionary<string, ObstacleStaticModel> obstacles = new Dictionary<string, ObstacleStaticModel>();
        public Dictionary<string, CardStaticModel> arsenal = new Dictionary<string, CardStaticModel>();
        public Dictionary<string, SkillStaticModel> skills = new Dictionary<string, SkillStaticModel>();
        public Dictionary<string, MatchmakingStaticModel> matchmaking = new Dictionary<string, MatchmakingStaticModel>();
        public Dictionary<string, DeathAreaStaticModel> deathArea = new Dictionary<string, DeathAreaStaticModel>();
        public Dictionary<string, SupplyDropStaticModel> supplyDrops = new Dictionary<string, SupplyDropStaticModel>();
        public Dictionary<string, GameModeStaticModel> gameModes = new Dictionary<string, GameModeStaticModel>();
        public Dictionary<string, BotStaticModel> bots = new Dictionary<string, BotStaticModel>();
        public Dictionary<string, SkinStaticModel> skins = new Dictionary<string, SkinStaticModel>();
        public Dictionary<string, SeasonStaticModel> seasons = new Dictionary<string, SeasonStaticModel>();

        /// <summary>
        /// Bound from JSON under the private field name arenaSeasonInfo and exposed to code as
        /// seasonRewards. Assigning seasonRewards replaces the dictionary outright.
        /// </summary>
        [JsonProperty] private Dictionary<string, SeasonRewardStaticModel> arenaSeasonInfo = new Dictionary<string, SeasonRewardStaticModel>();
        public Dictionary<string, SeasonRewardStaticModel> seasonRewards { get => arenaSeasonInfo; set => arenaSeasonInfo = value; }
        public Dictionary<string, LobbyStaticModel> lobbies = new Dictionary<string, LobbyStaticModel>();
        public Dictionary<string, GachaViewStaticModel> gachaViews = new Dictionary<string, GachaViewStaticModel>();
        public Dictionary<string, PowerUpStaticModel> powerUps = new Dictionary<string, PowerUpStaticModel>();
        public Dictionary<string, KillshowSaleInfoStaticModel> salesInfo = new Dictionary<string, KillshowSaleInfoStaticModel>();
        public Dictionary<string, IncrementalFlashSaleStaticModel> incrementalFlashSales = new Dictionary<string, IncrementalFlashSaleStaticModel>();
        public Dictionary<string, CharacterInGameStaticModel> characterInGame = new Dictionary<string, CharacterInGameStaticModel>();

        [JsonIgnore] public IEnumerable<string> Obstacles => obstacles.Keys;
        /// <summary>
        /// Unlike the other key views, this builds a new List on every call, so changes to arsenal
        /// after the call do not show in the returned list.
        /// </summary>
        [JsonIgnore] public List<string> Arsenal => arsenal.Keys.ToList();
        [JsonIgnore] public IEnumerable<string> Skills => skills.Keys;
        [JsonIgnore] public IEnumerable<string> Matchmaking => matchmaking.Keys;
        [JsonIgnore] public IEnumerable<string> DeathArea => deathArea.Keys;
        [JsonIgnore] public IEnumerable<string> SupplyDrops => supplyDrops.Keys;
        [JsonIgnore] public IEnumerable<string> GameModes => gameModes.Keys;
        [JsonIgnore] public IEnumerable<string> Bots => bots.Keys;
        [JsonIgnore] public IEnumerable<string> Skins => skins.Keys;
        [JsonIgnore] public IEnumerable<string> Seasons => seasons.Keys;
        [JsonIgnore] public IEnumerable<string> SeasonRewards => seasonRewards.Keys;
        [JsonIgnore] public IEnumerable<string> Lobbies => lobbies.Keys;
        [JsonIgnore] public IEnumerable<string> GachaViews => gachaViews.Keys;
        [JsonIgnore] public IEnumerable<string> PowerUps => powerUps.Keys;
        [JsonIgnore] public IEnumerable<string> SalesInfo => salesInfo.Keys;
        [JsonIgnore] public IEnumerable<string> IncrementalFlashSales => incrementalFlashSales.Keys;
        [JsonIgnore] public IEnumerable<string> CharacterInGame => characterInGame.Keys;

        public ObstacleStaticModel GetObstacle(string templateId)
        {
            obstacles.TryGetValue(templateId, out ObstacleStaticModel obstacle);
            return obstacle;
        }

        public CardStaticModel GetArsenalCard(string templateId)
        {
            arsenal.TryGetValue(templateId, out CardStaticModel arsenalCard);
            return arsenalCard;
        }

        public SkillStaticModel GetSkill(string templateId)
        {
            skills.TryGetValue(templateId, out SkillStaticModel skill);
            return skill;
        }

        public MatchmakingStaticModel GetMatchmaking(string templateId)
        {
            matchmaking.TryGetValue(templateId, out MatchmakingStaticModel matchmakingModel);
            return matchmakingModel;
        }

        public DeathAreaStaticModel GetDeathArea(string templateId)
        {
            deathArea.TryGetValue(templateId, out DeathAreaStaticModel deathAreaModel);
            return deathAreaModel;
        }

        public SupplyDropStaticModel GetSupplyDrop(string templateId)
        {
            supplyDrops.TryGetValue(templateId, out SupplyDropStaticModel supplyDrop);
            return supplyDrop;
        }

        public GameModeStaticModel GetGameMode(string templateId)
        {
            gameModes.TryGetValue(templateId, out GameModeStaticModel gameMode);
            return gameMode;
        }

        public BotStaticModel GetBot(string templateId)
        {
            bots.TryGetValue(templateId, out BotStaticModel bot);
            return bot;
        }

        /// <summary>
        /// Cache filled from bots on the first GetRandomBot call. It is filled again only while it
        /// is empty, so bots added after that call are not picked.
        /// </summary>
        private List<BotStaticModel> _botsList = new List<BotStaticModel>();

        public BotStaticModel GetRandomBot()
        {
            if (_botsList.Count == 0)
            {
                _botsList = bots.Values.ToList();
            }

            // The int overload of Random.Range excludes the upper bound, so the index runs from 0
            // to Count - 1. With 4 bots, each of indexes 0 to 3 can come up.
            int botIndex = UnityEngine.Random.Range(0, _botsList.Count);
            return _botsList[botIndex];
        }

        public SkinStaticModel GetSkin(string templateId)
        {
            skins.TryGetValue(templateId, out SkinStaticModel skin);
            return skin;
        }

        /// <summary>
        /// Walks Arenas in order and returns the first arena whose inclusive min_elo to max_elo
        /// range holds elo. With ranges 0–999 and 1000–1999, 1000 picks the second. Where ranges
        /// overlap, the earlier arena wins. Returns null when no range matches.
        /// </summary>
        public ArenaStaticModel GetArenaByElo(int elo)
        {
            foreach (string idArena in Arenas)
            {
                ArenaStaticModel arena = arenas[idArena];
                if (elo >= arena.min_elo && elo <= arena.max_elo)
                {
                    return arena;
                }
            }
            return null;
        }

        /// <summary>
        /// Gives the arena's position in Arenas order by comparing ids. When the id is not found,
        /// the loop ends and the arena count is returned, so with 3 arenas an unknown id gives 3,
        /// one past the last valid index.
        /// </summary>
        public int GetArenaIndex(ArenaStaticModel arenaStaticModel)
        {
            int index = 0;
            foreach (string idArena in Arenas)
            {
                if (arenaStaticModel.id == idArena)
                {
                    return index;
                }
                index++;
            }
            return index;
        }

        public SeasonStaticModel GetSeason(string id)
        {
            seasons.TryGetValue(id, out SeasonStaticModel season);
            return season;
        }

        public SeasonRewardStaticModel GetSeasonReward(string id)
        {
            seasonRewards.TryGetValue(id, out SeasonRewardStaticModel season);
            return season;
        }

        public LobbyStaticModel GetLobby(string id)
        {
            lobbies.TryGetValue(id, out LobbyStaticModel lobby);
            return lobby;
        }

        /// <summary>
        /// Picks the lobby keyed "test" or "default". Returns null if that key is missing.
        /// </summary>
        public LobbyStaticModel GetLobby(bool isTestMode)
        {
            if (isTestMode)
            {
                return GetLobby("test");
            }
            return GetLobby("default");
        }

        public GachaViewStaticModel GetGachaView(string id)
        {
            gachaViews.TryGetValue(id, out GachaViewStaticModel gachaView);
            return gachaView;
        }

        public PowerUpStaticModel GetPowerUp(string templateId)
        {
            powerUps.TryGetValue(templateId, out PowerUpStaticModel powerUp);
            return powerUp;
        }

        public BundleModel GetBundle(string templateId)
        {
            bundles.TryGetValue(templateId, out BundleModel bundle);
            return bundle;
        }

        public KillshowSaleInfoStaticModel GetSaleInfo(string templateId)
        {
            salesInfo.TryGetValue(templateId, out KillshowSaleInfoStaticModel info);
            return info;
        }
        
        public IncrementalFlashSaleStaticModel GetIncrementalFlashSale(string templateId)
        {
            incrementalFlashSales.TryGetValue(templateId, out IncrementalFlashSaleStaticModel sale);
            return sale;
        }

        public CharacterInGameStaticModel GetCharacterInGame(string templateId)
        {
            characterInGame.TryGetValue(templateId, out CharacterInGameStaticModel character);
            return character;
        }

        /// <summary>
        /// Returns the first template with this rarity in dictionary enumeration order, or null if
        /// none matches. Which of several matches comes back depends on that order.
        /// </summary>
        public CharacterInGameStaticModel GetCharacterInGameByRarity(int rarity)
        {
            foreach(KeyValuePair<string, CharacterInGameStaticModel> cSM in characterInGame)
            {
                CharacterInGameStaticModel character = cSM.Value as CharacterInGameStaticModel;
                if (character.rarity == rarity)
                {
                    return character;
                }
            }

            return null;
        }

        public CharacterStaticModel GetCharacterByUiOrder(int uiOrder)
        {
            // Valid ui orders run from 0 to characters.Count - 2. With 6 characters that is 0 to
            // 4.
            int size = characters.Count - 2;

            // adjust input if needed
            if (uiOrder < 0)
            {
                // Wraps around both ways. Below 0 goes to the last valid order, so -1 becomes 4
                // with 6 characters. Above the range goes back to 0, so 5 becomes 0.
                uiOrder = size;
            }
            else
            {
                if (uiOrder > size)
                {
                    uiOrder = 0;
                }
            }

            // Returns the first character whose ui_order equals the adjusted value, or null when
            // none has it.
            foreach (KeyValuePair<string, CharacterStaticModel> cSM in characters)
            {
                CharacterStaticModel character = cSM.Value as CharacterStaticModel;
                if (character.ui_order == uiOrder)
                {
                    return character;
                }
            }

            return null;
        }
    }
}
