/*
 * Runs a preview mode during a battle, where the local character can be swapped to any character
 * template, arsenal cells and animation actions can be tried, and skills stay charged. One button
 * switches to the preview camera and hides the HUD and battle menu, and another returns to normal
 * play and restores the camera smoothing that was saved when the popup opened. Three toggle
 * buttons open one scroller at a time and give it a click handler. A character click rebuilds the
 * character in place: the entity, its attack and health models and the character id are kept,
 * while the skills, stats, mesh and animations come from the new template. The battle menu is then
 * reinitialised.
 */
using zaltanix.corebase.user;
using Zaltanix.RPG.Stats;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using PreviewCellView = zaltanix.killshow.PreviewCellView;
using PreviewActionsScroller = zaltanix.killshow.PreviewActionsScroller;
using PreviewArsenalScroller = zaltanix.killshow.PreviewArsenalScroller;
using PreviewCharactersScroller = zaltanix.killshow.PreviewCharactersScroller;
using zaltanix.ui;

namespace zaltanix.killshow
{
    public class PreviewPopup : KillShowBasicPopup
    {
        public GameObject scrollerFrame;
        public PreviewActionsScroller previewActionsScroller;
        public PreviewArsenalScroller previewArsenalScroller;
        public PreviewCharactersScroller previewCharactersScroller;

        [Inject]
        private GameController _gameController;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private MenuProvider _menuProvider;
        [Inject]
        private CharacterSystem _characterSystem;
        [Inject]        
        private CharacterFactory _characterFactory;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private ServerBattleController _serverBattleController;

        /// <summary>
        /// Saved in OnInAnimationStart and written back by the free-play button after the preview
        /// button set smoothing to 0; both buttons need OnInAnimationStart to have run first.
        /// </summary>
        private float _smoothTime;
        private SmoothFollowing _smoothFollowing;
        /// <summary>
        /// The arsenal slot whose highlighted cell is deselected on the next arsenal click; reset
        /// to 0 on each show and wrapped by the arsenal count.
        /// </summary>
        private int _nextArsenalIndex;

        #region FSM Callbacks
        public void OnInAnimationStart()
        {
            _smoothFollowing = _gameController.gameCamera.GetComponent<SmoothFollowing>();
            _smoothTime = _smoothFollowing.smoothTime;

            scrollerFrame.SetActive(false);
            _nextArsenalIndex = 0;
        }
        #endregion

        #region OnClickButton

        public void OnFreePlayButtonClick()
        {
            //Camera switching
            _gameController.previewCamera.gameObject.SetActive(false);
            _gameController.gameCamera.enabled = true;

            //Entity Healthbar
            _inputSystem.localCharacter.entityHudWidget.gameObject.SetActive(true);

            //Time setting
            _smoothFollowing.smoothTime = _smoothTime;

            BattleMenu battleMenu = _menuProvider.GetMenuNow<BattleMenu>("BattleMenu");
            battleMenu.container.SetActive(true);
        }

        public void OnPreviewButtonClick()
        {
            //Camera switching
            _gameController.previewCamera.gameObject.SetActive(true);
            _gameController.gameCamera.enabled = false;

            //Entity Healthbar
            _inputSystem.localCharacter.entityHudWidget.gameObject.SetActive(false);

            //Time setting
            _smoothFollowing.smoothTime = 0;

            BattleMenu battleMenu = _menuProvider.GetMenuNow<BattleMenu>("BattleMenu");
            battleMenu.container.SetActive(false);
        }

        /// <summary>
        /// Clicking the open scroller's button closes it with the frame; otherwise it opens and the
        /// other two close, so at most one is visible.
        /// </summary>
        public void OnCharactersButtonClick()
        {
            if (previewCharactersScroller.gameObject.activeInHierarchy)
            {
                previewCharactersScroller.Hide();
                scrollerFrame.SetActive(false);
            }
            else
            {
                previewCharactersScroller.SetClickCallback(OnCharacterPreviewCellViewClick);
                previewCharactersScroller.Show();
                previewActionsScroller.Hide();
                previewArsenalScroller.Hide();

                scrollerFrame.SetActive(true);
            }
        }

        public void OnArsenalButtonClick()
        {
            if (previewArsenalScroller.gameObject.activeInHierarchy)
            {
                previewArsenalScroller.Hide();
                scrollerFrame.SetActive(false);
            }
            else
            {
                previewArsenalScroller.SetClickCallback(OnArsenalPreviewCellViewClick);
                previewArsenalScroller.Show();
                previewActionsScroller.Hide();
                previewCharactersScroller.Hide();

                scrollerFrame.SetActive(true);
            }
        }

