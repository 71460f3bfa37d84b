/*
 * Shows one card prize: the localized skill name, the skill icon loaded with a "_3x" suffix, a
 * frame sprite and name-frame color chosen by the card's rarity, and the prize amount. SetPrize
 * and SetStaticModel must both be called before Show, because Show reads both. Hide clears them.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using zaltanix.coreserver.calls.gachas;
using TMPro;

namespace zaltanix.killshow
{
	public class CardPrizeWidget : MonoBehaviour
	{
		#region Inspector variables
		public Image frame;
		public Image icon;
		public Image nameFrame;
		public TextMeshProUGUI nameLabel;
		public TextMeshProUGUI quantityLabel;
		#endregion
		
		
		#region Properties
		public GachaPrizesModel prize { get; private set; }
		public CardStaticModel staticModel { get; private set; }
		#endregion
		
		#region Private variables
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private ColorLibrary _colorLibrary;
		[Inject] private GameStaticModel _gameStaticModel;

		private static bool _isStaticInitialized = false;
		/// <summary>
		/// Sized to ArsenalCardWidget's rarity key list and filled from the color library on the
		/// first Show of any instance.
		/// </summary>
		private static Color[] _rarityNameFrameColors = new Color[ArsenalCardWidget.rarityNameFrameColorKeys.Length];
		#endregion
		
		
		#region Public functions
		public void SetPrize(GachaPrizesModel newPrize)
		{
			prize = newPrize;
		}
		
		public void SetStaticModel(CardStaticModel newStaticModel)
		{
			staticModel = newStaticModel;
		}
		
		public void Show()
		{
			gameObject.SetActive(true);
			
			if (!_isStaticInitialized)
			{
				_isStaticInitialized = true;
				for (int i = 0; i < ArsenalCardWidget.rarityNameFrameColorKeys.Length; i++)
				{
					_rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(ArsenalCardWidget.rarityNameFrameColorKeys[i]);
				}
			}
			
			// The skill is looked up by the card's id, so a card and its skill share an id.
			SkillStaticModel skillStaticModel = _gameStaticModel.GetSkill(staticModel.id);
			
			nameLabel.text = Language.Get(skillStaticModel.name, "ARSENAL");
			
			icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(skillStaticModel.icon + "_3x");
			
			int rarity = staticModel.rarity;
			// Rarity indexes both tables directly, so it must be from 0 up to one less than the
			// length of each table.
			nameFrame.color = _rarityNameFrameColors[rarity];
			frame.sprite = _assetProvider.ProvideResourceByName<Sprite>(ArsenalCardWidget.rarityFrames[rarity]);
			
			// A char plus a string concatenates, so a prize value of 5 shows as "+5".
			quantityLabel.text = '+' + prize.value.ToString();
		}
		
		public void Hide()
		{
			prize = null;
			staticModel = null;
			
			gameObject.SetActive(false);
		}
		#endregion
	}
}
