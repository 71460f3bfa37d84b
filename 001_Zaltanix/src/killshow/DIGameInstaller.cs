/*
 * Zenject installer that wires the game's models into the container. One GameDynamicModel is
 * created with this installer and bound under the id "localplayer". It also supplies every
 * warehouse, and each warehouse is bound twice, as IWarehouse<T> and as its concrete class, so
 * both requests return the same object. Unnamed GameDynamicModel requests get fresh instances
 * instead. The static model, the season system and the ranking controller are single instances,
 * and the lobby settings come from the serialized field.
 */
using zaltanix.core;
using zaltanix.core.game;
using zaltanix.core.model.character;
using zaltanix.buildings;
using zaltanix.corebase;
using Zaltanix.Core.Game.Arenas;
using Zenject;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.Model.Progress;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Frameworks.Statistics;
using zaltanix.ranking;
using Zaltanix.Game.Scripts.Warehouses;
using Zaltanix.Game.Warehouses;

namespace zaltanix.killshow
{
    public class DIGameInstaller : MonoInstaller
    {
        /// <summary>
        /// Built when the installer component is created, so it exists before InstallBindings runs.
        /// Every warehouse binding below reads its fields, and FromInstance keeps the objects
        /// present at that moment, not any later replacement of those fields.
        /// </summary>
        private GameDynamicModel _gameDynamicModel = new GameDynamicModel();
        public LobbySettings lobbySettings;

