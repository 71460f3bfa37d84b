/*
 * Shows what a sale chest contains. SetGachaMode stores the chest id and rebuilds the view at
 * once. RefreshPrizes names the chest and the player's current arena, then looks up the gacha view
 * for that arena's variant. Gold goes in slot 0 of rewardWidgets and regular tokens in slot 1.
 * Rare and epic tokens go in slots 0 and 1 of contentWidgets, and token slots with a zero count
 * are hidden.
 */
namespace zaltanix.killshow
{
	using zaltanix.corebase;
	using Zaltanix.Core.Game.AssetsProviders;
	using Zaltanix.Core.Game.Utils;
	using Zaltanix.Core.Game.Utils.ExtensionMethods;
	using zaltanix.corebase.user;
	using TMPro;
	using UnityEngine;
	using UnityEngine.UI;
	using Zenject;

	public class SaleChestWidget : MonoBehaviour
	{
		public TextMeshProUGUI       chestName;
		public TextMeshProUGUI       leagueNameLabel;
		public Image       chestIcon;
		public ArenaChestRewardWidget[] rewardWidgets;
		public ArenaChestRewardWidget[] contentWidgets;

		[Inject] private ColorLibrary      _colorLibrary;
		[Inject] private IAssetProvider    _assetProvider;
		[Inject] private GameStaticModel   _gameStaticModel;
		[Inject(Id = "localplayer")] private UserModel           _userModel;
		
		private string _chestId;
		private string _gachaViewId;
		private GachaViewStaticModel _gachaView;

		public void SetGachaMode(string chest)
		{
			_chestId = chest;
			RefreshPrizes();
		}



		/// <summary>
		/// Chest contents depend on the arena variant, so the view id is the chest's gacha plus "_"
		/// plus the variant, e.g. "chest_a" with variant 2 gives "chest_a_2".
		/// </summary>
		void RefreshPrizes()
		{
			ChestStaticModel chestStaticModel = _gameStaticModel.GetChest(_chestId); 
			
			chestIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(chestStaticModel.icon);
			chestName.text   = Language.Get(chestStaticModel.name, "BOXES");
			
			// The league shown is the one the local player's elo falls in.
			int       eloValue           = _userModel.elo.Value;
			ArenaStaticModel arenaStaticModel = _gameStaticModel.GetArenaByElo(eloValue);
			leagueNameLabel.text = Language.Get(arenaStaticModel.id, "ARENAS");
			
			int variant = arenaStaticModel.variant;
			_gachaViewId = chestStaticModel.gacha + "_" + variant;
			_gachaView   = _gameStaticModel.GetGachaView(_gachaViewId);
			// With no view for this chest and variant, an error is logged and the reward widgets
			// keep what they showed before.
			if (_gachaView == null) 
			{
				Debug.LogError("No gacha view defined  for " + chestStaticModel.gacha+"_"+arenaStaticModel.variant);
				return;
			}
			
			//Oro 
			ArenaChestRewardWidget goldWidget = rewardWidgets[0];
			// Gold is always shown, with no check on its amount.
			zaltanix.resources.ResourceStaticModel goldStaticModel = _gameStaticModel.GetResource("gold");
			goldWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(goldStaticModel.icon);
			goldWidget.icon.color  = Color.white;

			if (_gachaView.min_gold == _gachaView.max_gold) 
			{
				goldWidget.SetQuantityLabel( _gachaView.min_gold.ToDotSeparated());

			} 
			else 
			{
				goldWidget.SetQuantityLabel(_gachaView.min_gold.ToDotSeparated() + " - " + _gachaView.max_gold.ToDotSeparated());
				
			}
			
			//Fichas normales  
			
			if (_gachaView.tokens > 0) 
			{
				// The tokens slot is activated only when the view grants tokens; its final label
				// is the token count.
				ArenaChestRewardWidget tokensWidget = rewardWidgets[1];
				tokensWidget.gameObject.SetActive(true);
				tokensWidget.SetQuantityLabel(Language.Get("BU_BOX_TOKEN", "BUILDER"));
				tokensWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
				tokensWidget.icon.color  = Color.white;
				tokensWidget.SetQuantityLabel(_gachaView.tokens.ToDotSeparated());
			}
			else 
			{
				ArenaChestRewardWidget tokensWidget = rewardWidgets[1];
				tokensWidget.gameObject.SetActive(false);
			}
			
			//Fichas raras
			if (_gachaView.rare_tokens > 0) 
			{
				ArenaChestRewardWidget rareTokensWidget = contentWidgets[0];
				rareTokensWidget.gameObject.SetActive(true);
				rareTokensWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
				// Rare and epic tokens share the token icon and are told apart by colours from the
				// library.
				rareTokensWidget.icon.color  = _colorLibrary.GetAssociatedColor("arsenalFrameRare");
				// The label joins the count and the localized rare plural with a space.
				rareTokensWidget.SetQuantityLabel(_gachaView.rare_tokens.ToDotSeparated() + " " + Language.Get("AR_RARE_PLURAL", "ARSENAL"));
			}
			else 
			{
				ArenaChestRewardWidget rareTokensWidget = contentWidgets[0];
				rareTokensWidget.gameObject.SetActive(false);
			}
			
			//Fichas épicas
			if (_gachaView.epic_tokens > 0) 
			{
				ArenaChestRewardWidget epicTokensWidget = contentWidgets[1];
				epicTokensWidget.gameObject.SetActive(true);
				epicTokensWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");
				epicTokensWidget.icon.color  = _colorLibrary.GetAssociatedColor("arsenalFrameEpic");
				epicTokensWidget.SetQuantityLabel(_gachaView.epic_tokens.ToDotSeparated() + " " + Language.Get("AR_EPIC_PLURAL", "ARSENAL"));
			}
			else 
			{
				ArenaChestRewardWidget epicTokensWidget = contentWidgets[1];
				epicTokensWidget.gameObject.SetActive(false);
			}
		}
		
	}
}
