/*
 * The electric wall. On impact it damages enemies inside an oriented box the size of the wall.
 * While the wall stands, it shocks the enemies that BaseWallCard's trigger callback has put in
 * _enemiesOnRange. _buffs keeps the last Shocked buff given to each entity id during this use, so
 * an entity is buffed again only after that buff runs out. StopSkill clears _buffs before the base
 * cleanup.
 */
using Zaltanix.RPG.Stats;
using UnityEngine;
using System.Collections.Generic;

namespace zaltanix.killshow
{
    public class ElectricWallCard : BaseWallCard
    {
        /// <summary>
        /// Keyed by entity model id, and holds only buffs added during the current use.
        /// </summary>
        protected Dictionary<int, BuffModel> _buffs = new Dictionary<int, BuffModel>();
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
            return skillModel.GetStatValue((int)stat);
        }

        public override void StopSkill()
        {
            // Cleared so buffs from one use do not block a fresh buff on the next.
            _buffs.Clear();
            base.StopSkill();
        }

        public override float GetEffectDuration()
        {
            return GetStatValue(eStat.EFFECT_DURATION);
        }

        public override float GetAimDelay()
        {
            return GetStatValue(eStat.AIM_DELAY);
        }

        /// <summary>
        /// Half the wall's length. BaseWallCard uses twice this value for the effect collider.
        /// </summary>
        public override float GetEffectRadius()
        {
            return GetStatValue(eStat.EFFECT_RADIUS);
        }

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int index = 0;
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


            var layerMask = (1 << LayerMask.NameToLayer("Characters"));
            Vector3 center = hitPosition;
            // Half extents. Example: radius 3, height 2 and width 1 give a 6 × 2 × 1 box centred
            // on the hit point, so it reaches one unit below that point as well as above it.
            Vector3 halfExtents = new Vector3(effectRadius, this._height * 0.5f, this._width * 0.5f);
            // Oriented by aimDirection as given, with the box's depth along that direction.
            Quaternion orientation = Quaternion.LookRotation(aimDirection, Vector3.up);

            var hitsObjects = Physics.OverlapBox(center, halfExtents, orientation, layerMask);

            int teamId = entityController.model.teamId;

            for (int i = 0; i < hitsObjects.Length; i++)
            {
                var collider = hitsObjects[i];
                var entityReferences = collider.GetComponent<EntityReferences>();
                if (entityReferences != null)
                {
                    var controller = entityReferences.entityController;
                    if (controller != null && controller.model.teamId != teamId)
                    {
                        // The boost is computed for each target from the same raw damage.
                        var damageBoost = GetBoostDamage(rawDamage);
                        var result = controller.healthController.ReceiveDamage(id, damageBoost, skillModel.staticModel.destroy_obstacles);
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
                // _enemiesOnRange already holds only controllers from other teams. The loop
                // variable hides the entityController field, which was read just above for the
                // emitter id.
                foreach (var entityController in _enemiesOnRange)
                {
                    // An entity is shocked again only when it has no recorded buff or the recorded
                    // one has run out.
                    if (!_buffs.ContainsKey(entityController.model.id) || _buffs[entityController.model.id].durationLeft <= 0)
                    {
                        var buffModel = buffSystem.GetOrCreateBuff(emitterId, entityController.model, buffDuration, EEntityState.Shocked);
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
