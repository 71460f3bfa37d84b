/*
 * Integration test that registers a user and then makes three purchases in a row: TEST_SALE_1,
 * TEST_SALE_2, then TEST_SALE_1 again. Each purchase starts only in the success callback of the
 * one before it. The sales warehouse is rebuilt from the player's dynamic model before each
 * purchase, so each one sees the state the previous reply left. The first failure ends the run
 * with a message naming the sale that failed.
 */
using Zaltanix.Assets.Game.Scripts.Warehouses;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Game;
using Zaltanix.Messaging;
using Zaltanix.Tests;
using static IntegrationTest;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.coreserver.calls.user;
using zaltanix.inapp;
using Zenject;

namespace Zaltanix.Test.TestSales
{
    [DynamicTest("TestSales")]
    [Timeout(20f)]
    public class TestSequencePurchaseSale : Zaltanix.Tests.Test
    {
        [Inject] private CallUserRegister.Factory _registerCallFactory;
        [Inject] private CallPurchaseSale.Factory _purchaseCallFactory;
        [Inject] private SaleFactory _saleFactory;
        [Inject(Id = "localplayer")] private Game.GameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<ISale> _salesWarehouse;
        [Inject] private ISalesSystem _salesSystem;


        /// <summary>
        /// Purchase order; repeating the first id makes the third step buy the same sale a second
        /// time.
        /// </summary>
        private readonly string[] _saleIds = new[]
        {
            "TEST_SALE_1", "TEST_SALE_2", "TEST_SALE_1",
        };

        protected override void DoTest()
        {
            Register(() =>
            {
                // The warehouse is rebuilt before each purchase rather than once, so sales changed
                // by the previous purchase are read again.
                RefreshWarehouses();
                _salesSystem.Purchase(_saleIds[0], firstReply =>
                {
                    RefreshWarehouses();
                    _salesSystem.Purchase(_saleIds[1], secondReply =>
                    {
                        RefreshWarehouses();
                        _salesSystem.Purchase(_saleIds[2], thirdReply =>
                        {
                            Pass();
                        }, () =>
                        {
                            Fail($"Failed to purchase sale {_saleIds[2]}");
                        });
                    }, () =>
                    {
                        Fail($"Failed to purchase sale {_saleIds[1]}");
                    });
                }, () =>
                {
                    Fail($"Failed to purchase sale {_saleIds[0]}");
                });
            }, () => { Fail("Failed to register new user"); });
        }

        private void Register(System.Action onSuccess, System.Action onFailure)
        {
            var registerCall = _registerCallFactory.Create();
            registerCall.Call(reply => { onSuccess.Invoke(); }, reply => { onFailure.Invoke(); });
        }

        /// <summary>
        /// Clears the warehouse and skips ids that have no record. For every other id it creates a
        /// sale, associates it with the record and registers it under the same id, and it resolves
        /// references only after all sales are registered.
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