        public override void InstallBindings()
        {
            // Dependency - Static Model
            Container.Bind<IGameStaticModel>()
                .To<GameStaticModel>()
                .AsSingle();

			// AsSingle on the same concrete type shares one instance, so this binding and the
			// IGameStaticModel one above hand out the same GameStaticModel.
			Container.Bind<GameStaticModel>()
				.AsSingle();
        
			// Dependency - Dynamic Model
			Container.Bind<GameDynamicModel>()
				.WithId("localplayer")
				.FromInstance(_gameDynamicModel)
				.AsCached();

			// Without an id or scope this binding is transient: a plain GameDynamicModel injection
			// gets a new object, not _gameDynamicModel, which only the "localplayer" id returns.
			Container.Bind<GameDynamicModel>();
			// Lets code create further dynamic models through GameDynamicModel.Factory, apart from
			// the local player's instance.
			Container.BindFactory<GameDynamicModel, GameDynamicModel.Factory>();
        
			//Redundant dependency, same as above
			Container.Bind<IGameDynamicModel>()
				.WithId("localplayer")
				.FromInstance(_gameDynamicModel)
				.AsCached();

			// Transient as well, so an unnamed IGameDynamicModel is a new GameDynamicModel on each
			// resolve.
			Container.Bind<IGameDynamicModel>()
				.To<GameDynamicModel>();

			//Character
			Container.Bind<CharacterFactory>()
				.AsSingle();
		
			// No scope, so each Character request creates a new CharacterModel.
			Container.Bind<Character>()
				.To<CharacterModel>();
		
			Container.Bind<ICharacterFactory<Character, zaltanix.core.model.character.CharacterStaticModel, zaltanix.core.model.character.CharacterDynamicModel>>()
				.To<CharacterFactory>();
        
			//Buildings
            Container.Bind<IWarehouse<Building>>()
                .FromInstance(_gameDynamicModel.buildingsWarehouse)
                .AsCached();  
        
            // The interface and concrete bindings share the one buildingsWarehouse instance; the
            // same pairing repeats for every warehouse below.
            Container.Bind<BuildingWarehouse>()
                .FromInstance(_gameDynamicModel.buildingsWarehouse)
                .AsCached();
        
            //Characters
            Container.Bind<IWarehouse<Character>>()
                .FromInstance(_gameDynamicModel.characterWarehouse)
                .AsCached();    
        
            Container.Bind<CharacterWarehouse>()
                .FromInstance(_gameDynamicModel.characterWarehouse)
                .AsCached();
        
            //Inventory
            Container.Bind<IWarehouse<Inventory>>()
                .FromInstance(_gameDynamicModel.inventoryWarehouse)
                .AsCached();    
        
            Container.Bind<InventoryWarehouse>()
                .FromInstance(_gameDynamicModel.inventoryWarehouse)
                .AsCached();
        
            //Items
            Container.Bind<IWarehouse<Item>>()
                .FromInstance(_gameDynamicModel.itemWarehouse)
                .AsCached();    
        
            Container.Bind<ItemWarehouse>()
                .FromInstance(_gameDynamicModel.itemWarehouse)
                .AsCached();
        
            //Arenas
            Container.Bind<IWarehouse<Arena>>()
                .FromInstance(_gameDynamicModel.arenasWarehouse)
                .AsCached();    
        
            Container.Bind<ArenasWarehouse>()
                .FromInstance(_gameDynamicModel.arenasWarehouse)
                .AsCached();
        
            //Seasons
            Container.Bind<IWarehouse<ISeason>>()
                .FromInstance(_gameDynamicModel.seasonsWarehouse)
                .AsCached();
        
            Container.Bind<SeasonsWarehouse>()
                .FromInstance(_gameDynamicModel.seasonsWarehouse)
                .AsCached();
        
            // Registers one SeasonSystem under its own type and every interface it implements, so
            // any of those requests reach the same object.
            Container.BindAllInterfacesAndSelf<SeasonSystem>()
                .To<SeasonSystem>()
                .AsSingle();
        
            //Cards
            Container.Bind<IWarehouse<CardModel>>()
            .FromInstance(_gameDynamicModel.cardWarehouse)
            .AsCached();

            Container.Bind<CardWarehouse>()
                .FromInstance(_gameDynamicModel.cardWarehouse)
                .AsCached();
        
            //Skills
            Container.Bind<IWarehouse<SkillModel>>()
                .FromInstance(_gameDynamicModel.skillWarehouse)
                .AsCached();

            Container.Bind<SkillWarehouse>()
                .FromInstance(_gameDynamicModel.skillWarehouse)
                .AsCached();
        
            //Chest
            Container.Bind<IWarehouse<ChestModel>>()
                .FromInstance(_gameDynamicModel.chestWarehouse)
                .AsCached();

            Container.Bind<ChestWarehouse>()
                .FromInstance(_gameDynamicModel.chestWarehouse)
                .AsCached();
        
            //Progress
            Container.Bind<IWarehouse<Progress>>()
                .FromInstance(_gameDynamicModel.progressWarehouse)
                .AsCached();

            Container.Bind<ProgressWarehouse>()
                .FromInstance(_gameDynamicModel.progressWarehouse)
                .AsCached();
        
            //Statistics
        
            Container.Bind<IWarehouse<Statistic>>()
                .FromInstance(_gameDynamicModel.statisticsWarehouse)
                .AsCached();

            Container.Bind<StatisticsWarehouse>()
                .FromInstance(_gameDynamicModel.statisticsWarehouse)
                .AsCached();
        
            //Incremental Flash Sale
            Container.Bind<IWarehouse<IncrementalFlashSaleModel>>()
                .FromInstance(_gameDynamicModel.incrementalFlashSalesWarehouse)
                .AsCached();

            Container.Bind<IncrementalFlashSalesWarehouse>()
                .FromInstance(_gameDynamicModel.incrementalFlashSalesWarehouse)
                .AsCached();
		
            // FromResolve forwards IRankingController to the PlayerRankingController binding
            // below, so both types yield that one instance.
            Container.Bind<IRankingController>()
                .To<PlayerRankingController>()
                .FromResolve();

            // NonLazy makes the container build the controller at start-up even if nothing injects
            // it.
            Container.Bind<PlayerRankingController>()
                .AsSingle()
                .NonLazy();
        
            // Exposes the Inspector-assigned lobbySettings field; whatever object is set there
            // when the bindings install is what consumers get.
            Container.Bind<LobbySettings>().FromInstance(lobbySettings).AsCached();
        }
    }
}
