/*
 * An electric area card. It damages enemies once at the impact point, then shocks every entity
 * listed in _entitiesOnRange while the area lasts. Impact finds characters in a sphere of the
 * effect radius and applies boosted damage to controllers from other teams. DoEffect applies a
 * Shocked buff at most once per fixed step, and only to entities with no live buff from this card.
 * Stats come from the skill model by the index of each eStat entry.
 */
using Zaltanix.RPG.Stats;
using UnityEngine;

namespace zaltanix.killshow
{
    public class ElectricAreaCard : BaseAreaCard
    {
        /// <summary>
        /// Entry order is the stat index read from the skill model.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE,
            BUFF_DURATION
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int) stat);
        }

        protected override void DoUseSkill(float deltaTime)
        {
            // Asks the base area to target enemies before its own setup runs.
            _targetEnemies = true;
            base.DoUseSkill(deltaTime);
        }

        public override float GetDuration()
        {
            return GetStatValue(eStat.EFFECT_DURATION);
        }

        public override float GetAimDelay()
        {
            return GetStatValue(eStat.AIM_DELAY);
        }

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        public override float GetDamageRadius()
        {
            return GetStatValue(eStat.EFFECT_RADIUS);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int index = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
            // BUFF_DURATION is shown in the SHOCKED row.
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.SHOCKED, (int)eStat.BUFF_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_DURATION, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetCooldownStat(index++, skillInfoWidget);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetChargesStat(index++, skillInfoWidget);

            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }

        public override void Impact(Vector3 hitPosition)
        {
            var id = skillModel.attack.id;
            var effectRadius = GetStatValue(eStat.EFFECT_RADIUS);
            var rawDamage = GetStatValue(eStat.DAMAGE);
            // The boost is applied once, before the loop, so every target takes the same damage.
            var finalDamage = GetBoostDamage(rawDamage);


            // Single-bit mask for the Characters layer. Example: a layer index of 8 gives 256.
            var layerMask = (1 << LayerMask.NameToLayer("Characters"));
            var hitsObjects = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);

            int teamId = entityController.model.teamId;

            for (int i = 0; i < hitsObjects.Length; i++)
            {
                var collider = hitsObjects[i];
                var entityReferences = collider.GetComponent<EntityReferences>();
                if (entityReferences != null)
                {
                    var controller = entityReferences.entityController;
                    // Only controllers on another team are damaged.
                    if (controller != null && controller.model.teamId != teamId)
                    {
                        var result = controller.healthController.ReceiveDamage(id, finalDamage, skillModel.staticModel.destroy_obstacles);
                    }
                    else
                    {
                        // Same-team entities, including the caster, and references holding no
                        // controller end up here and are logged.
                        Debug.LogError("FALLA " + collider.gameObject.name);
                    }
                }
            }
        }

        public override void DoEffect()
        {
            // The body runs once per fixed step, and the fixed update raises the flag again.
            if(_isFixedUpdated)
            {
                _isFixedUpdated = false;
                var buffDuration = GetStatValue(eStat.BUFF_DURATION);
                var buffSystem = system.buffSystem;
                int emitterId = entityController.model.id;
                // The loop variable hides the entityController field. emitterId was read from the
                // field just above, so it is the card owner's id.
                foreach (var entityController in _entitiesOnRange)
                {
                    // An entity is shocked again only when it has no recorded buff from this card
                    // or that buff has run out.
                    if (!_buffs.ContainsKey(entityController.model.id) || _buffs[entityController.model.id].durationLeft <= 0)
                    {
                        var entityModel = entityController.model;
                        var buffModel = buffSystem.GetOrCreateBuff(emitterId, entityModel, buffDuration, EEntityState.Shocked);
                        // When the buff is null, nothing is recorded, so the entity is retried on
                        // the next fixed step.
                        if(buffModel != null)
                        {                            
                            buffSystem.AddBuff(buffModel);
                            _buffs[entityController.model.id] = buffModel;
                        }                       
                    }
                }
            }
        }
    }
}
