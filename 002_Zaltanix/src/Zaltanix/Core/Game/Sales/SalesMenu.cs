/*
 * Shows one pooled SaleButton for each sale in the injected warehouse, inside a layout group.
 * Initialize prepares the pool, subscribes to SaleCompletedEvent and builds the first set of
 * buttons. Every completed purchase, failed or not, triggers a full rebuild that returns the old
 * buttons to the pool. Clean only unsubscribes, so it should be paired with each Initialize.
 */
using System;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Core.Game.Sales
{
	public class SalesMenu : MonoBehaviour
	{
		[Header("References")]
		[SerializeField] private HorizontalOrVerticalLayoutGroup _salesContainer;
		[SerializeField] private ObjectPool _saleButtonPool;

		[Inject] private IWarehouse<ISale> _salesWarehouse;
		[Inject] private IMessageBus       _messageBus;

		/// <summary>
		/// This stays null until the first refresh. It then holds every button currently taken from
		/// the pool.
		/// </summary>
		private List<SaleButton> _buttons;
		
		public void Initialize () {
			_saleButtonPool.Initialize();
			_messageBus.Subscribe<SaleButton.SaleCompletedEvent>(OnSalePurchased);
			RefreshSalesButtons();
		}
		public void Clean(){
			_messageBus.UnSubscribe<SaleButton.SaleCompletedEvent>(OnSalePurchased);
		}
		
		/// <summary>
		/// The first call only creates the list. Later calls with removePrevious true clean each
		/// button before freeing it, so reused buttons come back enabled with the normal sprite.
		/// With removePrevious false, new buttons are added next to the existing ones.
		/// </summary>
		void RefreshSalesButtons(bool removePrevious = true){
			if (_buttons == null) {
				_buttons = new List<SaleButton>();
			} else if (removePrevious) {
				foreach (var button in _buttons) {
					button.Clean();
					_saleButtonPool.Free(button.gameObject);
				}
				_buttons.Clear();
			}
			foreach (var sale in _salesWarehouse) {
				var saleButton = _saleButtonPool.Provide().GetComponent<SaleButton>();
				// A pooled object with no SaleButton component is skipped and not tracked in
				// _buttons.
				if (saleButton == null) 
					continue;
				
				saleButton.transform.localScale = Vector3.one;
				saleButton.AssociateWith(sale.Id);
				// Passing false keeps the local transform, so the layout group positions the
				// button. The scale was reset just before for the same reason.
				saleButton.transform.SetParent(_salesContainer.transform, false);
				_buttons.Add(saleButton);
			}
		}
		
		/// <summary>
		/// The event data is ignored, and every completion rebuilds the whole list.
		/// </summary>
		void OnSalePurchased (IMessageBusEvent eventData) {
			RefreshSalesButtons(true);
		}
	}
}
