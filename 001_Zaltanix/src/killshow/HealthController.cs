using UnityEngine;
using Zaltanix.RPG.Stats;
using Zenject;

namespace zaltanix.killshow
{
    /// <summary>
    /// What skills hit: it takes damage and heals on behalf of its entity. Damage is lessened by
    /// the entity's DMG_REDUCTION and the cover it stands in, and none is taken while dead or
    /// immune. HP at 0 or below asks HealthSystem for the entity's death.
    /// </summary>
    public class HealthController : Controller, ITarget
    {
        [Inject]
        private HealthSystem _healthSystem;
        [Inject]
        private EntitySystem _entitySystem;
        [Inject]
        private InputSystem _inputSystem;
        [Inject]
        private BattleConfig _battleConfig;

        public EntityReferences references;

        public HealthModel model { get; private set; }

        public int id
        {
            get { return model.id; }
        }

        public int teamId
        {
            get { return model.entityModel.teamId; }
        }

        public eEntityType type
        {
            get { return model.entityModel.type; }
        }

        public bool isDead
        {
            get { return model.entityModel.state.GetActive(EEntityState.Dead); }
        }

        public Transform cachedTransform
        {
            get { return transform; }
        }

        public float coverPercentage
        {
            get { return references.coverController != null ? references.coverController.coverPercentage : 0f; }
        }

        public EntityReferences entityReferences
        {
            get { return references; }
        }

        public override void SetModel(int id)
        {
            model = _healthSystem.CreateModel(this, _entitySystem.GetModel(id));
        }

        public override void RemoveModel()
        {
            if (model != null)
            {
                _healthSystem.RemoveModel(model.id);
                model = null;
            }
        }

        public override void UnsetModel()
        {
            if (model != null)
            {
                model.controller = null;
                model = null;
            }
        }

        /// <summary>
        /// Returns the damage taken. Obstacles take damage only from skills that destroy obstacles.
        /// </summary>
        public float ReceiveDamage(int attackerId, float damage, bool destroysObstacles)
        {
            EntityModel entityModel = model.entityModel;
            if (isDead || entityModel.IsImmune() || (entityModel.IsObstacle() && !destroysObstacles))
            {
                return 0f;
            }

            float reduction = Mathf.Clamp01(entityModel.GetStatValue(KillShowStatType.DMG_REDUCTION) + coverPercentage);
            float taken = damage * (1f - reduction);
            model.currentHpStat.SetModifiedValue(model.currentHpStat.GetCurrentValue() - taken);
            model.killerId = attackerId;

            AttackModel local = _inputSystem.localCharacterAttackModel;
            if (local != null && local.id == attackerId)
            {
                _battleConfig.damagePoints += taken;
            }
            if (model.currentHpStat.GetCurrentValue() <= 0f)
            {
                _healthSystem.RequestDieEntity(model.id);
            }
            return taken;
        }

        /// <summary>
        /// Returns the HP gained; HP never goes past MAX_HP.
        /// </summary>
        public float ReceiveHeal(int healerId, float heal)
        {
            if (isDead)
            {
                return 0f;
            }
            float hp = model.currentHpStat.GetCurrentValue();
            float newHp = Mathf.Max(hp, Mathf.Min(hp + heal, model.maxHpStat.GetCurrentValue()));
            model.currentHpStat.SetModifiedValue(newHp);
            return newHp - hp;
        }
    }
}
