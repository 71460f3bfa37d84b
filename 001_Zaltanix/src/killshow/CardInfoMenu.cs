/*
 * Shows a detail popup for one arsenal card and lets the player upgrade it. The caller first
 * supplies the card through SetCardStaticModel (a locked preview) or SetCardModel (an owned card),
 * and may pass the list widget through SetCardWidget. OnInAnimationStart then fills the labels,
 * rarity art and colors, and calls Refresh, which fills the fragment bar, the upgrade cost and the
 * stats. The stats arrive through the ISkillInfoWidget methods, which a skill use model calls back
 * into while Refresh runs. OnUpgradeButtonClick validates the upgrade, applies it to the local
 * models at once, refreshes the view, then sends the server call and reacts to its reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using DoozyUI;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.resources;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using System.Linq;
using zaltanix.corebase;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using zaltanix.killshow;
using Zaltanix.Core.Game.Base.Systems;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls;

namespace zaltanix.killshow
{
    public class CardInfoMenu : KillShowBasicPopup, ISkillInfoWidget
    {
        public Image background;
        public Image illustration;
        public TextMeshProUGUI levelLabel;
        public Image rarityFrame;
        public TextMeshProUGUI rarityLabel;
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionLabel;
        public TextMeshProUGUI experienceEarnedLabel;
        public Slider fragmentsProgressBar;
        public Image fragmentsProgressBarForeground;
        public TextMeshProUGUI fragmentsLabel;

        /// <summary>
        /// Stat rows are filled by index for every category except MINION, which uses the minion
        /// array. HideStatValues hides the unused tail of either array.
        /// </summary>
        public FramedStatValueWidget[] cardStatValueWidgets;
        public TextMeshProUGUI minionStatsTitle;
        public FramedStatValueWidget[] minionStatValueWidgets;

        public BasicButton upgradeButton;

        public GameObject unlockedContainer;
        public GameObject lockedContainer;

        public GameObject minionStatsWidget;
        public GameObject statsWidget;
        public GameObject levelUpWidget;
        public TextMeshProUGUI maxLevelTitle;

        [Inject]
        private IAssetProvider _assetProvider;

        [Inject]
        private ColorLibrary _colorLibrary;

        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private DiContainer _zenject;
        [Inject]
        private IMessageBusGlobalSubscriber _messageBus;

        [Inject]
        private ServerTimeController _timeController;

        [Inject]
        private zaltanix.corebase.user.UserController _userController;

        [Inject]
        private CharacterWarehouse _characterWarehouse;
        [Inject]
        private ItemWarehouse _itemWarehouse;
        [Inject]
        private zaltanix.ui.MenuProvider _menuProvider;

        [Inject]
        private SkillSystem _skillSystem;
        [Inject]
        private EntitySystem _entitySystem;

        /// <summary>
        /// Indexed by card rarity, where 0, 1 and 2 pick the entries in order across this array and
        /// the three below. Rarity must be within 0..2 or the lookups throw.
        /// </summary>
        private static string[] _rarityBackgroundSpriteNames = new string[] { "texture_popup_common_arsenal", "texture_popup_rare_arsenal", "texture_popup_epic_arsenal" };

        private static string[] _rarityNameFrameColorKeys = new string[] { "arsenalFrameCommon", "arsenalFrameRare", "arsenalFrameEpic" };
        private static string[] _rarityBackgroundColorKeys = new string[] { "arsenalBackgroundCommon", "arsenalBackgroundRare", "arsenalBackgroundEpic" };

        private static string[] _rarityLabelKeys = new string[] { "AR_COMMON_TITLE", "AR_RARE_TITLE", "AR_EPIC_TITLE" };

        /// <summary>
        /// Filled from the color library on the first OnInAnimationStart of any instance, in the
        /// same order as their key arrays. Because they are static, every instance shares them.
        /// </summary>
        private static Color[] _rarityNameFrameColors = new Color[_rarityNameFrameColorKeys.Length];
        private static Color[] _rarityBackgroundColors = new Color[_rarityBackgroundColorKeys.Length];

        private ArsenalCardWidget _cardWidget;

        private bool _isUnlocked;
        public CardModel model { get; private set; }

        /// <summary>
        /// Set from an upgrade click until the server reply clears it. It blocks a second request
        /// and is exposed through inRequest. OnInAnimationStart also sets it to false when it
        /// finishes.
        /// </summary>
        private bool _isLoading;

        private static Color _labelUpgradeColor;
        private static Color _labelDefaultColor;
        private static Color _fragmentsProgressBarUpgradeColor;
        private static Color _fragmentsProgressBarDefaultColor;
        private static string _statFormat;
        /// <summary>
        /// Static guard, so the color and format lookups run once per process. _statFormat stays
        /// null until then, and CommonSetStatValue depends on it.
        /// </summary>
        private static bool _isStaticInitialized;


        public void SetCardWidget(ArsenalCardWidget newCardWidget)
        {
            _cardWidget = newCardWidget;
        }

        /// <summary>
        /// Locked preview that pairs the static data with a fresh, empty dynamic model. The locked
        /// container is shown and upgrade clicks are refused.
        /// </summary>
        public void SetCardStaticModel(CardStaticModel newStaticModel)
        {
            model = new CardModel(newStaticModel, new CardDynamicModel());
            _isUnlocked = false;
        }
        
        /// <summary>
        /// Owned card whose model is kept as passed in. The upgrade path increments its dynamic
        /// level directly.
        /// </summary>
        public void SetCardModel(CardModel newModel)
        {
            model = newModel;
            _isUnlocked = true;
        }
        
        /// <summary>
        /// Requires model to be set by one of the two setters first, since it reads
        /// model.staticModel right away.
        /// </summary>
        public void OnInAnimationStart()
        {
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;
                _labelUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelUpgrade");
                _fragmentsProgressBarUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarUpgrade");
                _labelDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelDefault");
                _fragmentsProgressBarDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarDefault");
                for (int i = 0; i < _rarityNameFrameColorKeys.Length; i++)
                {
                    _rarityNameFrameColors[i] = _colorLibrary.GetAssociatedColor(_rarityNameFrameColorKeys[i]);
                }
                for (int i = 0; i < _rarityBackgroundColorKeys.Length; i++)
                {
                    _rarityBackgroundColors[i] = _colorLibrary.GetAssociatedColor(_rarityBackgroundColorKeys[i]);
                }
                _statFormat = Language.Get("ST_STAT_FORMAT", "STATS");
            }

            CardStaticModel cardStaticModel = model.staticModel;

            // The card's static id also serves as the skill id for the name, the description and
            // the icon sprite, which is loaded with a _3x suffix.
            SkillStaticModel currentSkill = _gameStaticModel.GetSkill(cardStaticModel.id);
            nameLabel.text = Language.Get(currentSkill.name, "ARSENAL");
            descriptionLabel.text = Language.Get(currentSkill.description, "ARSENAL");
            illustration.sprite = _assetProvider.ProvideResourceByName<Sprite>(currentSkill.icon + "_3x");

            int cardRarity = cardStaticModel.rarity;
            rarityLabel.text = Language.Get(_rarityLabelKeys[cardRarity], "ARSENAL");
            rarityLabel.color = _rarityBackgroundColors[cardRarity];
            rarityFrame.color = _rarityNameFrameColors[cardRarity];
            background.sprite = _assetProvider.ProvideResourceByName<Sprite>(_rarityBackgroundSpriteNames[cardRarity]);

            if (_isUnlocked)
            {
                lockedContainer.SetActive(false);
                unlockedContainer.SetActive(true);
            }
            else
            {
                lockedContainer.SetActive(true);
                unlockedContainer.SetActive(false);
            }

            // Refresh runs after the containers are toggled, so the fragments, upgrade cost and
            // stats are filled even in the locked state.
            Refresh();

            // Also clears a flag left set by the prize branch of a previous upgrade reply.
            _isLoading = false;
        }

        public void OnOutAnimationFinish()
        {
            //nothing to do
        }

        /// <summary>
        /// Loads the shop menu asynchronously. Once it is ready, the category is preselected, the
        /// shop becomes the main menu and this popup hides. The resources popup in
        /// OnUpgradeButtonClick passes category 1.
        /// </summary>
        public void OnGoToStoreButtonClick(int categoryId)
        {
            Debug.LogError("OnGoToStoreButtonClick");
            _menuProvider.GetMenu<ShopMenu>("ShopMenu", (ShopMenu menu) =>
            {
                menu.SetInitialCategory(categoryId);
                _menuController.ShowMainMenu(menu, true);
                this.Hide();
            });
        }

        /// <summary>
        /// Rebuilds everything that depends on the card level. It is called on open, right after
        /// the local upgrade, and again when the server confirms.
        /// </summary>
        private void Refresh()
        {
            int currentLevel = model.level;
            // Levels are zero-based internally, so level 0 displays as 1.
            levelLabel.text = (currentLevel + 1).ToString();

            InitFragments();
            InitUpgrade();

            // The stats widget is inactive while a skill model for the current level is built. Its
            // RefreshSkillInfo calls back into the SetStatValue, HideStatValues and minion toggle
            // methods below, and the widget is shown again afterward.
            statsWidget.SetActive(false);
            SkillModel skillModel = _entitySystem.CreateSkillModelByTemplateID(model.templateId, currentLevel);
            skillModel.type = ESkillType.Arsenal;
            SkillUseModel skillUseModel = skillModel.GetReferenceSkillUseModel();
            skillUseModel.system = _skillSystem;
            skillUseModel.RefreshSkillInfo(this);
            statsWidget.SetActive(true);
        }

        /// <summary>
        /// At the last level (level &gt;= max_level - 1, e.g. level 4 when max_level is 5), only
        /// the max-level title is shown. Otherwise the fragment count and bar for the next level
        /// are shown.
        /// </summary>
        private void InitFragments()
        {
            if (model.level >= model.staticModel.max_level - 1)
            {
                maxLevelTitle.gameObject.SetActive(true);

                levelUpWidget.SetActive(false);
            }
            else
            {
                maxLevelTitle.gameObject.SetActive(false);

                levelUpWidget.SetActive(true);

                int nextCardLevel = model.level + 1;
                CardStaticModel cardStaticModel = model.staticModel;

                // Per-level tables are indexed by the next level and clamped, so a short table
                // reuses its last entry. For example, next level 3 with three items reads index 2.
                string itemId = cardStaticModel.evolution_items[Mathf.Clamp(nextCardLevel, 0, cardStaticModel.evolution_items.Length - 1)];
                int itemQuantity = _gameDynamicModel.GetItemQuantity(itemId);

                int fragmentsRequired = cardStaticModel.evolution_quantity[Mathf.Clamp(nextCardLevel, 0, cardStaticModel.evolution_quantity.Length - 1)];
                fragmentsLabel.text = itemQuantity.ToString() + "/" + fragmentsRequired.ToString();

                // The bar value is owned divided by required, so 7/10 gives 0.7. At 1 or more, the
                // label and bar switch to the upgrade colors.
                float progress = (float)itemQuantity / (float)fragmentsRequired;
                fragmentsProgressBar.value = progress;

                if (progress >= 1f)//Fragments up to date
                {
                    fragmentsLabel.color = _labelUpgradeColor;
                    fragmentsProgressBarForeground.color = _fragmentsProgressBarUpgradeColor;
                }
                else
                {
                    fragmentsLabel.color = _labelDefaultColor;
                    fragmentsProgressBarForeground.color = _fragmentsProgressBarDefaultColor;
                }
            }
        }

        /// <summary>
        /// Shows the resource icon and amount for the next level's cost, and the experience the
        /// character gains from it. It uses the same clamped next-level indexing as InitFragments.
        /// </summary>
        private void InitUpgrade()
        {
            int nextCardLevel = model.level + 1;
            CardStaticModel cardStaticModel = model.staticModel;

            ResourceStaticModel resourceStaticModel = _gameStaticModel.GetResource(cardStaticModel.evolution_resources[Mathf.Clamp(nextCardLevel, 0, cardStaticModel.evolution_resources.Length - 1)]);

            upgradeButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceStaticModel.icon);
            upgradeButton.label.text = cardStaticModel.evolution_amounts[Mathf.Clamp(nextCardLevel, 0, cardStaticModel.evolution_amounts.Length - 1)].ToDotSeparated("N0");

            upgradeButton.button.interactable = true;

            int expEarned = cardStaticModel.experience_obtained[Mathf.Clamp(model.level + 1, 0, cardStaticModel.experience_obtained.Length - 1)];
            experienceEarnedLabel.text = string.Format(Language.Get("BU_EXPERIENCE_EARNED", "BUILDER"), expEarned.ToDotSeparated("N0"));
        }

        /// <summary>
        /// MINION selects the minion array and any other category selects the card array. The index
        /// is not range checked here.
        /// </summary>
        private FramedStatValueWidget GetStatValueWidget(SkillInfoWidget.eStatCategory category, int index)
        {
            if (category == SkillInfoWidget.eStatCategory.MINION)
            {
                return minionStatValueWidgets[index];
            }
            else
            {
                return cardStatValueWidgets[index];
            }
        }

        //INTERFACE

        public void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type, float currentValue, float nextValue, bool percentage = false)
        {
            FramedStatValueWidget statWidget = GetStatValueWidget(category, index);

            // This overload is used when the next level can change a stat. A nonzero difference is
            // formatted with sign sections, so 2.5 gives +2.5 and -1 gives -1, and a percent sign
            // is appended when percentage is set. A zero difference clears the next value and
            // shows the row in the default style.
            float difference = nextValue - currentValue;
            if (difference != 0)
            {
                string nextValueText = difference.ToString("+#,##0.##;-#,##0.##;0", SkillInfoWidget.numberFormatInfo);
                if (percentage)
                    nextValueText += "%";
                statWidget.SetNextValue(nextValueText);

                statWidget.ShowAsImproved();
            }
            else
            {
                statWidget.SetNextValue(string.Empty);
                statWidget.ShowAsDefault();
            }

            // The current value is placed into the localized <type>_FORMAT string.
            // CommonSetStatValue then wraps it again with the stat name using _statFormat.
            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString("#,##0.##", SkillInfoWidget.numberFormatInfo));
            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Single-value overload: there is no next value, and the row is always shown in the
        /// default style.
        /// </summary>
        public void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type, float currentValue)
        {

            NumberFormatInfo numberFormat = CultureInfo.CurrentUICulture.NumberFormat;

            FramedStatValueWidget statWidget = GetStatValueWidget(category, index);

            statWidget.SetNextValue(string.Empty);
            statWidget.ShowAsDefault();

            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString("#,##0.##", SkillInfoWidget.numberFormatInfo));
            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Shows the icon and name only; the value slot is passed empty.
        /// </summary>
        public void SetStatValue(SkillInfoWidget.eStatCategory category, int index, SkillInfoWidget.eStatType type)
        {
            FramedStatValueWidget statWidget = GetStatValueWidget(category, index);

            statWidget.SetNextValue(string.Empty);
            statWidget.ShowAsDefault();

            CommonSetStatValue(statWidget, type, string.Empty);
        }

        /// <summary>
        /// Shared last step for all three overloads. It sets the icon from the stat type, builds
        /// the text from _statFormat with the localized stat name and the value, and shows the row.
        /// It requires the static setup from OnInAnimationStart.
        /// </summary>
        private void CommonSetStatValue(FramedStatValueWidget statWidget, SkillInfoWidget.eStatType type, string currentValueText)
        {
            Sprite statIcon = _assetProvider.ProvideResourceByName<Sprite>(SkillInfoWidget.GetStatIcon(type));
            statWidget.SetIcon(statIcon);

            string currentValueFormattedText = string.Format(_statFormat, Language.Get(type.ToString(), "STATS"), currentValueText);

            statWidget.SetCurrentValue(currentValueFormattedText);
            statWidget.Show();
        }

        /// <summary>
        /// Hides every widget from index to the end of the chosen array, so index 3 of five widgets
        /// hides rows 3 and 4. The rows before index keep their last values.
        /// </summary>
        public void HideStatValues(SkillInfoWidget.eStatCategory category, int index)
        {
            FramedStatValueWidget[] statWidgets = null;
            if (category == SkillInfoWidget.eStatCategory.MINION)
            {
                statWidgets = minionStatValueWidgets;
            }
            else
            {
                statWidgets = cardStatValueWidgets;
            }

            for (int i = index; i < statWidgets.Length; i++)
            {
                FramedStatValueWidget statWidget = statWidgets[i];
                statWidget.Hide();
            }
        }

        public void EnableMinionStats()
        {
            minionStatsWidget.SetActive(true);
        }

        public void DisableMinionStats()
        {
            minionStatsWidget.SetActive(false);
        }

        //END OF INTERFACE

        public bool inRequest
        {
            get { return _isLoading; }
        }
        
        /// <summary>
        /// Invoked after an upgrade request, with true when the server succeeds and false when it
        /// fails. Null means no callback.
        /// </summary>
        public Action<bool> tutorialCallback;
        
        public void SetTutorialCallback(Action<bool> _tutorialCallback)
        {
            this.tutorialCallback = _tutorialCallback;

        }
        
        /// <summary>
        /// Checks run in this order: visible, unlocked, below max level, enough fragments, enough
        /// resources, no upgrade in flight. Each failure shows a notification and returns, except
        /// missing resources, which opens a popup offering the store instead.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (!isVisible)
            {
                return;
            }
            
            if (!_isUnlocked)
            {
                string errorMessage = Language.Get("BU_CARD_UPGRADE_ERROR_LOCKED", "BUILDER");
                UIManager.ShowNotification("Notification-KillShow", 3.5f, false, errorMessage);
                return;
            }
            else if (model.level >= model.staticModel.max_level - 1)
            {
                string errorMessage = Language.Get("BU_CARD_UPGRADE_ERROR_MAX_LEVEL", "BUILDER");
                UIManager.ShowNotification("Notification-KillShow", 3.5f, false, errorMessage);
                return;
            }

            // This check uses the model's fragmentType and fragmentsRequired, not the clamped
            // evolution tables that InitFragments displays.
            string fragmentType = model.fragmentType;
            int fragmentsQuantity = _gameDynamicModel.GetItemQuantity(fragmentType);
            int fragmentsRequired = model.fragmentsRequired;
            if (fragmentsQuantity < fragmentsRequired)
            {
                string errorMessage = string.Format(Language.Get("BU_CARD_UPGRADE_ERROR_FRAGMENTS_REQUIRED", "BUILDER"), model.fragmentsRequired.ToDotSeparated("N0"));
                UIManager.ShowNotification("Notification-KillShow", 3.5f, false, errorMessage);
                return;
            }

            string resourceType = model.resourcesTypeRequired;
            if (_userController.GetResourceAmount(resourceType) < model.resourcesRequired)
            {
                string resourceName = string.Format(Language.Get(resourceType + "_QUANTITY", "RESOURCES"), model.resourcesRequired.ToDotSeparated("N0"));
                string errorMessage = string.Format(Language.Get("BU_CARD_UPGRADE_ERROR_RESOURCES_REQUIRED_DESCRIPTION", "BUILDER"), resourceName);

                GoToMenuPopup goToStorePopUp = _menuProvider.GetMenuNow<GoToMenuPopup>("GoToMenuPopup");

                goToStorePopUp.SetTitleText(Language.Get("BU_CARD_UPGRADE_ERROR_RESOURCES_REQUIRED_TITLE", "BUILDER"));
                goToStorePopUp.SetDescriptionText(errorMessage);
                goToStorePopUp.SetAcceptButtonText(Language.Get("BU_GO_TO_STORE_BUTTON", "BUILDER"));
                goToStorePopUp.SetAcceptButtonCallback(() =>
                {
                    OnGoToStoreButtonClick(1);
                });
                goToStorePopUp.SetCancelButtonCallback(null);

                goToStorePopUp.Show();

                return;
            }

            if (_isLoading)
            {
                return;
            }
            // From here the upgrade is applied locally before the server answers: fragments are
            // spent, character experience is granted, the card level is raised and the UI is
            // refreshed.
            _isLoading = true;

            CallCardLevelUp call = _zenject.Resolve<CallCardLevelUp>();
            call.time = _timeController.GetServerTimestamp();
            string cardId = model.id;
            call.cardId = cardId;

            ItemDynamicModel itemModel = _gameDynamicModel.GetItemByTemplateId(fragmentType);
            // An item at zero or below is removed from both the dynamic model and the item
            // warehouse.
            itemModel.quantity -= fragmentsRequired;

            if (itemModel.quantity <= 0)
            {
                _gameDynamicModel.RemoveItem(itemModel.id);
                _itemWarehouse.Unregister(itemModel.id);
            }

            CharacterDynamicModel characterModel = (CharacterDynamicModel)_gameDynamicModel.GetMainCharacter();
            CharacterStaticModel characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterModel.templateId);

            int experienceQuantity = model.experienceObtained;

            // Experience carries over across levels, and levels past the end of ExperienceRequired
            // reuse its last entry. Example with [100, 200], level 0, xp 50 and 300 gained: 350
            // becomes 250 at level 1, then 50 at level 2. Index 1 then asks for 200, so the loop
            // stops.
            characterModel.xp += experienceQuantity;

            int levelIndex = Mathf.Min(characterModel.level, characterStaticModel.ExperienceRequired.Length - 1);
            int xpForNextLevel = Mathf.FloorToInt(characterStaticModel.ExperienceRequired[levelIndex]);

            while (characterModel.xp >= xpForNextLevel)
            {
                characterModel.xp -= xpForNextLevel;
                characterModel.level++;

                levelIndex = Mathf.Min(characterModel.level, characterStaticModel.ExperienceRequired.Length - 1);
                xpForNextLevel = Mathf.FloorToInt(characterStaticModel.ExperienceRequired[levelIndex]);
            }

            // Raises the level on the card's dynamic model, so Refresh and the card widget show
            // the new level at once.
            model.dynamicModel.level++;

            Refresh();
            // The widget is captured locally, so the reply refreshes the widget from click time
            // even if SetCardWidget replaces it meanwhile.
            ArsenalCardWidget cardWidget = _cardWidget;
            cardWidget.Refresh();

            call.Call((CallBase callObject) =>
            {
                // Refreshes again only if this popup still shows the same card, since model may
                // have been replaced while the request was pending.
                if (model != null && model.id == cardId)
                {
                    Refresh();
                    cardWidget.Refresh();
                }

                // Broadcasts the upgraded card id on the message bus whether or not the popup
                // still shows that card.
                _messageBus.Notify(new EventUpgradeArsenalNumber(EventUpgradeArsenalNumber.TYPE_UPGRADE.LIST_ARSENAL, new List<string>() { cardId}));

                // With prizes, this popup and the top and side bars hide, and the level-up menu
                // opens with the prizes and the card. _isLoading stays set in this branch until
                // the next OnInAnimationStart.
                if (call.prizes != null)
                {
     
                    _menuProvider.GetMenu<LevelUpMenu>("LevelUpMenu", (LevelUpMenu menu) =>
                    {
                        this.Hide();

                        TopWidgetBar top = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                        top.Hide();
                        SideWidgetBar side = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                        side.Hide();

                        menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.CARD_INFO_MENU);
                        menu.SetPrizes(call.prizes);
                        menu.SetCardModel(model);

                        _menuController.ShowMainMenu(menu, true);
                    });
                }
                else
                {
                    _isLoading = false;
                }

                if (tutorialCallback != null)
                    tutorialCallback(true);

            }
            ,
            (CallBase callObject) =>
            {
                // Failure clears the loading flag and raises a sync error event. The local changes
                // made before the call are not reverted here.
                _isLoading = false;
                _messageBus.Notify(new SyncErrorEvent());

                if (tutorialCallback != null)
                    tutorialCallback(false);
            });
        }
    }
}