        public void OnActionsButtonClick()
        {
            if (previewActionsScroller.gameObject.activeInHierarchy)
            {
                previewActionsScroller.Hide();
                scrollerFrame.SetActive(false);
            }
            else
            {
                previewActionsScroller.SetClickCallback(OnActionPreviewCellViewClick);
                previewActionsScroller.Show();
                previewArsenalScroller.Hide();
                previewCharactersScroller.Hide();

                scrollerFrame.SetActive(true);
            }
        }
        #endregion

        private void Update()
        {
            // Each frame, any skill whose chargesLeft is below its static charges is set back to
            // full, so skills can be used again and again in preview.
            if (_inputSystem.localCharacter != null)
            {
                EntityModel entityModel = _inputSystem.localCharacterAttackModel.entityModel;

                if (entityModel.skillModels != null)
                {
                    for (int i = 0; i < entityModel.skillModels.Length; i++)
                    {
                        SkillModel skillModel = entityModel.skillModels[i];
                        if (skillModel.chargesLeft.Value < skillModel.staticModel.charges)
                        {
                            skillModel.chargesLeft.Value = skillModel.staticModel.charges;
                        }
                    }
                }
            }
        }
        

        public void OnCharacterPreviewCellViewClick(PreviewCellView previewCellView)
        {
            CharacterModel characterModel = _inputSystem.localCharacter.model;

            // The cell for the current character's template is deselected first so that only the
            // clicked cell stays highlighted.
            for (int i = 0; i < previewCharactersScroller.enhancedScroller.activeCellViews.Count; i++)
            {
                PreviewCellView localPreviewCellView =
                    (PreviewCellView) previewCharactersScroller.enhancedScroller.activeCellViews[i];
                if (localPreviewCellView.characterStaticModel.id == characterModel.TemplateId)
                {
                    localPreviewCellView.Deselect();
                    break;
                }
            }

            previewCellView.Select();

            CharacterModel previewCharacterModel;
            // Without a prebuilt model, one is made from the template, and its arsenal lists are
            // padded with nulls to the current arsenal length; for example, 3 current cards give 3
            // nulls, so the index writes below stay in range.
            if (previewCellView.characterModel != null)
            {
                previewCharacterModel = previewCellView.characterModel;
            }
            else
            {
                CharacterDynamicModel characterDynamicModel = new CharacterDynamicModel();
                characterDynamicModel.id = characterDynamicModel.templateId = previewCellView.characterStaticModel.id;
                previewCharacterModel = (CharacterModel) _characterFactory.Create(previewCellView.characterStaticModel, characterDynamicModel);
                characterDynamicModel.arsenal = new List<string>();
                for (int i = 0; i < characterModel.arsenalCards.Count; i++)
                {
                    characterDynamicModel.arsenal.Add(null);
                    previewCharacterModel.arsenalCards.Add(null);
                }
            }

            //Set Id
            int characterId = characterModel.id;
            // The old id is reused so that RemoveModel and AddModel below replace the same
            // character system entry.
            previewCharacterModel.id = characterId;

            //Set EntityModel
            EntityModel entityModel = characterModel.entityModel;
            // The same EntityModel, and with it the in-scene entity, is kept; only its contents
            // are rebuilt below.
            previewCharacterModel.entityModel = entityModel;

            //Set Arsenal
            for (int i = 0; i < characterModel.arsenalCards.Count; i++)
            {
                // The current cards carry over unchanged, so a swapped character keeps the
                // player's arsenal.
                CardModel cardModel = characterModel.arsenalCards[i];

                previewCharacterModel.dynamicModel.arsenal[i] = cardModel.templateId;
                previewCharacterModel.arsenalCards[i] = cardModel;
            }

            //Get weapon to copy stats to.
            SkillModel weaponSkillModel = characterModel.entityModel.skillModels[0];

            //Get stats to keep to new weapon skill.
            AttackModel attackModel = weaponSkillModel.attack;
            // The old weapon skill's attack and health models are taken before AddSkill changes
            // entityModel.skillModels.
            HealthModel healthModel = weaponSkillModel.health;

            //Update skill models a copy remove and recreating EntityModel object.
            int level = previewCharacterModel.Level;
            // Weapon, basic and ultimate get ids 0, 1 and 2, and arsenal cards take ids 3 and 4,
            // after which the loop stops; for example, 3 cards yield ids 3 and 4, and the third
            // card gets no skill.
            int id = 0;
            _entitySystem.AddSkill(entityModel, previewCharacterModel.staticModel.weapon_skill, ESkillType.Weapon, level, id++);
            _entitySystem.AddSkill(entityModel, previewCharacterModel.staticModel.basic_skill, ESkillType.Basic, level, id++);
            _entitySystem.AddSkill(entityModel, previewCharacterModel.staticModel.ultimate_skill, ESkillType.Ultimate, level, id++);
            foreach (CardModel cardModel in previewCharacterModel.arsenalCards)
            {
                if (id >= 5)
                {
                    break;
                }
                _entitySystem.AddSkill(entityModel, cardModel.templateId, ESkillType.Arsenal, cardModel.level, id++);
            }

            //Set weapon skill, copy stats to new weapon skill.
            attackModel.weaponSkill = entityModel.skillModels[0];
            attackModel.ultimateSkill = entityModel.skillModels[2];
            attackModel.ammoLeft.Value = attackModel.weaponSkill.GetStatValue(ESkillStat.Resource);

            // Every new skill shares the kept attack and health models, so the ammo and health
            // state carries over to the swapped character.
            for (int i = 0; i < entityModel.skillModels.Length; i++)
            {
                SkillModel skillModel = entityModel.skillModels[i];
                skillModel.attack = attackModel;
                skillModel.health = healthModel;
            }

            //Update base HP and Move speed and init skills
            float maxHp = previewCharacterModel.GetStatValue(Zaltanix.RPG.Stats.StatType.MAX_HP);
            float moveSpeed = previewCharacterModel.GetStatValue(KillShowStatType.MOVE_SPEED);
            // The shared entity takes its max HP and move speed from the new template's stats.
            entityModel.Init(maxHp, moveSpeed);

            //Replace mesh controller
            EntityController entityController = entityModel.controller;
            // The old mesh's animation triggers are cleared, then it is returned to the pool, and
            // a pooled instance of the new template's view takes its place; the HUD is re-pointed
            // at the controller.
            entityController.meshController.animationTrigger.Clear();
            MeshController meshController = GameObjectPool.instance.getObject(previewCharacterModel.staticModel.view).GetComponent<MeshController>();
            GameObjectPool.instance.unloadObject(entityController.meshController.gameObject, true, 0);
            entityController.SetMeshController(meshController);
            entityController.entityHudWidget.SetEntity(entityController);

            //Reset animation states
            AnimationController animationController = entityController.entityReferences.animationController;
            // The action map is emptied so that ProcessMeshController rebuilds it for the new mesh
            // before idle plays.
            animationController.model.actionsByType.Clear();
            animationController.ProcessMeshController();
            animationController.PlayMainAction(ActionModel.eType.Idle);

            // Re-registering under the kept id and setting it on the local character makes later
            // lookups return the preview model.
            _characterSystem.RemoveModel(characterId);
            _characterSystem.AddModel(previewCharacterModel);
            _inputSystem.localCharacter.model = previewCharacterModel;

            BattleMenu battleMenu = _menuProvider.GetMenuNow<BattleMenu>("BattleMenu");
            // The battle menu rebuilds its skill and arsenal buttons from the swapped model and
            // makes them clickable.
            battleMenu.InitSkills();
            battleMenu.InitArsenalCards();
            battleMenu.SetSkillsAsInteractable();
            battleMenu.SetArsenalAsInteractable();
        }

