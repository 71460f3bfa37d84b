/*
 * Health pickup that scales two configured fractions by the character's current max HP. It raises
 * max HP by one amount and heals by both amounts, then attaches the configured particle effect
 * above the character and plays a heal sound.
 */
using UnityEngine;

namespace zaltanix.killshow
{
    public class HealthPowerUpController : PowerUpController
    {
        public enum eStat
        {
            HEAL = 0,
            MAX_LIFE = 1
        }

        /// <summary>
        /// Reads stats_values by the enum's position, so HEAL is entry 0 and MAX_LIFE is entry 1.
        /// </summary>
        public float GetStatValue (eStat stat)
        {
            return _model.staticModel.stats_values [(int)stat];
        }


        protected override void ApplyPowerUp(EntityReferences entityRef)
        {
            EntityController entityController = entityRef.entityController;
            HealthController healthController = entityController.healthController;
            float maxHp = healthController.model.maxHpStat.GetCurrentValue();
            // Both amounts use the max HP read before the increase. For example, HEAL 0.25,
            // MAX_LIFE 0.1 and max HP 200 give a heal of 50 and 20 extra max HP, so 70 is healed.
            int hpToGain = Mathf.FloorToInt(GetStatValue(eStat.HEAL) * maxHp);
            int maxHPToGain = Mathf.FloorToInt(GetStatValue(eStat.MAX_LIFE) * maxHp);
            healthController.model.maxHpStat.AddValue (Zaltanix.RPG.Stats.EStatValueType.Character, maxHPToGain);
            healthController.ReceiveHeal(entityController.model.id, hpToGain + maxHPToGain);

            GameObject particle = GameObjectPool.instance.getObject(_model.staticModel.effect_name);
            particle.GetComponent<ParticleSystem>().Play();
            Transform particleTransform = particle.transform;
            MoveController moveController = entityController.entityReferences.moveController;
            Transform characterViewTransform = moveController.characterViewTransform;
            particleTransform.parent = characterViewTransform;
            particleTransform.localPosition = new Vector3(0f, 1f, 0f);
            sound.SoundData.GameplaySound(characterViewTransform.gameObject, 
                "event:/Sound/Character/General States/character_heal", string.Empty);
        }
    }
}
