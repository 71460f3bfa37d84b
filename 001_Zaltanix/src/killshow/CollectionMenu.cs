/*
 * Shows the player's characters and arsenal cards in two scrollers, with labels for unlocked and
 * total counts. On entry it marks the arsenal side button, fills both scrollers and raises
 * isArsenalForTutoReady, which is lowered when the out animation starts. A filter button steps
 * through arsenal types and reapplies the filter to the arsenal scroller. Clicking a widget opens
 * a character or card info menu, filled from the owned model or from the static model when the
 * player does not own the item.
 */
using zaltanix.killshow.sound;
using zaltanix.ui;
using UnityEngine;
using Zenject;
using TMPro;
using JetBrains.Annotations;

namespace zaltanix.killshow
{
	public class CollectionMenu : KillShowBasicMenu {

		public CharacterCollectionScroller characterCollectionScroller;

		public ArsenalCollectionScroller arsenalCollectionScroller;

		public TextMeshProUGUI arsenalQuantityLabel;
		public TextMeshProUGUI characterQuantityLabel;

		public BasicButton arsenalFilterButton;
		public BasicButton characterFilterButton;

		[Inject(Id="localplayer")]
		private GameDynamicModel _gameDynamicModel;

		[Inject]
		private GameStaticModel _gameStaticModel;

		/// <summary>
		/// Raised once both scrollers are filled on entry and lowered when the out animation
		/// starts, so other code can poll it.
		/// </summary>
		[HideInInspector]
		public bool isArsenalForTutoReady = false;

		private CardStaticModel.EArsenalType _arsenalFilter;

		public const CardStaticModel.EArsenalType MAX_TYPE = CardStaticModel.EArsenalType.Deploy;

		public void OnInAnimationStart()
		{
			var sideModel = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
			sideModel.SelectButton(SideWidgetBar.eButtonType.ARSENAL);

			InitCharacters();
			InitArsenal();
			isArsenalForTutoReady = true;
		}

		private void InitCharacters()
		{
			characterCollectionScroller.SetClickCallback(OnCharacterWidgetClick);
			characterCollectionScroller.SetSortingOrder(canvas.sortingOrder);
			characterCollectionScroller.Show();

			// Both counts drop one entry: with 10 static and 4 owned characters the label shows 3
			// of 9.
			int quantity = _gameStaticModel.characters.Count - 1;
			int unlockedQuantity = _gameDynamicModel.characters.Count - 1;
			string quantityFormat = Language.Get("BU_CHARACTER_QUANTITY", "BUILDER");
			characterQuantityLabel.text = string.Format(quantityFormat, unlockedQuantity.ToString(), quantity.ToString());
			
		}

		private void InitArsenal()
		{
			arsenalCollectionScroller.SetClickCallback(OnArsenalCardWidgetClick);
			arsenalCollectionScroller.SetSortingOrder(canvas.sortingOrder);

			// SetFilter also shows the arsenal scroller, so this method does not call Show itself.
			SetFilter(CardStaticModel.EArsenalType.None);

			// Unlocked counts every owned card, while the total skips static cards flagged
			// is_test: 12 arsenal ids with 2 test cards give a total of 10.
			int unlockedQuantity = _gameDynamicModel.cards.Count;
			int quantity = 0;
			for (int i=0;i<_gameStaticModel.Arsenal.Count;i++)
			{
				string arsenalCardId = _gameStaticModel.Arsenal[i];
				CardStaticModel arsenalStaticModel = _gameStaticModel.GetArsenalCard(arsenalCardId);
				if(arsenalStaticModel.is_test)
				{
					continue;
				}
				else
				{
					quantity++;
				}

			}
			string format = Language.Get("BU_ARSENAL_QUANTITY", "BUILDER");
			arsenalQuantityLabel.text = string.Format(format, unlockedQuantity.ToString(), quantity.ToString());
		}

		public void OnOutAnimationStart()
		{
			var sideModel = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
			isArsenalForTutoReady = false;
		}

		public void OnOutAnimationFinish ()
		{
			characterCollectionScroller.Hide();
			arsenalCollectionScroller.Hide();
		}

		private void SetFilter(CardStaticModel.EArsenalType type)
		{
			_arsenalFilter = type;
			
			// The label key is built from the enum name, for example "AR_TYPE_None".
			arsenalFilterButton.label.text = Language.Get("AR_TYPE_" + _arsenalFilter.ToString(), "ARSENAL");
			
			arsenalCollectionScroller.SetArsenalTypeFilter(_arsenalFilter);
			arsenalCollectionScroller.Show();
		}

		private void OnCharacterWidgetClick(CharacterWidget characterWidget)
		{
			// The menu arrives in a callback; characters open as the main menu, while cards below
			// open with Show.
			_menuProvider.GetMenu<CharacterInfoMenu>("CharacterInfoMenu", (menu) =>
			{
				if(characterWidget.model != null)
				{
					menu.SetCharacterModel(characterWidget.model);
				}
				else
				{
					menu.SetCharacterStaticModel(characterWidget.staticModel);
				}

				_menuController.ShowMainMenu(menu);
			});
		}

		private void OnArsenalCardWidgetClick(ArsenalCardWidget cardWidget)
		{
			_menuProvider.GetMenu<CardInfoMenu>("CardInfoMenu", (menu) =>
			{
				if(cardWidget.model != null)
				{
					menu.SetCardModel(cardWidget.model);
				}
				else
				{
					menu.SetCardStaticModel(cardWidget.staticModel);
				}
				// The card menu also receives the clicked widget, not just its model.
				menu.SetCardWidget(cardWidget);
				menu.Show();
			});
		}

		public void OnArsenalTypeButtonClick()
		{
			CardStaticModel.EArsenalType type = CardStaticModel.EArsenalType.None;
			// Steps to the next integer value of the type; any result of 3 or more falls back to
			// None, so the button cycles.
			var intType = ((int)_arsenalFilter+1);
			if(intType < 3)
			{
				type = (CardStaticModel.EArsenalType)intType;
			}
			SetFilter(type);
		}

		/// <summary>
		/// Searches only the scroller's active cell views and compares models by reference, so a
		/// card with no active cell yields null. Every active cell is cast to ArsenalRowCellView.
		/// </summary>
		[CanBeNull]
		public ArsenalCardWidget GetCardWidget(CardModel cardModel)
		{
			for(int i=0;i<arsenalCollectionScroller.enhancedScroller.activeCellViews.Count;i++)
			{
				ArsenalRowCellView cellView = (ArsenalRowCellView)arsenalCollectionScroller.enhancedScroller.activeCellViews[i];
				for(int j=0;j<cellView.cardWidgets.Length;j++)
				{
					ArsenalCardWidget widget = cellView.cardWidgets[j];
					if(widget.model == cardModel)
					{
						return widget;
					}
				}
			}
			return null;
		}
	}
}
