/*
 * Shows one resource prize from a gacha. The owner sets the prize and the static model. Show then
 * loads the "_x3" variant of the resource icon and writes the value with a "+" prefix.
 */
namespace zaltanix.killshow
{
	using Zaltanix.Core.Game.AssetsProviders;
	using zaltanix.coreserver.calls.gachas;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class ResourcePrizeWidget : MonoBehaviour
	{
		public Image       icon;
		public TextMeshProUGUI quantityLabel;
		
		[Inject] private IAssetProvider _assetProvider;

		public GachaPrizesModel            prize       { get; private set; }
		public zaltanix.resources.ResourceStaticModel staticModel { get; private set; }

		public void SetPrize(GachaPrizesModel newPrize)
		{
			prize = newPrize;
		}

		public void SetStaticModel(zaltanix.resources.ResourceStaticModel newStaticModel)
		{
			staticModel = newStaticModel;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);

			icon.sprite        = _assetProvider.ProvideResourceByName<Sprite>(staticModel.icon + "_x3");
			// A prize value of 250 shows as "+250".
			quantityLabel.text = "+" + prize.value;
		}

		public void Hide()
		{
			gameObject.SetActive(false);

			// Hide clears the prize but keeps the static model.
			prize = null;
		}
	}
}
