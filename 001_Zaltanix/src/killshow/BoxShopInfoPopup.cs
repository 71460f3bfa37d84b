/*
 * Shows a chest offered in the shop before it is bought: the name of the arena that matches the
 * player's current elo, the chest's name and icon, the prizes expected in that arena, and the
 * price in the offer's resource. SetChestModel must run before OnInAnimationStart.
 * OnInAnimationStart looks up the chest template from the offer's chest_id and finds the arena
 * that RefreshPrizes then uses. Buying sends nothing to a server from here: OnBuyClick hides the
 * popup and passes control to the callback given with the offer.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Zenject;
using TMPro;
using zaltanix.coreserver.controllers;
using zaltanix.ui;
using zaltanix.coreserver.calls.gachas;
using zaltanix.corebase;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.corebase.user;
using zaltanix.resources;
using zaltanix.chests;
using Zaltanix.Core.Game.Utils;
using ColorLibrary = Zaltanix.Core.Game.Utils.ColorLibrary;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
	public class BoxShopInfoPopup : KillShowBasicPopup 
    {
		public Image illustration;
		public TextMeshProUGUI leagueNameLabel;
        public TextMeshProUGUI boxNameLabel;

        public GameObject openNowWidget;

        public BasicButton openNowButton;

        public BoxRewardWidget[] rewardWidgets;
        public BoxContentWidget[] contentWidgets;
		public BoxContentWidget[] contentHeroesWidgets;
		public GameObject contentContainer;
		public GameObject contentHeroesContainer;

		public GameObject anotherUnlockInProcessTitleObject;

		[Inject] private ServerTimeController _serverTime;
		[Inject] private ChestSystem _chestSystem;
		[Inject] private MenuProvider _menuProvider;
		[Inject] private IAssetProvider _assetProvider;
		[Inject] private GameStaticModel _gameStaticModel;
		/// <summary>
		/// The local player's model, bound under the 'localplayer' id; only its elo is read.
		/// </summary>
		[Inject(Id = "localplayer")] private UserModel _userModel;
		[Inject] private UserController _userController;
		[Inject] private ColorLibrary _colorLibrary;

		/// <summary>
		/// Invoked by OnBuyClick and cleared when the out-animation finishes.
		/// </summary>
		private Action _acceptCallback;
		private static char[] _arenaSeparators = new char[] { '_' };

		public ChestStaticModel model { get; private set; }
		public InGameStaticModel ingameModel { get; private set; }

		/// <summary>
		/// The arena picked from the player's elo in OnInAnimationStart; RefreshPrizes depends on
		/// it being set first.
		/// </summary>
		private ArenaStaticModel _currentArenaStaticModel;

		public void SetChestModel(InGameStaticModel newIngameModel, Action acceptCallback)
        {
			ingameModel = newIngameModel;
			_acceptCallback = acceptCallback;          
        }

		public void OnInAnimationStart()
		{
			// The template is looked up again on each showing, so model follows whichever offer
			// was last passed to SetChestModel.
			model = _gameStaticModel.GetChest (ingameModel.chest_id);

			// An owned chest carries its own arena, but a shop chest is shown for the arena the
			// player's elo falls in now.
			int elo = _userModel.elo.Value;
			_currentArenaStaticModel = _gameStaticModel.GetArenaByElo (elo);
			string arena = _currentArenaStaticModel.id;
			string arenaText = Language.Get (arena, "ARENAS");
			leagueNameLabel.text = arenaText;

			boxNameLabel.text = Language.Get (model.id, "BOXES");

			illustration.sprite = _assetProvider.ProvideResourceByName<Sprite> (ingameModel.icon);
			RefreshPrizes ();

			// Always uses the same layout: the title object is hidden and the buy widget is shown
			// with the offer's amount.
			ShowAnotherUnlockInProcessMode ();

			ResourceStaticModel resource = _gameStaticModel.GetResource (ingameModel.resource);
			openNowButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite> (resource.icon);
		}

		private void RefreshPrizes()
		{
			// Uses the same fallback: the key is the template's gacha id, then '_', then the
			// variant, stepping down to 0 until a view exists. If none exists, the error is logged
			// and the widgets are left unchanged.
			ArenaStaticModel arenaStaticModel = (ArenaStaticModel)_gameStaticModel.GetArena (_currentArenaStaticModel.id);
			int variant = arenaStaticModel.variant;
			string gachaId = model.gacha + "_" + variant;
			GachaViewStaticModel gachaView = _gameStaticModel.GetGachaView (gachaId);

			while (gachaView == null && variant > 0) 
			{
				variant--;
				gachaId = model.gacha + "_" + variant;
				gachaView = _gameStaticModel.GetGachaView (gachaId);
			}

			if (gachaView == null) 
			{
				Debug.LogError ("No gacha view defined  for " + model.gacha + "_" + arenaStaticModel.variant);
				return;
			}

			BoxRewardWidget goldWidget = rewardWidgets [0];
			goldWidget.title.text = Language.Get ("BU_BOX_GOLD", "BUILDER");

			ResourceStaticModel goldResource = _gameStaticModel.GetResource("gold");
			goldWidget.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(goldResource.icon);
			goldWidget.icon.color = Color.white;

			if (gachaView.min_gold == gachaView.max_gold) 
			{
				goldWidget.label.text = gachaView.min_gold.ToDotSeparated("N0");
			} else 
			{
				goldWidget.label.text = gachaView.min_gold.ToDotSeparated("N0") + " - " +  gachaView.max_gold.ToDotSeparated("N0");
			}

			Sprite tokenSprite = _assetProvider.ProvideResourceByName<Sprite>("icon_tokens");

			// Hero tokens switch to the three-row layout; the rare and epic rows are filled in
			// both arrays so that either layout shows them.
			if (gachaView.hero_tokens > 0) 
			{
				contentHeroesContainer.SetActive (true);
				contentContainer.SetActive (false);
				BoxContentWidget heroWidget = contentHeroesWidgets [2];
				Sprite heroIcon = _assetProvider.ProvideResourceByName<Sprite>("icon_main_button_heroes");
				Color heroColor = Color.white;
				string heroText = gachaView.hero_tokens.ToDotSeparated ("N0") + " " + Language.Get ("CHARACTER_PLURAL", "CHARACTERS");
				heroWidget.Setup(heroIcon, heroColor, heroText);
			} else 
			{ 
				contentHeroesContainer.SetActive (false);
				contentContainer.SetActive (true);
			}

			if (gachaView.tokens > 0) 
			{
				BoxRewardWidget tokenWidget = rewardWidgets [1];
				tokenWidget.gameObject.SetActive (true);
				tokenWidget.title.text = Language.Get ("BU_BOX_TOKEN", "BUILDER");
				tokenWidget.icon.sprite = tokenSprite;
				tokenWidget.icon.color = Color.white;
				tokenWidget.label.text = gachaView.tokens.ToDotSeparated ("N0");
			} else 
			{
				BoxRewardWidget widget = rewardWidgets[1];
				widget.gameObject.SetActive (false);
			}

			if (gachaView.rare_tokens > 0) 
			{
				BoxContentWidget rareWidget = contentWidgets [0];
				Color rareColor = _colorLibrary.GetAssociatedColor("arsenalFrameRare");
				string rareText = gachaView.rare_tokens.ToDotSeparated ("N0") + " " + Language.Get ("AR_RARE_PLURAL", "ARSENAL");
				rareWidget.Setup (tokenSprite, rareColor, rareText);

				rareWidget = contentHeroesWidgets [0];
				rareWidget.Setup (tokenSprite, rareColor, rareText);
			} else 
			{
				BoxContentWidget widget = contentWidgets[0];
				widget.gameObject.SetActive (false);
				widget = contentHeroesWidgets [0];
				widget.gameObject.SetActive (false);
			}

			if (gachaView.epic_tokens > 0) 
			{
				BoxContentWidget epicWidget = contentWidgets [1];
				Color epicColor = _colorLibrary.GetAssociatedColor("arsenalFrameEpic");
				string epicText = gachaView.epic_tokens.ToDotSeparated ("N0") + " " + Language.Get ("AR_EPIC_PLURAL", "ARSENAL");
				epicWidget.Setup (tokenSprite, epicColor, epicText);

				epicWidget = contentHeroesWidgets [1];
				epicWidget.Setup (tokenSprite, epicColor, epicText);
			} else 
			{
				BoxContentWidget widget = contentWidgets[1];
				widget.gameObject.SetActive (false);
				widget = contentHeroesWidgets [1];
				widget.gameObject.SetActive (false);
			}

			// The third row of the plain layout is always hidden.
			contentWidgets [2].gameObject.SetActive (false);
		}

        public void OnOutAnimationFinish()
        {
			_acceptCallback = null;
		}

		private void ShowFinishedOpenMode()
		{
			Hide ();
		}

		private void ShowAnotherUnlockInProcessMode()
		{
			anotherUnlockInProcessTitleObject.SetActive (false);
			openNowWidget.SetActive (true);
			// The price shown is the offer's fixed amount and is not recomputed while the popup is
			// open.
			openNowButton.label.text = ingameModel.amount.ToDotSeparated ("N0");
		}

		private void ShowUnlockMode()
		{
		}

		/// <summary>
		/// Hides the popup first, then invokes the callback; with no callback set, the click only
		/// closes the popup.
		/// </summary>
		public void OnBuyClick()
        {
			Hide ();
			_acceptCallback?.Invoke();
        }
    }
}
