/*
 * Displays an amount of one resource. The static model and amount must be set before Show, which
 * loads the icon and formats the amount; Hide clears neither.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;
	using sys = System;

	public class ResourceWidget : MonoBehaviour
	{
		[Inject] private IAssetProvider _assetProvider;
		public Image icon;
		public TextMeshProUGUI quantityLabel;
		private zaltanix.resources.ResourceStaticModel staticModel;
		private int amount;

		public void SetAmount(int _amount)
		{
			amount = _amount;
		}

		public void SetStaticModel(zaltanix.resources.ResourceStaticModel newStaticModel)
		{
			staticModel = newStaticModel;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);

			icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon);
			quantityLabel.text = amount.ToDotSeparated();
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}