        /// <summary>
        /// Only the highlight changes: the cell for the card in slot _nextArsenalIndex is
        /// deselected, the clicked one is selected, and the slot index advances; with 3 slots it
        /// goes 0, 1, 2, 0.
        /// </summary>
        public void OnArsenalPreviewCellViewClick(PreviewCellView previewCellView)
        {
            CharacterModel characterModel = _inputSystem.localCharacter.model;
            CardModel arsenalCardModel = characterModel.arsenalCards[_nextArsenalIndex];

            for (int i = 0; i < previewArsenalScroller.enhancedScroller.activeCellViews.Count; i++)
            {
                PreviewCellView localPreviewCellView =
                    (PreviewCellView) previewArsenalScroller.enhancedScroller.activeCellViews[i];
                if (localPreviewCellView.cardStaticModel.id == arsenalCardModel.templateId)
                {
                    localPreviewCellView.Deselect();
                    break;
                }
            }

            previewCellView.Select();

            _nextArsenalIndex = (_nextArsenalIndex + 1) % characterModel.dynamicModel.arsenal.Count;
        }

        public void OnActionPreviewCellViewClick(PreviewCellView previewCellView)
        {
            AnimationController animationController =
                _inputSystem.localCharacter.GetComponent<AnimationController>();
            // Toggles the action: if it is already active it is removed, otherwise it plays as the
            // main action.
            ActionModel actionModel = animationController.model.GetActionByType(previewCellView.actionType);
            if (animationController.model.activeActionModels.Contains(actionModel))
            {
                animationController.RemoveAction(actionModel);
            }
            else
            {
                animationController.PlayMainAction(previewCellView.actionType);
            }
        }
    }
}
