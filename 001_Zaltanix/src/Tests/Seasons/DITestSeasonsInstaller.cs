/*
 * Zenject installer and model subclasses for season tests. CustomGameStaticModel adds season and
 * season-reward tables to the game static model. The installer binds one shared message bus, the
 * local player's dynamic model under the id localplayer, this static model, the season and reward
 * factories, their warehouses and the season system.
 */
using System.Collections.Generic;
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Game;
using Zaltanix.Game.Scripts.Warehouses;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Tests.Seasons
{
    public class CustomGameStaticModel : GameStaticModel
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft serialize and populate this private dictionary along with
        /// the rest of the static model.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        Dictionary<string, CustomSeasonStaticModel> _seasons = new Dictionary<string, CustomSeasonStaticModel>();
        public IEnumerable<string> Seasons => _seasons.Keys;
        
        [Newtonsoft.Json.JsonProperty]
        Dictionary<string, SeasonRewardStaticModel> _seasonRewards = new Dictionary<string, SeasonRewardStaticModel>();
        public IEnumerable<string> SeasonRewards => _seasonRewards.Keys;
        
        /// <summary>
        /// Returns null for an unknown id instead of throwing, because TryGetValue leaves the out
        /// value at its default; GetSeasonReward works the same way.
        /// </summary>
        public CustomSeasonStaticModel GetSeason( string id )
        {
            _seasons.TryGetValue(id, out var season);
            return season;
        }

        public SeasonRewardStaticModel GetSeasonReward( string id )
        {
            _seasonRewards.TryGetValue( id, out SeasonRewardStaticModel seasonReward);
            return seasonReward;
        }
    }

    public class CustomSeasonStaticModel : SeasonStaticModel
    {
        
    }

    public class CustomSeason : Season
    {
        
    }
    
    public class DITestSeasonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IMessageBus>().To<MessageBus>().AsSingle();
            // WithId means consumers must ask for it with the id localplayer; AsSingle gives every
            // consumer the same instance.
            Container.BindAllInterfacesAndSelf<GameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();
            Container.BindAllInterfacesAndSelf<CustomGameStaticModel>().To<CustomGameStaticModel>().AsSingle();
            // The season factory creates plain Season objects.
            Container.BindFactory<ISeason, SeasonFactory>().To<Season>();
            Container.BindFactory<ISeasonReward, SeasonRewardFactory>().To<SeasonReward>();
            Container.BindAllInterfacesAndSelf<SeasonRewardsWarehouse>().To<SeasonRewardsWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<SeasonsWarehouse>().To<SeasonsWarehouse>().AsSingle();
            Container.BindAllInterfacesAndSelf<SeasonSystem>().To<SeasonSystem>().AsSingle();
        }
    }
}
