/*
 * Drives the side navigation bar: it keeps at most one of its buttons selected, opens the matching
 * menu, and shows badge counts on the arsenal and shop buttons. OnInAnimationStart works out which
 * cards and characters already own enough evolution items for their next level. It also counts how
 * many flash sales are new since the start times last saved in PlayerPrefs, then subscribes to the
 * message bus. OnOutAnimationStart unsubscribes, so the two calls must stay paired. Upgrade events
 * rebuild or partly re-check the two id lists and refresh the arsenal badge, while a flash sale
 * event saves the current start times as the new baseline and clears the shop badges.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.resources;
using Newtonsoft.Json;
using zaltanix.json;
using zaltanix.kernel;
using TMPro;
using Zaltanix.Core.Game.Authentication;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using zaltanix.ui;
using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase.user;
using Photon;
using System;
using Zenject;
using System.Linq;
using Zaltanix.Kernel;
using Zaltanix.Core.Game.Utils.ExtensionMethods;

namespace zaltanix.killshow
{
    // ------------------------------------------
    public class SideWidgetBar : KillShowBasicMenu
    {
        /// <summary>
        /// Each value's integer is used directly as an index into buttons, so the inspector array
        /// must list the buttons in this order, SHOP at 0 through NEWS at 4.
        /// </summary>
        public enum eButtonType
        {
            SHOP,
            ARSENAL,
            BATTLE,
            CLAN,
            NEWS,
        }

        /// <summary>
        /// Indexed by eButtonType; each entry is also given its own array position through
        /// SetIndex, which SelectButton and DeselectButton compare against.
        /// </summary>
        public SideBarButton[]   buttons;
        public RectTransform     buttonsLayout;

        /// <summary>
        /// These two carry the badges: the shop button counts new flash sales and the arsenal
        /// button counts pending card and character upgrades.
        /// </summary>
        public SideBarButton shopButton;
        public SideBarButton arsenalButton;

        /// <summary>
        /// Switched on or off only by CheckIpad from the main camera's aspect ratio; a null list
        /// skips that check entirely.
        /// </summary>
        public List<GameObject> ipadFormatButtons;

        // ------------------------------------------
        private RadioButton _selectedButton;

        private const string KEY_INCREMENTAL_FLASH_SALE_START_TIMES = "incrementalFlashSaleStartTimes";
        /// <summary>
        /// Saved start time of each flash sale, indexed by sale id minus one. Every read goes back
        /// to PlayerPrefs, so callers copy the array into a local before looping over it.
        /// </summary>
        public static int[] incrementalFlashSaleStartTimes
        {
            get { return PlayerPrefsX.GetIntArray(KEY_INCREMENTAL_FLASH_SALE_START_TIMES, -1, 0); }
            set { PlayerPrefsX.SetIntArray(KEY_INCREMENTAL_FLASH_SALE_START_TIMES, value); }
        }

        //-----------------------------------------------------
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;

        [Inject]
        IncrementalFlashSalesWarehouse _incrementalFlashSalesWarehouse;

        [Inject]
        private GameStaticModel _gameStaticModel;

        [Inject]
        private Zaltanix.Kernel.IMessageBusGlobalSubscriber _messageBus;

        /// <summary>
        /// Ids whose evolution progress is at least 1. Both lists are null until InitUpgrades runs,
        /// so SetNumberUpgrades must not be called before it.
        /// </summary>
        List<string> arsenalUpgradeIds;
        List<string> characterUpgradeIds;

        //-----------------------------------------------------
        public void OnOutAnimationStart()
        {
            // Undoes the subscriptions made in OnInAnimationStart, so a hidden bar stops reacting
            // to upgrade and flash sale events.
            _messageBus.UnSubscribe<EventUpgradeArsenalNumber>(ManageUpgradeMessage);
            _messageBus.UnSubscribe<EventNewIncrementalFlashSaleNumber>(ManageNewIncrementalFlashSaleMessage);
        }

        public void OnInAnimationStart()
        {
            // The id lists must exist before they are counted, and both badges are set before
            // subscribing, so handlers only run once the lists are built.
            InitUpgrades();
            SetNumberUpgrades();
            SetNumberNewIncrementFlashSales();

            _messageBus.Subscribe<EventUpgradeArsenalNumber>(ManageUpgradeMessage);
            _messageBus.Subscribe<EventNewIncrementalFlashSaleNumber>(ManageNewIncrementalFlashSaleMessage);

            // Initialize
            for(int i = 0; i < buttons.Length; i++)
            {
                SideBarButton button = buttons[i];
                // Every button is renumbered and visually cleared, and _selectedButton is reset
                // below, so the first click after showing the bar always counts as a change.
                button.SetIndex(i);
                button.Show();
                button.Deselect();
            }
            _selectedButton = null;
        }

        private void InitUpgrades()
        {
            CheckArsenalNumberUpgrades();
            CheckCharacterNumberUpgrades();
        }

        private void SetNumberUpgrades()
        {
            // The arsenal badge adds both lists; for example 2 upgradeable cards and 1 upgradeable
            // character show 3.
            int quant = arsenalUpgradeIds.Count + characterUpgradeIds.Count;

            arsenalButton.SetNotification(quant);
        }

        public void SetNumberNewIncrementFlashSales()
        {
            // With saved times, only sales whose start time changed or that lie past the end of
            // the saved array count as new; with nothing saved, every current sale counts.
            if(SideWidgetBar.incrementalFlashSaleStartTimes != null   &&   SideWidgetBar.incrementalFlashSaleStartTimes.Length > 0)
            {
                int[] previousTimes = SideWidgetBar.incrementalFlashSaleStartTimes;

                int quant = _gameDynamicModel.incrementalFlashSales.Count;
                int newFlash = 0;
                for(int i = 0; i < quant; i++)
                {
                    string id = (i + 1).ToString();
                    IncrementalFlashSaleModel incrementalFlashSaleModel = _incrementalFlashSalesWarehouse.Find(id);
                    // Sales are fetched by ids "1" to Count, so the warehouse must hold
                    // consecutive one-based ids. Example: saved [100, 200] and current start times
                    // 100, 250, 300 give 2, since the second changed and the third has no saved
                    // entry.
                    if(i >= previousTimes.Length   ||   incrementalFlashSaleModel.dynamicModel.startTime != previousTimes[i])
                    {
                        newFlash += 1;
                    }
                }

                shopButton.SetNotification(newFlash);
            }
            else
            {
                int quant = _gameDynamicModel.incrementalFlashSales.Count;
                shopButton.SetNotification(quant);
            }
        }

        /// <summary>
        /// Stores the current start times in the same id order SetNumberNewIncrementFlashSales
        /// compares against, so that count reads 0 until a sale's start time changes or a sale is
        /// added.
        /// </summary>
        private void SaveIncrementalFlashSaleStartTimes()
        {
            int quant = _gameDynamicModel.incrementalFlashSales.Count;
            int[] times = new int[quant];
            for(int i = 0; i < quant; i++)
            {
                string id = (i + 1).ToString();
                IncrementalFlashSaleModel incrementalFlashSaleModel = _incrementalFlashSalesWarehouse.Find(id);
                times[i] = incrementalFlashSaleModel.dynamicModel.startTime;
            }

            SideWidgetBar.incrementalFlashSaleStartTimes = times;
        }
        // ------------------------------------------
        private void Awake()
        {
            CheckIpad();
        }

        /// <summary>
        /// Runs once from Awake, so a later change of aspect ratio is not rechecked.
        /// </summary>
        private void CheckIpad()
        {
            if(ipadFormatButtons == null)
            {
                return;
            }

            // Aspect is width over height with inclusive bounds: 4:3 (1.33) and 16:10 (1.6) turn
            // the buttons on, 16:9 (1.78) turns them off.
            float ratio = Camera.main.aspect;

            bool ipad = ratio >= 1.30f   &&   ratio <= 1.61f;

            foreach(GameObject go in ipadFormatButtons)
            {
                go.SetActive(ipad);
            }
        }

        public void OnShopButtonClick()
        {
            // SelectButton returns false when the shop is already selected, so a repeated click
            // does not request the menu again.
            bool changed = SelectButton(eButtonType.SHOP);

            if(!changed)
            {
                return;
            }

            // The menu is fetched by name and shown as the main menu inside the callback, once the
            // provider delivers it.
            _menuProvider.GetMenu<ShopMenu>("ShopMenu", (ShopMenu menu) =>
            {
                _menuController.ShowMainMenu(menu, true);
            });
        }

        public void OnArsenalButtonClick()
        {
            bool changed = SelectButton(eButtonType.ARSENAL);

            if(!changed)
            {
                return;
            }

            // Same flow as the shop button, opening CollectionMenu only when the selection
            // actually moved.
            _menuProvider.GetMenu<CollectionMenu>("CollectionMenu", (CollectionMenu menu) =>
            {
                _menuController.ShowMainMenu(menu, true);
            });
        }

        public void OnBattleButtonClick()
        {
            bool changed = SelectButton(eButtonType.BATTLE);

            if(!changed)
            {
                return;
            }

            _menuProvider.GetMenu<MainMenu>("MainMenu", (MainMenu menu) =>
            {
                _menuController.ShowMainMenu(menu, true);
            });
        }

        public void OnClanButtonClick()
        {
            Debug.LogError("OnClanButtonClick");

            bool changed = SelectButton(eButtonType.CLAN);

            if(!changed)
            {
                return;
            }
        }

        public void OnNewsButtonClick()
        {
            Debug.LogError("OnNewsButtonClick");

            bool changed = SelectButton(eButtonType.NEWS);

            if(!changed)
            {
                return;
            }
        }

        #region Buttons
        /// <summary>
        /// Moves the single selection to the button at the enum's index, deselecting the previous
        /// one first. Returns false with no change when that button is already selected, and true
        /// otherwise, including when nothing was selected.
        /// </summary>
        public bool SelectButton(eButtonType buttonType)
        {
            int index = (int)buttonType;
            if(_selectedButton != null)
            {
                if(_selectedButton.index == index)
                {
                    return false;
                }
                _selectedButton.Deselect();
            }

            _selectedButton = buttons[index];
            _selectedButton.Select();

            return true;
        }

        /// <summary>
        /// Clears the selection only when the given type is the one currently selected; any other
        /// type leaves it untouched.
        /// </summary>
        public void DeselectButton(eButtonType buttonType)
        {
            int index = (int)buttonType;

            if(_selectedButton == null   ||   _selectedButton.index != index)
            {
                return;
            }

            _selectedButton.Deselect();
            _selectedButton = null;
        }
        #endregion
        #region Upgrades
        /// <summary>
        /// Rebuilds the list from scratch, skipping cards whose static model is flagged is_test.
        /// </summary>
        private void CheckArsenalNumberUpgrades()
        {
            arsenalUpgradeIds = new List<string>();
            foreach(CardModel cardModel in _gameDynamicModel.cardWarehouse)
            {
                if(cardModel.staticModel.is_test)
                {
                    continue;
                }

                float progress = ProgressCardModel(cardModel);
                if(progress >= 1.0f)
                {
                    arsenalUpgradeIds.Add(cardModel.id);
                }
            }
        }

        /// <summary>
        /// Progress is the owned amount of the next level's evolution item divided by the amount
        /// needed. Both tables are read at level + 1 clamped to their last entry, so a card past
        /// the end keeps reading the final entry. Example: level 2 with three-entry tables reads
        /// index 2; 30 owned against 20 needed gives 1.5, which counts as upgradeable.
        /// </summary>
        private float ProgressCardModel(CardModel _cardModel)
        {
            int nextLevel = _cardModel.level + 1;
            string itemId = _cardModel.staticModel.evolution_items[Mathf.Clamp(nextLevel, 0, _cardModel.staticModel.evolution_items.Length - 1)];
            int numSpecialItems = _gameDynamicModel.GetItemQuantity(itemId);
            int requiredExperience = _cardModel.staticModel.evolution_quantity[Mathf.Clamp(nextLevel, 0, _cardModel.staticModel.evolution_quantity.Length - 1)];
            float progress = (float)numSpecialItems / (float)requiredExperience;

            return progress;
        }

        /// <summary>
        /// Re-checks only the given ids, then refreshes the arsenal badge; a null list does
        /// nothing.
        /// </summary>
        private void UpgradeListArsenal(List<string> _ids)
        {
            if(_ids == null)
            {
                return;
            }

            for(int i = 0; i < _ids.Count; i++)
            {
                UpgradeOneArsenal(_ids[i]);
            }
            SetNumberUpgrades();
        }

        /// <summary>
        /// An id changes membership only when its progress crossed 1.0 in either direction, so it
        /// is never added twice and still-short ids stay out.
        /// </summary>
        private void UpgradeOneArsenal(string _id)
        {
            CardModel cardModel = _gameDynamicModel.cardWarehouse.Find(_id);

            bool upgradeable = ProgressCardModel(cardModel) >= 1.0f;
            if(arsenalUpgradeIds.Contains(_id)   &&   !upgradeable)  // Si estaba aproved de evolución y se 'desaprovó'
            {
                arsenalUpgradeIds.Remove(_id);
            }
            else if(!arsenalUpgradeIds.Contains(_id)   &&   upgradeable)  // Si no estaba aproved de evolución y ya se aproveó
            {
                arsenalUpgradeIds.Add(_id);
            }
        }

        /// <summary>
        /// Character counterpart of CheckArsenalNumberUpgrades; no test flag is checked, so every
        /// character is evaluated.
        /// </summary>
        private void CheckCharacterNumberUpgrades()
        {
            characterUpgradeIds = new List<string>();
            foreach(CharacterModel characterModel in _gameDynamicModel.characterWarehouse)
            {
                float progress = ProgressCharacterModel(characterModel);
                if(progress >= 1.0f)
                {
                    characterUpgradeIds.Add(characterModel.Id);
                }
            }
        }

        /// <summary>
        /// Same formula and clamping as ProgressCardModel, over the character's EvolutionItems and
        /// EvolutionQuantity tables.
        /// </summary>
        private float ProgressCharacterModel(CharacterModel _charModel)
        {
            int nextLevel = _charModel.Level + 1;
            string itemId = _charModel.staticModel.EvolutionItems[Mathf.Clamp(nextLevel, 0, _charModel.staticModel.EvolutionItems.Length - 1)];
            int numSpecialItems = _gameDynamicModel.GetItemQuantity(itemId);
            int requiredExperience = _charModel.staticModel.EvolutionQuantity[Mathf.Clamp(nextLevel, 0, _charModel.staticModel.EvolutionQuantity.Length - 1)];
            float progress = (float)numSpecialItems / (float)requiredExperience;

            return progress;
        }

        /// <summary>
        /// Unlike UpgradeListArsenal it does not refresh the badge itself; ManageUpgradeMessage
        /// does that after its switch.
        /// </summary>
        private void UpgradeListCharacter(List<string> _ids)
        {
            if(_ids == null)
            {
                return;
            }

            for(int i = 0; i < _ids.Count; i++)
            {
                UpgradeOneCharacter(_ids[i]);
            }
        }

        private void UpgradeOneCharacter(string _id)
        {
            CharacterModel charModel = _gameDynamicModel.characterWarehouse.Find(_id);

            bool upgradeable = ProgressCharacterModel(charModel) >= 1.0f;
            if(characterUpgradeIds.Contains(_id)   &&   !upgradeable)  // Si estaba aproved de evolución y se 'desaprovó'
            {
                characterUpgradeIds.Remove(_id);
            }
            else if(!characterUpgradeIds.Contains(_id)   &&   upgradeable)  // Si no estaba aproved de evolución y ya se aproveó
            {
                characterUpgradeIds.Add(_id);
            }
        }

        /// <summary>
        /// Events of any other type fail the cast and are ignored. Every upgrade event, whatever
        /// its type value, ends by recomputing the arsenal badge.
        /// </summary>
        protected void ManageUpgradeMessage(Zaltanix.Messaging.IMessageBusEvent ev)
        {
            EventUpgradeArsenalNumber eventUpgradeArsenal = ev as EventUpgradeArsenalNumber;
            if(eventUpgradeArsenal != null)
            {
                switch(eventUpgradeArsenal.type)
                {
                    // The ALL_ types rebuild one list, the LIST_ types re-check only the ids
                    // carried by the event, and ALL rebuilds both lists.
                    case EventUpgradeArsenalNumber.TYPE_UPGRADE.ALL_ARSENAL:
                        CheckArsenalNumberUpgrades();
                        break;
                    case EventUpgradeArsenalNumber.TYPE_UPGRADE.ALL_CHARACTER:
                        CheckCharacterNumberUpgrades();
                        break;
                    // ------------------------------------
                    case EventUpgradeArsenalNumber.TYPE_UPGRADE.LIST_ARSENAL:
                        UpgradeListArsenal(eventUpgradeArsenal.upgradeIds);
                        break;
                    case EventUpgradeArsenalNumber.TYPE_UPGRADE.LIST_CHARACTER:
                        UpgradeListCharacter(eventUpgradeArsenal.upgradeIds);
                        break;
                    // ------------------------------------
                    case EventUpgradeArsenalNumber.TYPE_UPGRADE.ALL:
                        InitUpgrades();
                        break;
                }

                SetNumberUpgrades();
            }
        }

        /// <summary>
        /// Saving the current start times makes them the new baseline, which is why the shop badge
        /// can simply be set to 0 here.
        /// </summary>
        protected void ManageNewIncrementalFlashSaleMessage(Zaltanix.Messaging.IMessageBusEvent ev)
        {
            EventNewIncrementalFlashSaleNumber eventNewIncrementalFlashSale = ev as EventNewIncrementalFlashSaleNumber;
            if(eventNewIncrementalFlashSale != null)
            {
                SaveIncrementalFlashSaleStartTimes();
                shopButton.SetNotification(0);

                // Tb en el menú de packs individuales
                _menuProvider.GetMenu<ShopMenu>("ShopMenu", (ShopMenu menu) => {
                    // Only a ShopMenu that is already visible has its characters badge cleared; a
                    // hidden one is left unchanged.
                    if(menu.isVisible)
                    {
                        menu.charactersButton.SetNotification(0);
                    }
                });
            }
        }
        #endregion
    }
}
