/*
 * Integration test that registers a user through a server call and, on a successful reply,
 * rebuilds the season reward and season warehouses from the static game model before passing,
 * while a failed reply fails the test. Pass or fail is decided inside the reply callbacks.
 */
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Base.System;
using UnityEngine;
using Zenject;

using zaltanix.coreserver.calls.user;

namespace Zaltanix.Tests.Seasons
{
    [IntegrationTest.DynamicTest("TestSeasons")]
    public class TestSeasonsLoad : Zaltanix.Tests.Test
    {
        [Inject] private SeasonSystem _seasonSystem;
        [Inject] private IWarehouse<ISeason> _seasonsWarehouse;
        [Inject] private IWarehouse<ISeasonReward> _seasonRewardsWarehouse;
        [Inject] private CallUserRegister.Factory _registerCallFactory;
        [Inject] private CustomGameStaticModel _gameStaticModel;
        [Inject] private SeasonFactory _seasonFactory;
        [Inject] private SeasonRewardFactory _seasonRewardFactory;

        protected override void SetupData()
        {
            base.SetupData();
        }

        protected override void DoTest()
        {
            Register(() =>
                     {
                         RefreshWarehouses();

                         IntegrationTest.Pass();
                     },
                () =>
                {
                    IntegrationTest.Fail();
                });
        }

        /// <summary>
        /// Creates a fresh call object per registration; the reply contents are ignored and only
        /// which callback fires decides the outcome.
        /// </summary>
        void Register(System.Action onSuccess, System.Action onFailure)
        {
            var registerCall = _registerCallFactory.Create();
            registerCall.Call(reply=>
            {
                onSuccess();
            }, 
            reply=>
            {
                onFailure();
            });
        }

        /// <summary>
        /// Rewards are filled first, and references are resolved only on the seasons warehouse once
        /// both warehouses hold their models.
        /// </summary>
        void RefreshWarehouses()
        {
            // Clearing first drops models left from any earlier refresh.
            _seasonRewardsWarehouse.Clear();
            foreach(var rewardId in _gameStaticModel.SeasonRewards)
            {
                var seasonReward = _gameStaticModel.GetSeasonReward(rewardId);

                // Ids whose static lookup returns null are skipped, so the warehouse can hold
                // fewer entries than the id list.
                if(seasonReward != null)
                {
                    // Each reward gets a new model from the factory, bound to its static data and
                    // stored under the same id.
                    var seasonRewardModel = _seasonRewardFactory.Create();

                    seasonRewardModel.AssociateWith(seasonReward);
                    _seasonRewardsWarehouse.Register(rewardId, seasonRewardModel);
                }
            }

            _seasonsWarehouse.Clear();
            foreach(var seasonId in _gameStaticModel.Seasons)
            {
                var seasonStatic = _gameStaticModel.GetSeason(seasonId);

                if(seasonStatic != null)
                {
                    var seasonModel = _seasonFactory.Create();

                    seasonModel.AssociateWith(seasonStatic);
                    _seasonsWarehouse.Register(seasonId, seasonModel);
                }
            }

            _seasonsWarehouse.ResolveAllReferences();
        }
    }
}
