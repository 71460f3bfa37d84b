/*
 * A Unity menu that shows one character and lets the player level it up, buy it while locked, view
 * its skills and fill its arsenal loadout. A caller first passes either an owned CharacterModel or
 * a bare static model. OnInAnimationStart then builds the view: it loads shared colors once, fills
 * the labels, spawns a preview entity whose skills feed the skill buttons, and calls Refresh for
 * level, fragments, upgrade cost and stats. Upgrades change the local models first and then call
 * the server; arsenal edits only set a dirty flag, which SendArsenalChanges sends when the menu
 * closes or the app quits. The previous and next buttons reuse the out and in steps to swap
 * characters in place, wrapping around by ui_order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Zenject;
using DG.Tweening;
using System;
using TMPro;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Messaging;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.coreserver.calls;
using zaltanix.inapp;
using zaltanix.resources;
using zaltanix.ui;
using zaltanix.corebase.user;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    public class CharacterInfoMenu : KillShowBasicMenu
    {
        /// <summary>
        /// The character on show. For a locked character it is a throwaway model built in
        /// OnInAnimationStart. It is null between OnOutAnimationFinish and the next setup.
        /// </summary>
        public CharacterModel model { get; private set; }

        public TextMeshProUGUI nameLabel;
        public Image rarityFrame;
        public TextMeshProUGUI levelLabel;
        public Image typeIcon;
        public TextMeshProUGUI typeLabel;
        public Image masteryIcon;
        public TextMeshProUGUI masteryLabel;
        public ScrollRect descriptionScrollRect;
        public TextMeshProUGUI descriptionLabel;
        public GameObject fragmentsWidget;
        public Slider fragmentsProgressBar;
        public Image fragmentsProgressBarForeground;
        public TextMeshProUGUI fragmentsLabel;
        public BasicButton upgradeButton;
        public SkillInfoButton[] skillInfoButtons;
        public StatBarWidget[] statBarWidgets;
        public StatValueWidget[] statValueWidgets;
        public SkillInfoWidget skillInfoWidget;
        public SkinInfosScroller skinInfosScroller;
        public ArsenalLoadoutButton[] arsenalLoadoutButtons;
        public ArsenalLoadoutWidget arsenalLoadoutWidget;
        public GameObject unlockedContainer;
        public GameObject unlockedContainer2;
        public GameObject lockedContainer;
        public GameObject experienceWidget;
        public TextMeshProUGUI experienceEarnedLabel;
        public TextMeshProUGUI maxLevelTitle;
        public CharacterPreviewWidget characterPreviewWidget;
        public BasicButton buyCharacterButton;


        /// <summary>
        /// Services from the Zenject container, filled in before any menu callback runs. The
        /// localplayer id picks the player's own dynamic model.
        /// </summary>
        [Inject]
        private IAssetProvider _assetProvider;
        [Inject]
        private ColorLibrary _colorLibrary;
        [Inject(Id = "localplayer")]
        private GameDynamicModel _gameDynamicModel;
        [Inject]
        private GameStaticModel _gameStaticModel;
        [Inject]
        private ServerTimeController _timeController;
        [Inject]
        private DiContainer _zenject;
        [Inject]
        private Zaltanix.Kernel.IMessageBusGlobalSubscriber _messageBus;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]
        private CharacterFactory _characterFactory;
        [Inject]
        private UserController _userController;
        [Inject]
        private CharacterWarehouse _characterWarehouse;
        [Inject]
        private ItemWarehouse _itemWarehouse;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private InGameSystem _inGameSystem;

        /// <summary>
        /// Static, so every instance shares them. They are read from the color library only once,
        /// on the first OnInAnimationStart of any instance.
        /// </summary>
        private static Color _labelUpgradeColor;
        private static Color _labelDefaultColor;
        private static Color _labelMaxLevelColor;
        private static Color _fragmentsProgressBarUpgradeColor;
        private static Color _fragmentsProgressBarDefaultColor;
        private static Color _fragmentsProgressBarMaxLevelColor;

        /// <summary>
        /// Indexed by CharacterStaticModel.rarity, so rarity must be 0, 1 or 2; any other value
        /// throws in OnInAnimationStart.
        /// </summary>
        private static string[] _rarityNameFrameColorKeys = new string[]
        {
            "characterNameFrameCommon",
            "characterNameFrameRare",
            "characterNameFrameEpic"
        };

        /// <summary>
        /// Sized from the key array above, so one color slot is created for each key.
        /// </summary>
        private static Color[] _rarityNameFrameColors = new Color[_rarityNameFrameColorKeys.Length];

        private static bool _isStaticInitialized = false;
        /// <summary>
        /// Localized pattern taking a stat name and a value text. SetStatBar and CommonSetStatValue
        /// both format through it.
        /// </summary>
        private static string _statFormat;

        /// <summary>
        /// Dirty flag. EquipCardModel sets it, and SendArsenalChanges clears it when it sends the
        /// loadout to the server.
        /// </summary>
        private bool _arsenalChanged;


        /// <summary>
        /// True only when the caller passed an owned CharacterModel. It decides between the locked
        /// and unlocked containers, and it blocks upgrades.
        /// </summary>
        private bool _isUnlocked;


        /// <summary>
        /// Holds the static model for a locked character until OnInAnimationStart builds the
        /// display model from it.
        /// </summary>
        private CharacterStaticModel _tempStaticModel;

        /// <summary>
        /// The preview entity's model. Its skillModels array supplies the skill buttons, and the
        /// arsenal skills go in at positions 3 and up.
        /// </summary>
        private EntityModel _entityModel;

        /// <summary>
        /// Stops a second level-up request while one is running. It is cleared by the failure
        /// callback, by a success with no prizes, and by every OnInAnimationStart.
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// Purchase terms for a locked character, looked up by rarity. Only the locked path sets
        /// it, and OnBuyCharacterButtonClick reads it.
        /// </summary>
        private CharacterInGameStaticModel _characterIngameStaticModel;

        /// <summary>
        /// Highest ui_order among non-preview characters, used to wrap the previous and next
        /// navigation.
        /// </summary>
        private int _maxUiOrder;

        public void SetCharacterStaticModel(CharacterStaticModel newStaticModel)
        {
            _tempStaticModel = newStaticModel;
            model = null;
            _isUnlocked = false;
        }

        public void SetCharacterModel(CharacterModel newModel)
        {
            model = newModel;
            _isUnlocked = true;
        }

        /// <summary>
        /// Must follow SetCharacterModel or SetCharacterStaticModel. The preview character has to
        /// exist before InitSkills reads _entityModel, and InitArsenal runs before Refresh.
        /// </summary>
        public void OnInAnimationStart()
        {
            GetMaxUiOrder();

            // A null model means the locked path. A fake dynamic model is paired with the static
            // one through the factory, so every later step can use model the same way as for an
            // owned character.
            if (model == null)
            {
                CharacterDynamicModel characterDynamicModel = new CharacterDynamicModelFake("s", _tempStaticModel.id);
                model = (CharacterModel)_characterFactory.Create(_tempStaticModel, characterDynamicModel);
                _tempStaticModel = null;
            }

            // Runs once per process, because the flag is static. Menus opened later reuse the
            // cached colors and format.
            if (!_isStaticInitialized)
            {
                _isStaticInitialized = true;

                _labelUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelUpgrade");
                _fragmentsProgressBarUpgradeColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarUpgrade");
                _labelDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelDefault");
                _fragmentsProgressBarDefaultColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarDefault");
                _labelMaxLevelColor = _colorLibrary.GetAssociatedColor("characterFragmentsLabelMaxLevel");
                _fragmentsProgressBarMaxLevelColor = _colorLibrary.GetAssociatedColor("characterFragmentsProgressBarMaxLevel");

                for (int i = 0; i < _rarityNameFrameColorKeys.Length; i++)
                {
                    _rarityNameFrameColors[i] =
                    _colorLibrary.GetAssociatedColor(_rarityNameFrameColorKeys[i]);
                }

                _statFormat = Language.Get("ST_STAT_FORMAT", "STATS");
            }

            CharacterStaticModel characterStaticModel = model.staticModel;

            nameLabel.text = Language.Get(characterStaticModel.name, "CHARACTERS");
            typeIcon.sprite = _assetProvider.ProvideResourceByName<Sprite>(characterStaticModel.GetTypeIconName(), false, CleanType.BURN_SPRITE);
            typeLabel.text = characterStaticModel.GetTypeName();
            descriptionLabel.text = Language.Get(characterStaticModel.description, "CHARACTERS");
            // Setting this to 1 scrolls the description back to its top for each newly shown
            // character.
            descriptionScrollRect.verticalNormalizedPosition = 1f;

            int rarity = characterStaticModel.rarity;

            rarityFrame.color = _rarityNameFrameColors[rarity];

            if (_isUnlocked)
            {
                lockedContainer.SetActive(false);
                unlockedContainer.SetActive(true);
                unlockedContainer2.SetActive(true);

                // An owned character has no purchase terms, so the buy data is cleared here.
                _characterIngameStaticModel = null;
            }
            else
            {
                lockedContainer.SetActive(true);
                unlockedContainer.SetActive(false);
                unlockedContainer2.SetActive(false);


                // The price and currency depend only on rarity, not on the individual character.
                _characterIngameStaticModel = _gameStaticModel.GetCharacterInGameByRarity(rarity);


                ResourceStaticModel resource = _gameStaticModel.GetResource(_characterIngameStaticModel.resource);

                buyCharacterButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resource.icon, false, CleanType.BURN_SPRITE);
                buyCharacterButton.label.text = _characterIngameStaticModel.price.ToDotSeparated("N0");
            }






            characterPreviewWidget.Show();
            // The preview's entityModel is only available after this call, so _entityModel is read
            // just below it.
            characterPreviewWidget.CreatePreviewCharacter(model);
            characterPreviewWidget.EnableControls();

            _entityModel = characterPreviewWidget.entityModel;

            InitSkills();
            InitArsenal();

            Refresh();

            skillInfoWidget.Hide();
            skinInfosScroller.SetModel(model);
            skinInfosScroller.Show();


            // The loadout popup takes this canvas's sorting order so that it layers with the menu.
            arsenalLoadoutWidget.SetSortingOrder(canvas.sortingOrder);
            arsenalLoadoutWidget.Hide();

            // Clears the arsenal flag and the loading flag left from a previous character, since
            // the setup itself changes nothing.
            _arsenalChanged = false;

            _isLoading = false;
        }

        /// <summary>
        /// Redraws everything that depends on the character's level. It runs after setup and again
        /// after a local or server-confirmed upgrade.
        /// </summary>
        private void Refresh()
        {
            // Level is zero-based in the model and one-based on screen, so a Level of 0 shows "1".
            levelLabel.text = (model.Level + 1).ToString();
            InitFragments();
            InitUpgrade();
            InitStats();
        }

        private void InitFragments()
        {
            // Level is zero-based, so with MaxLevel 10 a Level of 9 is the last level. The upgrade
            // controls are then hidden and the max-level title is shown.
            if (model.Level >= model.MaxLevel - 1)
            {
                upgradeButton.gameObject.SetActive(false);
                maxLevelTitle.gameObject.SetActive(true);
                experienceWidget.SetActive(false);
                fragmentsWidget.SetActive(false);
                fragmentsLabel.color = _labelMaxLevelColor;
                fragmentsProgressBarForeground.color = _fragmentsProgressBarMaxLevelColor;
            }
            else
            {
                upgradeButton.gameObject.SetActive(true);
                maxLevelTitle.gameObject.SetActive(false);
                experienceWidget.SetActive(true);
                fragmentsWidget.SetActive(true);

                CharacterStaticModel characterInfo = model.staticModel;
                int upgradeLevel = model.Level + 1;

                // The cost is read for the next level, and the index is clamped so that it never
                // runs past the table. With 5 entries and upgradeLevel 7 the index is 4.
                string itemId = characterInfo.EvolutionItems[Mathf.Clamp(upgradeLevel, 0, characterInfo.EvolutionItems.Length - 1)];
                int quantityAmount = _gameDynamicModel.GetItemQuantity(itemId);
                int quantity = characterInfo.EvolutionQuantity[Mathf.Clamp(upgradeLevel, 0, characterInfo.EvolutionQuantity.Length - 1)];

                fragmentsLabel.text = quantityAmount.ToString() + "/" + quantity.ToString();
                // The cast to float avoids integer division. Holding 12 of 20 gives 0.6 and the
                // default colors; holding 20 or more gives at least 1 and the upgrade colors.
                float progressValue = quantityAmount / (float)quantity;
                fragmentsProgressBar.value = progressValue;

                if (progressValue >= 1f)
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
        /// Takes skill models from the preview entity by position, so the entity needs at least as
        /// many skills as there are buttons or the loop throws.
        /// </summary>
        private void InitSkills()
        {
            for (int i = 0; i < skillInfoButtons.Length; i++)
            {
                SkillInfoButton skillInfoButton = skillInfoButtons[i];
                SkillModel skillModel = _entityModel.skillModels[i];

                skillInfoButton.SetSkillModel(skillModel);
                skillInfoButton.SetClickCallback(OnSkillInfoButtonClick);

                skillInfoButton.Show();
            }
        }

        /// <summary>
        /// A character with fewer cards than buttons gets null cards on the remaining buttons,
        /// which show as empty slots. Each button keeps its position through SetIndex.
        /// </summary>
        private void InitArsenal()
        {
            for (int i = 0; i < arsenalLoadoutButtons.Length; i++)
            {
                ArsenalLoadoutButton arsenalLoadoutButton = arsenalLoadoutButtons[i];
                CardModel cardModel = null;

                if (i < model.arsenalCards.Count)
                {
                    cardModel = model.arsenalCards[i];
                }

                arsenalLoadoutButton.SetCardModel(cardModel);
                arsenalLoadoutButton.SetClickCallback(OnArsenalLoadoutButtonClick);
                arsenalLoadoutButton.SetDropCallback(OnArsenalLoadoutButtonDrop);
                arsenalLoadoutButton.SetSortingOrder(canvas.sortingOrder);
                arsenalLoadoutButton.SetIndex(i);

                arsenalLoadoutButton.Show();
            }
        }

        /// <summary>
        /// The button is always left clickable. OnUpgradeButtonClick does the real checks for
        /// level, fragments and resources, and shows a message for each failure.
        /// </summary>
        private void InitUpgrade()
        {
            ResourceStaticModel resourceStaticModel = _gameStaticModel.GetResource(model.resourcesTypeRequired);

            upgradeButton.icon.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceStaticModel.icon, false, CleanType.BURN_SPRITE);
            upgradeButton.label.text = model.resourcesRequired.ToDotSeparated("N0");

            upgradeButton.button.interactable = true;


            CharacterStaticModel characterStaticModel = model.staticModel;
            // Experience the upgrade grants, read for the next level with a clamped index, the
            // same way as the fragment cost.
            int level = characterStaticModel.experience_obtained[Mathf.Clamp(model.Level + 1, 0, characterStaticModel.experience_obtained.Length - 1)];
            experienceEarnedLabel.text = string.Format(Language.Get("BU_EXPERIENCE_EARNED", "BUILDER"), level.ToDotSeparated("N0"));
        }

        /// <summary>
        /// Fills the tier bars and value rows in order, then hides any unused widgets after the
        /// last filled index.
        /// </summary>
        private void InitStats()
        {
            int level = model.Level + 1;


            int i = 0;
            SetStatBar(i++, SkillInfoWidget.eStatType.DAMAGE, model.staticModel.damage_tier);
            SetStatBar(i++, SkillInfoWidget.eStatType.MOVE_SPEED, model.staticModel.move_speed_tier);
            SetStatBar(i++, SkillInfoWidget.eStatType.DIFFICULTY, model.staticModel.difficulty_tier);

            HideStatBars(i);


            i = 0;
            // Pairs the current max HP with CalculateMaxHp(Level + 1), so the row can show the
            // difference as a signed extra value.
            SetStatValue(i++, SkillInfoWidget.eStatType.HP, model.GetStatValue(StatType.MAX_HP), model.CalculateMaxHp(level));

            HideStatValues(i);
        }


        /// <summary>
        /// SendArsenalChanges must run here, while model is still set; OnOutAnimationFinish clears
        /// model afterwards.
        /// </summary>
        public void OnOutAnimationStart()
        {
            characterPreviewWidget.DisableControls();
            skillInfoWidget.Hide();
            arsenalLoadoutWidget.Hide();

            for (int i = 0; i < arsenalLoadoutButtons.Length; i++)
            {
                ArsenalLoadoutButton arsenalLoadoutButton = arsenalLoadoutButtons[i];
                arsenalLoadoutButton.Deselect();
            }


            SendArsenalChanges();
        }

        /// <summary>
        /// Drops every reference to the character, so the next OnInAnimationStart starts from
        /// whatever was set last.
        /// </summary>
        public void OnOutAnimationFinish()
        {
            characterPreviewWidget.Hide();

            _tempStaticModel = null;
            model = null;
            _entityModel = null;
            _characterIngameStaticModel = null;

            for (int i = 0; i < skillInfoButtons.Length; i++)
            {
                SkillInfoButton skillInfoButton = skillInfoButtons[i];
                skillInfoButton.Hide();
            }

            for (int i = 0; i < arsenalLoadoutButtons.Length; i++)
            {
                ArsenalLoadoutButton arsenalLoadoutButton = arsenalLoadoutButtons[i];
                arsenalLoadoutButton.Hide();
            }

            skinInfosScroller.Hide();
        }

        /// <summary>
        /// Sends pending loadout edits if the app closes while the menu is open.
        /// </summary>
        protected override void HandleApplicationQuit()
        {
            SendArsenalChanges();
        }

        /// <summary>
        /// Checks run in order: visible, unlocked, below max level, enough fragments, enough
        /// currency, not already loading. Each failure shows a message or returns. The local data
        /// changes before the server call.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (!isVisible)
            {
                return;
            }

            if (!_isUnlocked)
            {
                string body = Language.Get("BU_CHARACTER_UPGRADE_ERROR_LOCKED", "BUILDER");
                DoozyUI.UIManager.ShowNotification("Notification-KillShow", 3.5f, false, body);
                return;
            }

            // Check level?
            if (model.Level >= model.MaxLevel - 1)
            {
                // Same last-level rule as in InitFragments.
                string body = Language.Get("BU_CHARACTER_UPGRADE_ERROR_MAX_LEVEL", "BUILDER");
                DoozyUI.UIManager.ShowNotification("Notification-KillShow", 3.5f, false, body);
                return;
            }


            // Check fragments
            string fragmentType = model.fragmentType;
            // The check uses fragmentType and fragmentsRequired from the model.
            int fragmentQuantity = _gameDynamicModel.GetItemQuantity(fragmentType);
            int fragmentsRequired = model.fragmentsRequired;

            if (fragmentQuantity < fragmentsRequired)
            {
                string body = string.Format(Language.Get("BU_CHARACTER_UPGRADE_ERROR_FRAGMENTS_REQUIRED", "BUILDER"), model.fragmentsRequired.ToDotSeparated("N0"));
                DoozyUI.UIManager.ShowNotification("Notification-KillShow", 3.5f, false, body);
                return;
            }

            // Check resource
            string resourcesTypeRequired = model.resourcesTypeRequired;

            // Not enough currency opens a popup that can lead to the shop instead of a short
            // notice.
            if (_userController.GetResourceAmount(resourcesTypeRequired) < model.resourcesRequired)
            {
                string resourceTitle = string.Format(Language.Get(resourcesTypeRequired + "_QUANTITY", "RESOURCES"), model.resourcesRequired.ToDotSeparated("N0"));
                string body = string.Format(Language.Get("BU_CHARACTER_UPGRADE_ERROR_RESOURCES_REQUIRED_DESCRIPTION", "BUILDER"), resourceTitle);

                GoToMenuPopup goToMenuPopup = _menuProvider.GetMenuNow<GoToMenuPopup>("GoToMenuPopup");
                goToMenuPopup.SetTitleText(Language.Get("BU_CHARACTER_UPGRADE_ERROR_RESOURCES_REQUIRED_TITLE", "BUILDER"));
                goToMenuPopup.SetDescriptionText(body);
                goToMenuPopup.SetAcceptButtonText(Language.Get("BU_GO_TO_STORE_BUTTON", "BUILDER"));
                // Category 1 is passed to the shop for the upgrade case; the buy path passes 0.
                goToMenuPopup.SetAcceptButtonCallback(() => OnGoToStoreButtonClick(1));
                goToMenuPopup.SetCancelButtonCallback(null);
                goToMenuPopup.Show();
                return;
            }


            if (_isLoading)
            {
                return;
            }

            // Set only after every check has passed, so a refused click never locks the button.
            _isLoading = true;


            CallCharacterLevelUp call = _zenject.Resolve<CallCharacterLevelUp>();
            call.time = _timeController.GetServerTimestamp();
            CharacterModel characterModel = model;
            string characterId = characterModel.Id;
            // The id is captured now, so that the callback can tell whether the menu still shows
            // this character when the reply arrives.
            call.characterId = characterId;


            ItemDynamicModel itemDynamicModel = _gameDynamicModel.GetItemByTemplateId(fragmentType);
            // Fragments are spent locally before the server answers. A stack that drops to zero or
            // below is removed from the player model and from the item warehouse.
            itemDynamicModel.quantity -= fragmentsRequired;

            if (itemDynamicModel.quantity <= 0)
            {
                _gameDynamicModel.RemoveItem(itemDynamicModel.id);
                _itemWarehouse.Unregister(itemDynamicModel.id);
            }


            CharacterDynamicModel characterDynamicModelPrincipal = (CharacterDynamicModel)_gameDynamicModel.GetMainCharacter();
            CharacterStaticModel characterStaticModelPrincipal = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterDynamicModelPrincipal.templateId);

            int experience = model.experienceObtained;
            // The upgrade also gives experience to the player's main character, which may be a
            // different character from the one upgraded here.
            characterDynamicModelPrincipal.xp += experience;

            int characterPrincipalIndex = Mathf.Min(characterDynamicModelPrincipal.level, characterStaticModelPrincipal.ExperienceRequired.Length - 1);
            int requiredExperience = Mathf.FloorToInt((float)characterStaticModelPrincipal.ExperienceRequired[characterPrincipalIndex]);

            // The loop allows several level-ups at once, and the last table entry is reused past
            // its end. With a table of [100, 200], level 0 and xp 230: xp becomes 130 and level 1,
            // then 130 < 200 stops the loop.
            while (characterDynamicModelPrincipal.xp >= requiredExperience)
            {
                characterDynamicModelPrincipal.xp -= requiredExperience;
                characterDynamicModelPrincipal.level++;

                characterPrincipalIndex = Mathf.Min(characterDynamicModelPrincipal.level, characterStaticModelPrincipal.ExperienceRequired.Length - 1);
                requiredExperience = Mathf.FloorToInt((float)characterStaticModelPrincipal.ExperienceRequired[characterPrincipalIndex]);
            }


            characterModel.Level++;
            // After Level changes, Init rebuilds the model. The preview entity is then refreshed
            // with the new max HP while keeping its move speed.
            characterModel.Init();
            _entityModel.Init(characterModel.GetStatValue(StatType.MAX_HP), _entityModel.GetStatValue(KillShowStatType.MOVE_SPEED));

            for (int i = 0; i < _entityModel.skillModels.Length; i++)// Actualizar level de las skills
            {
                SkillModel skillModel = _entityModel.skillModels[i];
                // Each of the entity's skills, including the arsenal skills, follows the
                // character's new level.
                skillModel.dynamicModel.level = characterModel.Level;
            }

            // The screen shows the upgrade right away, without waiting for the server.
            Refresh();


            call.Call((callObject) =>
              {
                  // The player may have moved to another character while the call was running, so
                  // the view is redrawn only when it still shows the upgraded one.
                  if (model != null && model.Id == characterId)
                  {
                      Refresh();
                  }

                  _messageBus.Notify(new EventUpgradeArsenalNumber(EventUpgradeArsenalNumber.TYPE_UPGRADE.LIST_CHARACTER, new List<string>() { characterId }));

                  // When the server returns prizes, the top and side bars are hidden and the
                  // level-up menu is shown; _isLoading stays set in that branch.
                  if (call.prizes != null)
                  {
                      _menuProvider.GetMenu<LevelUpMenu>("LevelUpMenu", (menu) =>
                      {
                          TopWidgetBar topWidgetBar = _menuProvider.GetMenuNow<TopWidgetBar>("TopWidgetBar");
                          topWidgetBar.Hide();

                          SideWidgetBar sideWidgetBar = _menuProvider.GetMenuNow<SideWidgetBar>("SideWidgetBar");
                          sideWidgetBar.Hide();

                          menu.SetPreviousMenu(OpenGachaMenu.ePreviousMenu.CHARACTER_INFO_MENU);

                          menu.SetCharacterModel(characterModel);

                          menu.SetPrizes(call.prizes);
                          _menuController.ShowMainMenu(menu, true);
                      });
                  }
                  else
                  {
                      _isLoading = false;
                  }
              },
              (callObject) =>
              {
                  // A failed call only re-enables the button and raises a sync error; the local
                  // changes made above are not rolled back here.
                  _isLoading = false;
                  _messageBus.Notify(new SyncErrorEvent());
              });
        }

        /// <summary>
        /// Loads the shop menu and opens it at the given category.
        /// </summary>
        private void OnGoToStoreButtonClick(int categoryId)
        {
            _menuProvider.GetMenu<ShopMenu>("ShopMenu", (menu) =>
            {
                menu.SetInitialCategory(categoryId);
                _menuController.ShowMainMenu(menu, true);
            });
        }

        /// <summary>
        /// Hold-to-view: pressing shows the skill's details and releasing hides them.
        /// </summary>
        private void OnSkillInfoButtonClick(SkillInfoButton skillInfoButton, bool isPointerDown)
        {
            if (isPointerDown)
            {
                skillInfoWidget.SetSkillInfoButton(skillInfoButton);
                skillInfoWidget.SetSkillModel(skillInfoButton.model);
                skillInfoWidget.Show();
            }
            else
            {
                skillInfoWidget.Hide();
            }
        }

        private void OnArsenalLoadoutButtonClick(ArsenalLoadoutButton arsenalLoadoutButton)
        {
            // Clicking the slot that is already open in the visible popup does nothing.
            if (arsenalLoadoutWidget.isShown && arsenalLoadoutWidget.selectedLoadoutButton == arsenalLoadoutButton)
            {
                return;
            }

            arsenalLoadoutWidget.SetClickCallback(OnArsenalCardWidgetClick);
            arsenalLoadoutWidget.SetSelectedLoadoutButton(arsenalLoadoutButton);
            // This assumes two loadout slots: slot 0 names slot 1 as the other equipped slot, and
            // slot 1 names slot 0.
            int alreadyEquippedIndex = (arsenalLoadoutButton.index + 1) % 2;
            ArsenalLoadoutButton alreadyEquippedArsenalLoadoutButton = arsenalLoadoutButtons[alreadyEquippedIndex];
            arsenalLoadoutWidget.SetAlreadyEquippedLoadoutButton(alreadyEquippedArsenalLoadoutButton);
            arsenalLoadoutWidget.Show();
        }

        /// <summary>
        /// Dragging a card onto a slot and picking it in the popup both go through EquipCardModel.
        /// </summary>
        private void OnArsenalLoadoutButtonDrop(ArsenalLoadoutButton arsenalLoadoutButton, CardModel cardModel)
        {
            EquipCardModel(arsenalLoadoutButton, cardModel);
        }

        private void OnArsenalCardWidgetClick(ArsenalCardWidget cardWidget)
        {
            ArsenalLoadoutButton arsenalLoadoutButton = arsenalLoadoutWidget.selectedLoadoutButton;
            EquipCardModel(arsenalLoadoutButton, cardWidget.model);
        }

        /// <summary>
        /// Looks for the card on any slot first. If it is already on the target slot, nothing
        /// happens. If it sits on the other slot, the two slots swap. Otherwise a new arsenal skill
        /// is created and the card goes into the target slot.
        /// </summary>
        private void EquipCardModel(ArsenalLoadoutButton arsenalLoadoutButton, CardModel cardModel)
        {
            int index = -1;

            for (int i = 0; i < arsenalLoadoutButtons.Length; i++)
            {
                ArsenalLoadoutButton lb = arsenalLoadoutButtons[i];

                if (lb.model == cardModel)
                {
                    index = i;
                    break;
                }
            }

            // A card dropped on its own slot changes nothing and does not mark the loadout as
            // changed.
            if (index == arsenalLoadoutButton.index)
            {
                return;
            }

            _arsenalChanged = true;

            if (index >= 0)
            {
                // Pads both lists to one entry per button, so the fixed slot indexes below stay in
                // range.
                for (int i = model.arsenalCards.Count; i < arsenalLoadoutButtons.Length; i++)
                {
                    model.arsenalCards.Add(null);
                    model.dynamicModel.arsenal.Add(null);
                }

                // The swap branch always swaps slots 0 and 1, matching the two-slot pairing in
                // OnArsenalLoadoutButtonClick.
                CardModel tempModel = model.arsenalCards[1];
                model.arsenalCards[1] = model.arsenalCards[0];
                model.arsenalCards[0] = tempModel;

                // Arsenal skills sit after the first three entity skills, so slot 0 maps to
                // skillModels[3] and slot 1 to skillModels[4]. The swapped skills also have their
                // stored index updated.
                int indexOffset = 3;

                SkillModel tempSkillModel = _entityModel.skillModels[indexOffset + 1];
                _entityModel.skillModels[indexOffset + 1] = _entityModel.skillModels[indexOffset];
                _entityModel.skillModels[indexOffset] = tempSkillModel;
                _entityModel.skillModels[indexOffset + 1].SetSkillIndex(indexOffset + 1);
                if (tempSkillModel != null)
                    tempSkillModel.SetSkillIndex(indexOffset);

                // Rewrites the id list from the card list after the swap, so the list sent to the
                // server matches the slots on screen.
                for (int i = 0; i < arsenalLoadoutButtons.Length; i++)
                {
                    ArsenalLoadoutButton lb = arsenalLoadoutButtons[i];
                    CardModel m = model.arsenalCards[i];

                    if (m != null)
                    {
                        model.dynamicModel.arsenal[i] = m.id;
                    }
                    else
                    {
                        model.dynamicModel.arsenal[i] = null;
                    }

                    lb.SetCardModel(m);
                    lb.Refresh();
                }
            }
            else
            {
                // A character that has never had an arsenal gets a new id list before padding.
                if (model.dynamicModel.arsenal == null)
                {
                    model.dynamicModel.arsenal = new List<string>();
                }

                for (int i = model.arsenalCards.Count; i < arsenalLoadoutButtons.Length; i++)
                {
                    model.arsenalCards.Add(null);
                    model.dynamicModel.arsenal.Add(null);
                }

                // The card's template and level build the skill that the preview entity uses for
                // this slot.
                SkillModel skillModel = _entitySystem.CreateSkillModelByTemplateID(cardModel.templateId, cardModel.level);
                skillModel.type = ESkillType.Arsenal;


                int indexOffset = 3;
                // Replaces any skill already at this slot; with offset 3, slot 1 writes
                // skillModels[4].
                _entityModel.skillModels[indexOffset + arsenalLoadoutButton.index] = skillModel;

                model.arsenalCards[arsenalLoadoutButton.index] = cardModel;
                model.dynamicModel.arsenal[arsenalLoadoutButton.index] = cardModel.id;
                arsenalLoadoutButton.SetCardModel(cardModel);
                arsenalLoadoutButton.Refresh();
            }

            // Keeps the open popup in step with the new equipped state.
            if (arsenalLoadoutWidget.isShown)
            {
                arsenalLoadoutWidget.Refresh();
            }
        }

        /// <summary>
        /// Sends the whole current id list, not a diff. The flag is cleared before the call, so a
        /// failure raises a sync error but is not sent again.
        /// </summary>
        private void SendArsenalChanges()
        {
            if (!_arsenalChanged)
            {
                return;
            }

            _arsenalChanged = false;

            CallUpdateArsenal call = _zenject.Resolve<CallUpdateArsenal>();
            call.time = _timeController.GetServerTimestamp();
            CharacterModel model = this.model;
            call.characterId = model.Id;
            call.arsenalCardIds = model.dynamicModel.arsenal;
            call.Call((callObject) =>
              {
              },
              (callObject) =>
              {
                  _messageBus.Notify(new SyncErrorEvent());
              });
        }

        /// <summary>
        /// Tier bars show only the name. An empty value is passed to the shared stat format, and
        /// the tier comes from static data.
        /// </summary>
        private void SetStatBar(int index, SkillInfoWidget.eStatType type, int tierIndex)
        {
            // Set stat icon
            StatBarWidget statWidget = statBarWidgets[index];
            Sprite iconSprite = _assetProvider.ProvideResourceByName<Sprite>(SkillInfoWidget.GetStatIcon(type), false);
            statWidget.SetIcon(iconSprite);

            // Set stat name
            string statText = string.Format(_statFormat, Language.Get(type.ToString(), "STATS"), string.Empty);
            statWidget.SetNameLabel(statText);

            // Set stat tier
            statWidget.SetTier(tierIndex);

            statWidget.Show();
        }

        private void SetStatValue(int index, SkillInfoWidget.eStatType type, float currentValue, float nextValue)
        {
            StatValueWidget statWidget = statValueWidgets[index];

            // Set stat value
            float diffValue = nextValue - currentValue;

            // The format gives a plus or minus sign and up to two decimals, and "0" when zero,
            // using the shared number format info. For example, 250 gives "+250" and -1.5 gives
            // "-1.5". A zero difference shows no extra text.
            if (diffValue != 0)
            {
                string diffValueText = diffValue.ToString("+#,##0.##;-#,##0.##;0", SkillInfoWidget.numberFormatInfo);
                statWidget.SetNextValue(diffValueText);
            }
            else
            {
                statWidget.SetNextValue(string.Empty);
            }

            // Each stat type has its own "_FORMAT" localization key that wraps the number with its
            // unit.
            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString("#,##0.##", SkillInfoWidget.numberFormatInfo));

            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Same as the overload above but without a next value, for stats that do not change on
        /// upgrade.
        /// </summary>
        private void SetStatValue(int index, SkillInfoWidget.eStatType type, float currentValue)
        {
            StatValueWidget statWidget = statValueWidgets[index];

            statWidget.SetNextValue(string.Empty);

            string currentValueText = string.Format(Language.Get(type.ToString() + "_FORMAT", "STATS"), currentValue.ToString("#,##0.##", SkillInfoWidget.numberFormatInfo));

            CommonSetStatValue(statWidget, type, currentValueText);
        }

        /// <summary>
        /// Shows only the stat's icon and name, with no value at all.
        /// </summary>
        private void SetStatValue(int index, SkillInfoWidget.eStatType type)
        {
            StatValueWidget statWidget = statValueWidgets[index];

            statWidget.SetNextValue(string.Empty);

            CommonSetStatValue(statWidget, type, string.Empty);
        }

        /// <summary>
        /// Shared final step for every value row: it sets the icon, puts the name and value into
        /// the stat format, and shows the widget.
        /// </summary>
        private void CommonSetStatValue(StatValueWidget statWidget, SkillInfoWidget.eStatType type, string currentValueText)
        {
            // Set stat icon
            Sprite iconSprite = _assetProvider.ProvideResourceByName<Sprite>(SkillInfoWidget.GetStatIcon(type), false);
            statWidget.SetIcon(iconSprite);

            // Set stat name
            string statText = string.Format(_statFormat, Language.Get(type.ToString(), "STATS"), currentValueText);
            statWidget.SetCurrentValue(statText);

            statWidget.Show();
        }

        /// <summary>
        /// Hides every widget from the given index to the end, so rows left over from another
        /// layout never stay visible.
        /// </summary>
        private void HideStatBars(int index)
        {
            for (int i = index; i < statBarWidgets.Length; i++)
            {
                StatBarWidget statWidget = statBarWidgets[i];
                statWidget.Hide();
            }
        }

        private void HideStatValues(int index)
        {
            for (int i = index; i < statValueWidgets.Length; i++)
            {
                StatValueWidget statWidget = statValueWidgets[i];
                statWidget.Hide();
            }
        }

        /// <summary>
        /// Gives 0 when no non-preview character exists. Preview characters are skipped, so
        /// navigation never wraps past the highest visible ui_order.
        /// </summary>
        private void GetMaxUiOrder()
        {
            _maxUiOrder = 0;

            foreach (string characterId in _gameStaticModel.Characters)
            {
                CharacterStaticModel characterStaticModel = (CharacterStaticModel)_gameStaticModel.GetCharacter(characterId);

                if (!characterStaticModel.is_preview && characterStaticModel.ui_order > _maxUiOrder)
                {
                    _maxUiOrder = characterStaticModel.ui_order;
                }
            }
        }


        /// <summary>
        /// Returns to the collection menu. It also runs after a successful purchase, so the
        /// collection shows the new character.
        /// </summary>
        public void OnCharacterCloseButtonClick()
        {
            CollectionMenu collectionMenu = _menuProvider.GetMenuNow<CollectionMenu>("CollectionMenu");
            _menuController.ShowMainMenu(collectionMenu, true);
        }

        /// <summary>
        /// Only a locked character can be bought, because only the locked path sets
        /// _characterIngameStaticModel. The currency check is done locally before any server call.
        /// </summary>
        public void OnBuyCharacterButtonClick()
        {
            if (!isVisible)
            {
                return;
            }

            string resourceId = _characterIngameStaticModel.resource;
            int price = _characterIngameStaticModel.price;

            if (_userController.GetResourceAmount(resourceId) < price)
            {
                string resourceTitle = string.Format(Language.Get(resourceId + "_QUANTITY", "RESOURCES"), price.ToDotSeparated("N0"));
                string body = string.Format(Language.Get("BU_CHARACTER_UNLOCK_ERROR_RESOURCES_REQUIRED_DESCRIPTION", "BUILDER"), resourceTitle);

                GoToMenuPopup goToMenuPopup = _menuProvider.GetMenuNow<GoToMenuPopup>("GoToMenuPopup");
                goToMenuPopup.SetTitleText(Language.Get("BU_CHARACTER_UNLOCK_ERROR_RESOURCES_REQUIRED_TITLE", "BUILDER"));
                goToMenuPopup.SetDescriptionText(body);
                goToMenuPopup.SetAcceptButtonText(Language.Get("BU_GO_TO_STORE_BUTTON", "BUILDER"));
                goToMenuPopup.SetAcceptButtonCallback(() => OnGoToStoreButtonClick(0));
                goToMenuPopup.SetCancelButtonCallback(null);
                goToMenuPopup.Show();
                return;
            }


            // The wait popup stays up for the whole server call, and both callbacks hide it.
            ShowWaitPopup();

            CallBuyCharacterInGame callBuyCharacterInGame = _zenject.Resolve<CallBuyCharacterInGame>();
            callBuyCharacterInGame.inGameId = _characterIngameStaticModel.id;
            callBuyCharacterInGame.characterId = model.TemplateId;
            callBuyCharacterInGame.Call((callObject) =>
            {
                HideWaitPopup();

                // Reports the completed purchase with an id built from the offer id and the
                // character template, joined by an underscore.
                _inGameSystem.SendEvents(_characterIngameStaticModel.id + "_" + model.TemplateId, price, resourceId, 0, null);

                OnCharacterCloseButtonClick();
            },
            (callObject) =>
            {
                HideWaitPopup();
                OnPurchaseError(Language.Get("ME_ERROR_INGAME_PURCHASE_TITLE", "MESSAGES"), Language.Get("ME_ERROR_INGAME_PURCHASE_DESC", "MESSAGES"), Language.Get("ME_ERROR_INGAME_PURCHASE_ACCEPT", "MESSAGES"));
            });
        }

        private void ShowWaitPopup()
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.SetTitleText(Language.Get("ME_WAIT_PURCHASE_TITLE", "MESSAGES"));
            waitPopup.SetDescriptionText(Language.Get("ME_WAIT_PURCHASE_DESC", "MESSAGES"));
            waitPopup.Show();
        }

        private void HideWaitPopup()
        {
            WaitPopup waitPopup = _menuProvider.GetMenuNow<WaitPopup>("WaitPopup");
            waitPopup.Hide();
        }

        private void OnPurchaseError(string title, string description, string acceptText)
        {
            LabelPopup labelPopup = _menuProvider.GetMenuNow<LabelPopup>("LabelPopup");
            labelPopup.SetTitleText(title);
            labelPopup.SetDescriptionText(description);
            labelPopup.SetAcceptButtonText(acceptText);
            labelPopup.SetAcceptButtonCallback(null);
            labelPopup.Show();
        }

        /// <summary>
        /// Navigation uses ui_order, not list position. Going past either end wraps around in
        /// ShowCharacterByUiOrder.
        /// </summary>
        public void OnPreviousCharacterButtonClick()
        {
            ShowCharacterByUiOrder(model.staticModel.ui_order - 1);
        }

        public void OnNextCharacterButtonClick()
        {
            ShowCharacterByUiOrder(model.staticModel.ui_order + 1);
        }

        private void ShowCharacterByUiOrder(int uiOrder)
        {
            // Wraps over the range 0 to _maxUiOrder. With _maxUiOrder 5, -1 becomes 5 and 6
            // becomes 0.
            if (uiOrder < 0)
            {
                uiOrder += _maxUiOrder + 1;
            }
            else if (uiOrder > _maxUiOrder)
            {
                uiOrder -= _maxUiOrder + 1;
            }

            CharacterStaticModel characterStaticModel = _gameStaticModel.GetCharacterByUiOrder(uiOrder);
            // The warehouse returns an owned model, or null when the character is locked. That
            // result picks the setup call below.
            CharacterModel characterModel = _characterWarehouse.Find(characterStaticModel.id);

            // The out and in steps run directly with no animation. This sends pending arsenal
            // edits for the previous character and clears its state before the next character
            // loads.
            OnOutAnimationStart();
            OnOutAnimationFinish();

            if (characterModel != null)
            {
                SetCharacterModel(characterModel);
            }
            else
            {
                SetCharacterStaticModel(characterStaticModel);
            }

            OnInAnimationStart();
        }
    }
}
