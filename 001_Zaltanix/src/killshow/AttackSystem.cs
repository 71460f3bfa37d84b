/*
 * AttackSystem builds one AttackModel per entity in CreateModel and links it to that entity's AI
 * and move models and to its weapon and ultimate skills, which it picks out of the entity's skill
 * array by ESkillType index. UpdateSystem then runs each model every frame in this order: input,
 * reload, ultimate regeneration, aim refresh. Callers report spending through HandleSkillAttack
 * and hits through ChargeUltimate. Aim widgets come from the pool in pairs with a skill use taken
 * from SkillSystem. Both go back when the widget is freed, and RemoveModel and Clear free a
 * model's widget before dropping it.
 */
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// Turns each owned entity's input into the skill it uses this frame, and keeps its attack
    /// resources: the weapon reloads one round every ReloadDuration seconds while it is not
    /// firing, the ultimate charges with time and with hits, and each use spends its resource.
    /// </summary>
    public class AttackSystem
    {
        [Inject]
        private AISystem _aiSystem;
        [Inject]
        private MoveSystem _moveSystem;
        [Inject]
        private SkillSystem _skillSystem;

        public ModelManager<AttackModel> modelManager { get; private set; }

        public AttackSystem()
        {
            modelManager = new ModelManager<AttackModel>();
        }

        public AttackModel CreateModel(AttackController controller, EntityModel entityModel)
        {
            var model = new AttackModel
            {
                id = entityModel.id,
                entityModel = entityModel,
                controller = controller,
                aiModel = _aiSystem.GetModel(entityModel.id),
                moveModel = _moveSystem.GetModel(entityModel.id),
                weaponSkill = entityModel.skillModels[(int)ESkillType.Weapon],
                ultimateSkill = entityModel.skillModels[(int)ESkillType.Ultimate]
            };
            // A weapon starts with a full clip. Without a weapon, ammo stays 0, so CanUseSkill
            // refuses Weapon.
            if (model.weaponSkill != null)
            {
                model.ammoLeft.Value = model.weaponSkill.GetStatValue(ESkillStat.Resource);
            }
            modelManager.AddModel(model);
            return model;
        }

        public AttackModel GetModel(int id)
        {
            return modelManager.GetModel(id);
        }

        public void RemoveModel(int id)
        {
            AttackModel model = modelManager.GetModel(id);
            if (model != null)
            {
                // Freeing first returns the pooled widget and its skill use to their owners before
                // the model is gone.
                FreeAimWidget(model);
                modelManager.RemoveModel(id);
            }
        }

        public void Clear()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                FreeAimWidget(modelManager.models[i]);
            }
            modelManager.Clear();
        }

        public void UpdateSystem()
        {
            for (int i = 0; i < modelManager.models.Count; i++)
            {
                AttackModel model = modelManager.models[i];
                ReadInput(model);
                Reload(model);

                SkillModel ultimate = model.ultimateSkill;
                // Charge counts down to 0, which means ready. With ultimate_regeneration 0.1 and a
                // 0.5 s frame, 1 becomes 0.95. The clamp keeps it from going below 0.
                if (ultimate != null && model.ultimateChargeLeft.Value > 0f)
                {
                    model.ultimateChargeLeft.Value = Mathf.Max(model.ultimateChargeLeft.Value - ultimate.staticModel.ultimate_regeneration * Time.deltaTime, 0f);
                }

                // An open aim widget is refreshed every frame so it follows the entity's current
                // aim.
                if (model.skillAimingThisFrame != null)
                {
                    model.skillAimingThisFrame.RefreshAim(model.skillAimingThisFrame.aimWidget);
                }
            }
        }

        /// <summary>
        /// A tap uses the selected skill once; a swipe aims it, and keeps using it if it can be
        /// held. A bot's input lasts one frame: its tree gives it again while it attacks, and its
        /// taps wait for its general cooldown.
        /// </summary>
        private void ReadInput(AttackModel model)
        {
            // Cleared every frame, so a skill is used only on frames where the input asks for it.
            model.skillToUseThisFrame = null;
            AIModel input = model.aiModel;
            // Entities with no input model, no entity controller, or a photon view owned by
            // another client read no input here.
            if (input == null || model.entityModel.controller == null || !model.entityModel.controller.photonView.isMine)
            {
                return;
            }

            SkillModel selected = model.selectedSkill;
            // Input counts as a bot's only while its AI controller exists and is enabled;
            // otherwise it is the player's.
            AIController bot = input.controller != null && input.controller.isEnabled ? input.controller : null;
            bool aiming = false;
            switch (input.attackState)
            {
                case EAttackInputState.Tap:
                    // A bot tap during the general cooldown is dropped, not delayed, because the
                    // tap state is reset below either way.
                    if (selected != null && (bot == null || bot.generalCooldown <= 0f))
                    {
                        model.skillToUseThisFrame = selected;
                    }
                    input.attackState = EAttackInputState.None;
                    break;
                case EAttackInputState.Swipe:
                    if (selected != null)
                    {
                        aiming = true;
                        if (selected.canBeHeld)
                        {
                            model.skillToUseThisFrame = selected;
                        }
                    }
                    if (bot != null)
                    {
                        // A player's swipe stays set until the input changes it, but a bot's is
                        // cleared so its tree must send it again next frame.
                        input.attackState = EAttackInputState.None;
                    }
                    break;
            }

            if (model.moveModel != null)
            {
                // Aiming is only true when a skill is selected, so selected is never null on the
                // aiming branches.
                model.moveModel.speedState = !aiming ? ESpeedState.Normal
                    : selected.type == ESkillType.Weapon ? ESpeedState.AimWeapon : ESpeedState.AimNoWeapon;
            }
        }

        private void Reload(AttackModel model)
        {
            SkillModel weapon = model.weaponSkill;
            // The weapon does not reload while any of its skill uses are still running.
            if (weapon == null || weapon.skillUses.Count > 0)
            {
                return;
            }
            float clip = weapon.GetStatValue(ESkillStat.Resource);
            float reloadDuration = weapon.GetStatValue(ESkillStat.ReloadDuration);
            // A reload duration of 0 or less disables reloading, which also avoids dividing by
            // zero.
            if (model.ammoLeft.Value < clip && reloadDuration > 0f)
            {
                // One round per reloadDuration seconds: with a duration of 2 and a 0.5 s frame,
                // ammo gains 0.25. A clip of 3 caps 2.9 + 0.25 at 3.
                model.ammoLeft.Value = Mathf.Min(model.ammoLeft.Value + Time.deltaTime / reloadDuration, clip);
            }
        }

        /// <summary>
        /// A use of the skill took place: the weapon spends a round, a card a charge, and the
        /// ultimate its whole charge.
        /// </summary>
        public void HandleSkillAttack(SkillModel skillModel)
        {
            AttackModel model = skillModel.attack;
            switch (skillModel.type)
            {
                case ESkillType.Weapon:
                    // The clamp keeps ammo from going below 0 even if a use arrives with less than
                    // a round left.
                    model.ammoLeft.Value = Mathf.Max(model.ammoLeft.Value - 1f, 0f);
                    break;
                case ESkillType.Ultimate:
                    // The whole charge is spent, so the countdown restarts from 1.
                    model.ultimateChargeLeft.Value = 1f;
                    break;
                case ESkillType.Arsenal:
                    // Only arsenal skills that use charges spend one, and their count never goes
                    // below 0.
                    if (skillModel.requiresCharges)
                    {
                        skillModel.chargesLeft.Value = Mathf.Max(skillModel.chargesLeft.Value - 1, 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Each hit brings the ultimate of the entity that made it closer to ready.
        /// </summary>
        public void ChargeUltimate(int entityId, int hits)
        {
            AttackModel model = GetModel(entityId);
            if (model == null || model.ultimateSkill == null)
            {
                return;
            }
            // With ultimate_earned_per_hit 0.05 and 3 hits, the charge drops by 0.15, clamped at
            // 0.
            float charge = model.ultimateSkill.staticModel.ultimate_earned_per_hit * hits;
            model.ultimateChargeLeft.Value = Mathf.Max(model.ultimateChargeLeft.Value - charge, 0f);
        }

        /// <summary>
        /// Shows where the selected skill would go, following the entity's aim until freed.
        /// </summary>
        public void CreateAimWidget(AttackModel attackModel)
        {
            // Only one aim widget exists per model, so any earlier one is returned first.
            FreeAimWidget(attackModel);
            SkillModel skillModel = attackModel.selectedSkill;
            // A skill with no aim_ui gets no widget, and skillAimingThisFrame stays null.
            if (skillModel == null || string.IsNullOrEmpty(skillModel.staticModel.aim_ui))
            {
                return;
            }
            AimWidget aimWidget = GameObjectPool.instance.getObject(skillModel.staticModel.aim_ui, true).GetComponent<AimWidget>();
            aimWidget.Enable(skillModel, attackModel.controller.cachedTransform);
            SkillUseModel skillUse = _skillSystem.GetInitializedSkillUse(skillModel);
            skillUse.aimWidget = aimWidget;
            skillUse.RefreshAim(aimWidget);
            attackModel.skillAimingThisFrame = skillUse;
        }

        public void FreeAimWidget(AttackModel attackModel)
        {
            SkillUseModel skillUse = attackModel.skillAimingThisFrame;
            if (skillUse == null)
            {
                return;
            }
            // The field is cleared first, so the model no longer points at a widget that is going
            // back to the pool.
            attackModel.skillAimingThisFrame = null;
            skillUse.aimWidget.Disable();
            GameObjectPool.instance.unloadObject(skillUse.aimWidget.gameObject);
            skillUse.aimWidget = null;
            // The skill use goes back to its skill's free list, where it can be reused.
            skillUse.skillModel.freeSkillUses.Add(skillUse);
        }
    }
}
