/*
 * Integration test that registers a new user with the server and then buys one sale; it passes on
 * the purchase reply and fails on either error. The steps chain through callbacks: the sales
 * warehouse is rebuilt from the player's dynamic model only after registration succeeds, and the
 * purchase starts only after that rebuild.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zaltanix.Messaging;
using Zaltanix.Tests;
using static IntegrationTest;
using zaltanix.coreserver.calls.user;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    [DynamicTest("TestSales")]
    [Timeout(20f)]
    public class TestPurchaseSale : Zaltanix.Tests.Test
    {
        [Inject] private CallUserRegister.Factory _registerCallFactory;
        [Inject] private CallPurchaseSale.Factory _purchaseCallFactory;
        [Inject] private SaleFactory _saleFactory;
        [Inject(Id = "localplayer")] private Game.GameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject] private ISalesSystem _salesSystem;
        private const string SaleId = "TEST_SALE_1";

        protected override void CleanData()
        {
            // Empties the player's dynamic model so data from this run is not carried into the
            // next one.
            _gameDynamicModel.Clear();
        }

        protected override void DoTest()
        {
            Register(() =>
            {
                RefreshWarehouses();
                _salesSystem.Purchase(SaleId,reply =>
                {
                    Pass();
                }, () =>
                {
                    Fail();
                });
            }, () => { Fail("Error from server when registering user."); });
        }

        /// <summary>
        /// Wraps the register call so callers pass plain actions; both reply objects are dropped.
        /// </summary>
        private void Register(System.Action onSuccess, System.Action onFailure)
        {
            var registerCall = _registerCallFactory.Create();
            registerCall.Call(reply => { onSuccess.Invoke(); }, reply => { onFailure.Invoke(); });
        }
        
        /// <summary>
        /// Rebuilds the warehouse from scratch. Ids with no dynamic record are skipped; every other
        /// sale is created by the factory, filled from its record and registered under the same id.
        /// References are resolved once all sales are in.
        /// </summary>
        private void RefreshWarehouses()
        {
            _salesWarehouse.Clear();
            foreach (var saleId in _gameDynamicModel.Sales)
            {
                var saleDynamicModel = _gameDynamicModel.GetSale(saleId);
                if (saleDynamicModel == null)
                {
                    continue;
                }
                var sale = _saleFactory.Create();
                sale.AssociateWith(saleDynamicModel);
                _salesWarehouse.Register(saleId, sale);
            }

            _salesWarehouse.ResolveAllReferences();
        }
    }
}
