/*
 * Binds one UI button to a single sale id and starts its purchase when clicked. AssociateWith must
 * run first: it sets the id and label, caches the Button and enables it. OnClick hands the id to
 * the sales system. The success reply and the failure callback both disable the button, set the
 * success or error sprite, and publish SaleCompletedEvent on the message bus. Clean restores the
 * normal sprite and makes the button clickable again.
 */
using zaltanix.inapp;
using Zaltanix.Core.Game.Server.Calls.InApp.Sales;
using Zaltanix.Messaging;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.Core.Game.Sales
{
	[RequireComponent(typeof(Button))]
	public class SaleButton : MonoBehaviour
	{
		[Header("References")] 
		[SerializeField]private Image _backgroundImage;
		[SerializeField]private TextMeshProUGUI _label;

		[Header("Resources")] 
		[SerializeField] private Sprite _normalSprite;
		[SerializeField] private Sprite _successSprite;
		[SerializeField] private Sprite _errorSprite;
		
		public		string			SaleId			{ get; private set; }

		[Inject] private ISalesSystem       _saleSystem;
		[Inject] private IMessageBus        _messageBus;
		
		private      Button _button;

		/// <summary>
		/// This is the only place _button is assigned. The purchase callbacks and Clean rely on it,
		/// so a button must be associated before it is clicked or cleaned.
		/// </summary>
		public void AssociateWith(string saleId)
		{
			SaleId = saleId;
			_label.text = saleId;
			_button = GetComponent<Button>();
			_button.interactable = true;
		}

		public void OnClick()
		{
			// A button without an id ignores clicks, so nothing is sent to the sales system.
			if (string.IsNullOrEmpty(SaleId))
				return;

			// The reply value is not used. Both outcomes publish the same event, so listeners
			// rebuild after a failure as well as after a success.
			_saleSystem.Purchase(SaleId,
			                     reply => {
				                     _button.interactable = false;
				                     _backgroundImage.sprite = _successSprite;
				                     _messageBus.Notify(new SaleCompletedEvent());
			                     }, () => {
				                     _button.interactable = false;
				                     _backgroundImage.sprite = _errorSprite;
				                     _messageBus.Notify(new SaleCompletedEvent());
			                     });
		}

		public void Clean()
		{
			_button.interactable = true;
			_backgroundImage.sprite = _normalSprite;
		}
		
		/// <summary>
		/// This is a data-less marker event; subscribers learn only that some sale finished.
		/// </summary>
		public class SaleCompletedEvent : IMessageBusEvent
		{
			
		}
	}
}
