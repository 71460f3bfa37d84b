/*
 * A grenade card that deals one burst of boosted damage on impact to anything damageable from
 * another team within the effect radius. It finds targets through ITarget rather than
 * EntityReferences, so objects on the Obstacles and Jungle layers can be hit as well as
 * characters.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class ExplosiveGrenadeCard : BaseGrenadeCard
    {
        /// <summary>
        /// Entry order is the stat index read from the skill model.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            EFFECT_RADIUS,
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
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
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
            var rawDamage = GetStatValue(eStat.DAMAGE);
            // The boost is applied once, so every target takes the same damage.
            var finalDamage = GetBoostDamage(rawDamage);
            var effectRadius = GetStatValue(eStat.EFFECT_RADIUS);

            // The three single-bit layer masks are summed, which gives their union when the layers
            // differ.
            var layerMask = (1 << LayerMask.NameToLayer("Characters")) 
                + (1 << LayerMask.NameToLayer("Obstacles"))
                + (1 << LayerMask.NameToLayer("Jungle"));
            var hitsTargets = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);

            var teamId = entityController.model.teamId;

            for (int i = 0; i < hitsTargets.Length; i++)
            {
                var collider = hitsTargets[i];
                // Colliders without an ITarget component are skipped, and same-team targets take
                // no damage.
                var target = collider.GetComponent<ITarget>();
                if (target != null)
                {
                    if (target.teamId != teamId)
                    {
                        // Every hit passes the static model's destroy_obstacles setting along with
                        // the damage.
                        var result = target.ReceiveDamage(id, finalDamage, skillModel.staticModel.destroy_obstacles);
                    }                    
                }
            }
        }
    }
}
