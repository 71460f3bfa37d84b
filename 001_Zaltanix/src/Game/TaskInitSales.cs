using System.Linq;
using UnityEngine;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Model.Seasons;
using Zaltanix.Core.Game.Base.System;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using zaltanix.corebase;
using Zenject;

namespace zaltanix.game
{
    /// <summary>
    /// Boot task, once the player's data has come from the server: registers the player's sales
    /// in the sales' warehouse, and reports the quests (which the quests system took from the same
    /// reply), the sales, the inbox and the seasons the player has.
    /// </summary>
    public class TaskInitSales : zaltanix.taskmanager.Task
    {
        [Inject(Id = "localplayer")] IGameDynamicModel _gameDynamicModel;
        [Inject] IWarehouse<ISale> _salesWarehouse;
        [Inject] SaleFactory _saleFactory;
        [Inject] IWarehouse<Quest> _questsWarehouse;
        [Inject] IWarehouse<QuestGroup> _questGroupsWarehouse;
        [Inject] CoreInBoxSystem _inBoxSystem;
        [Inject] IWarehouse<ISeason> _seasonsWarehouse;
        [Inject] SeasonSystem _seasonSystem;

        protected override void DoStart()
        {
            foreach (var id in _gameDynamicModel.Sales)
            {
                var sale = _saleFactory.Create();
                sale.AssociateWith(_gameDynamicModel.GetSale(id));
                _salesWarehouse.Register(id, sale);
            }
            _salesWarehouse.ResolvePending();
            ISeason season = _seasonSystem.GetFirstNotFinishedSeason();
            Debug.Log("#quests# " + _questsWarehouse.Count() + " quests in " + _questGroupsWarehouse.Count() + " groups");
            Debug.Log("#sales# " + _salesWarehouse.Count() + " sales: " + string.Join(", ", _gameDynamicModel.Sales));
            Debug.Log("#inbox# " + _inBoxSystem.GetMessageCount() + " messages");
            Debug.Log("#seasons# " + _seasonsWarehouse.Count() + " seasons, current: " + (season == null ? "none" : season.Id));
            Complete();
        }
    }
}
