/*
 * Speed pickup that applies a timed move speed buff through the injected BuffSystem and attaches
 * the configured particle effect above the character.
 */
using Zaltanix.RPG.Stats;
using UnityEngine;
using Zenject;

namespace zaltanix.killshow
{
    public class SpeedPowerUpController : PowerUpController
    {
        public enum eStat
        {
            EFFECT_DURATION = 0,
            BOOST = 1,
        }

        [Inject]
        public BuffSystem buffSystem
        {
            get;
            private set;
        }

        public float GetStatValue(eStat stat)
        {
            return _model.staticModel.stats_values[(int)stat];
        }

        protected override void ApplyPowerUp(EntityReferences entityRef)
        {
            EntityController entityController = entityRef.entityController;
            StatModifierFactory smFactory = new StatModifierFactory();
            // BOOST is a total multiplier and is turned into the added fraction. For example, 1.3
            // becomes a 0.3 multiplicative modifier on MOVE_SPEED.
            float value = GetStatValue(eStat.BOOST) - 1f;
            StatModifier statMod = smFactory.CreateMultModifier(KillShowStatType.MOVE_SPEED, "move_speed_boost", value, false, EStatValueType.Modified);

            GameObject particle = GameObjectPool.instance.getObject(_model.staticModel.effect_name);
            particle.GetComponent<ParticleSystem>().Play();
            Transform particleTransform = particle.transform;
            Transform characterViewTransform = entityController.entityReferences.moveController.characterViewTransform;
            particleTransform.parent = characterViewTransform;
            // Parented one unit above the character's view transform, so the effect follows the
            // character.
            particleTransform.localPosition = new Vector3(0f, 1f, 0f);

            float duration = GetStatValue(eStat.EFFECT_DURATION);
            // The buff uses the entity id, the MoveSpeedBuff state and EFFECT_DURATION as its
            // length. If GetOrCreateBuff returns null, no modifier is added, but the particle has
            // already played.
            BuffModel buff = buffSystem.GetOrCreateBuff(entityController.model.id, entityController.model, duration, EEntityState.MoveSpeedBuff);
            if (buff != null)
            {
                buff.statModifier = statMod;
                buffSystem.AddBuff(buff);
            }
        }
    }
}
