/*
 * A grenade card whose impact deals no damage and only shocks. Every character from another team
 * inside the effect radius that is in line of sight of the hit point gets a Shocked buff lasting
 * EFFECT_DURATION. The getters read stats by eStat index for the grenade base class.
 * RefreshSkillInfo lists duration, radius, range and cooldown.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class ElectricGrenadeCard : BaseGrenadeCard
    {
        /// <summary>
        /// Entry order is the stat index read from the skill model.
        /// </summary>
        public enum eStat
        {
            EFFECT_RADIUS,
            EFFECT_DURATION,
            AIM_DELAY,
            WEAPON_RANGE
        }

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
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
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_DURATION, (int)eStat.EFFECT_DURATION);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            // Four rows are filled, so rows from index 4 on are hidden.
            SetCooldownStat(index++, skillInfoWidget);

            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }

        public override void Impact(Vector3 hitPosition)
        {
            var buffSystem = system.buffSystem;
            var id = skillModel.attack.id;
            var effectRadius = GetStatValue(eStat.EFFECT_RADIUS);
            var effectDuration = GetStatValue(eStat.EFFECT_DURATION);

            // Only the Characters layer is searched, so no obstacles are gathered.
            var layerMask = (1 << LayerMask.NameToLayer("Characters"));
            var hitsObjects = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);

            var teamId = entityController.model.teamId;
            var emitterId = entityController.model.id;

            for (int i = 0; i < hitsObjects.Length; i++)
            {
                var collider = hitsObjects[i];
                var entityReferences = collider.GetComponent<EntityReferences>();
                if (entityReferences != null)
                {
                    var controller = entityReferences.entityController;
                    if (controller != null && controller.model.teamId != teamId)
                    {
                        // The line-of-sight test from the hit point uses the same Characters mask,
                        // and targets it reports as blocked get no buff. The obstacle out value is
                        // not used.
                        bool inLineOfSight = SkillUtil.IsInLineOfSight(controller.realEntityTransform.position, controller.model.id, hitPosition, layerMask, out Transform obstacle);
                        if(inLineOfSight)
                        {
                            // A buff is requested on every impact, and no record of earlier buffs
                            // is kept here.
                            var buffInstance = buffSystem.GetOrCreateBuff(emitterId, controller.model, effectDuration, EEntityState.Shocked);
                            if (buffInstance != null)
                            {
                                buffSystem.AddBuff(buffInstance);
                            }
                        } 
                    }
                }
                else
                {
                    // This branch logs colliders on the Characters layer that have no
                    // EntityReferences. Same-team entities are skipped without a log.
                    Debug.LogError("FALLA " + collider.gameObject.name);
                }
            }
        }

    }
}
