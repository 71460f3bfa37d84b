/*
 * Throws a projectile from the caster toward a fixed point at WEAPON_RANGE along the aim. When it
 * reaches the ground, it damages enemies in a radius and may slow them. DoUseSkill fixes the
 * target point, turns off the caster's collider, builds the slow modifier and places an area
 * marker. Shoot spawns a projectile once both the RPC and the hit event are in. DoEffect moves
 * each projectile down until it reaches height 0 and then queues a hit. DoDestroyProjectile
 * applies sickle or sword damage by projectile id. The skill stops once casting has ended and no
 * projectiles are left, which restores the collider and removes the marker.
 */
using System.Collections.Generic;
using Zaltanix.RPG.Stats;
using UnityEngine;
using Object = UnityEngine.Object;

namespace zaltanix.killshow
{
    public class TidalStrikeSkill : SkillUseModel
    {
        /// <summary>
        /// A single factory shared by every instance of this skill.
        /// </summary>
        private static readonly StatModifierFactory _statModifierFactory = new StatModifierFactory();

        /// <summary>
        /// The order of these members is the stat index passed to skillModel.GetStatValue.
        /// </summary>
        public enum eStat
        {
            DAMAGE,
            WEAPON_RANGE,
            PROJECTILE_SPEED,
            EFFECT_RADIUS,
            EFFECT_DURATION,
            EFFECT_DAMAGE,
            BOOST,
        }

        /// <summary>
        /// Built fresh on each cast and attached to every slow buff this cast applies.
        /// </summary>
        private StatModifier _moveSpeedModifier;
        /// <summary>
        /// Pooled marker shown at the target point for the whole cast. RemoveAreaAimWidget returns
        /// it.
        /// </summary>
        private AimWidget _areaAimWidget;

        /// <summary>
        /// Projectile ids below this count are treated as sickles, and all others as the sword.
        /// </summary>
        private const int SICKLE_COUNT = 2;

        /// <summary>
        /// The slow buff most recently applied, keyed by the target's HealthController id. It
        /// prevents a second slow while the first is still running, and is cleared in StopSkill.
        /// </summary>
        private Dictionary<int, BuffModel>
            _buffs = new Dictionary<int, BuffModel>();

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        protected override void DoUseSkill(float deltaTime)
        {
            running = true;
            // The target point is fixed at cast start with y set to 0. Projectiles aim at it and
            // treat height 0 as the ground.
            aimPosition = skillSpawn + aimDirection * GetStatValue(eStat.WEAPON_RANGE);
            aimPosition.y = 0;
            SetNetworkTimeLapsed(deltaTime);
            StartCastingAction();
            StopMovement();
            // The caster's collider stays off until StopSkill turns it back on.
            entityController.collider.enabled = false;

            // Example: a BOOST of 0.7 gives -0.3, a 30% percentage multiplier on move speed.
            float boostPercentage = GetStatValue(eStat.BOOST) - 1;
            _moveSpeedModifier =
                _statModifierFactory.CreateMultModifier(KillShowStatType.MOVE_SPEED,
                    "tidal_strike_move_speed", boostPercentage, false, Zaltanix.RPG.Stats.EStatValueType.Percentage);

            var aimGo = GameObjectPool.instance.getObject(skillModel.staticModel.aim_ui);
            _areaAimWidget = aimGo.GetComponent<AimWidget>();
            Vector3 widgetPosition = aimPosition;
            widgetPosition.y = 0.1f;
            _areaAimWidget.widget.position = widgetPosition;
            _areaAimWidget.widget.rotation = Quaternion.LookRotation(attackModel.aiModel.attackDirection);
            RefreshAimWidgetColor(_areaAimWidget);
            _areaAimWidget.Refresh(GetDamageRadius());
        }

        public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
        {
            UpdateAnimator(deltaTime);

            if (casting && rpcReceived && hitEventReceived)
            {
                Shoot();
            }

            DoEffect(deltaTime);

            if (hitModels.Count > 0)
            {
                DoDestroyProjectile();
            }

            // Casting ends through ProcessEndEvent. After that, the skill waits for every
            // projectile to be removed from the list.
            if (!casting && projectiles.Count == 0)
            {
                StopSkill();
            }
        }

        public override void FixedUpdateSkill()
        {
        }

        public override void StopSkill()
        {
            Debug.LogError($"StopSkill");
            // The collider is turned back on only for a living entity.
            if (entityController != null && !entityController.model.state.GetActive(EEntityState.Dead))
            {
                Debug.LogError($"Enable collider");
                entityController.collider.enabled = true;    
            }

            _buffs.Clear();
            RemoveAreaAimWidget();
            base.StopSkill();
        }
        protected override void DoInterruptSkill()
        {
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
            Debug.LogError($"ProcessHitEvent");
            // While a projectile is in flight, the hit event is dropped, so a second one is not
            // spawned.
            if (projectiles.Count > 0)
            {
                hitEventReceived = false;
                return;
            }

            if (rpcReceived)
            {
                Shoot();
            }
        }

        protected override void ProcessEndEvent(EndEventModel endEventModel)
        {
            Debug.LogError($"ProcessEndEvent");
            // An interrupted skill skips End here, leaving casting and movement as they are.
            if (!interrupted)
            {
                End();
            }
        }

        public override void RefreshAim(AimWidget aimWidget)
        {
            base.RefreshAim(aimWidget);

            // The preview uses the caster's current position, while the cast itself uses
            // skillSpawn.
            Vector3 objectivePosition = attackModel.controller.cachedTransform.position +
                                        attackModel.aiModel.attackDirection * GetStatValue(eStat.WEAPON_RANGE);
            objectivePosition.y = 0.1f;
            aimWidget.widget.position = objectivePosition;
            aimWidget.Refresh(GetDamageRadius());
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
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE,
                (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget,
                SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget,
                SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
            SetCooldownStat(index++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
        }

        private void RemoveAreaAimWidget()
        {
            // Clearing the reference makes any later call do nothing.
            if (_areaAimWidget != null)
            {
                GameObjectPool.instance.unloadObject(_areaAimWidget.gameObject);
                _areaAimWidget = null;
            }
        }

        

        private void End()
        {
            endEventReceived = false;
            // Stopping the cast lets UpdateSkill stop the skill once no projectiles remain.
            StopCasting();
            ResetMovement();
        }

        private void Shoot()
        {
            hitEventReceived = false;
            rpcReceived = false;

            // The projectile starts at the spawn and faces the target point, so its forward axis
            // points down toward the ground.
            var projectileGo = GameObjectPool.instance.getObject(projectileName);
            Transform projectileTransform = projectileGo.transform;
            projectileTransform.position = projectileSpawn.position;
            projectileTransform.LookAt(aimPosition);
            // The id is added to projectilesById, and the transform, spawn point and distance go
            // into the other lists at the same index. The parallel lists must stay aligned.
            projectilesById.Add(nextProjectileId++, projectileTransform);
            projectiles.Add(projectileTransform);
            projectileSpawnPositions.Add(projectileSpawn.position);
            projectileDistances.Add(0);
            ProjectileView projectileView = projectileTransform.GetComponent<ProjectileView>();
            projectileView.Show();

            HandleSkillAttack();
        }

        private void DoEffect(float deltaTime)
        {
            for (int i = 0; i < projectiles.Count; i++)
            {
                Transform projectile = projectiles[i];
                int sickleId = GetProjectileIdByIndex(i);

                float distanceToFloor = projectile.position.y;
                // While above the ground, the projectile moves along its own forward axis.
                // Example: speed 20 over 0.05 s moves it 1 unit.
                if (distanceToFloor > 0)
                {
                    float speedPerSecond = GetStatValue(eStat.PROJECTILE_SPEED);

                    float distance = speedPerSecond * deltaTime;
                    projectile.Translate(0, 0, distance, Space.Self);
                }
                else
                {
                    Vector3 position = projectileSpawnPositions[i];
                    // The hit lands at the fixed target point, not the projectile's own position,
                    // and has no targets. Damage is found later by an overlap test.
                    RpcHitModel hitModel = new RpcHitModel(sickleId, null, position, aimPosition);
                    AddHit(hitModel);
                }
            }
        }

        private void DoDestroyProjectile()
        {
            float rangeExplosion = GetStatValue(eStat.EFFECT_RADIUS);
            for (int i = 0; i < hitModels.Count; i++)
            {
                RpcHitModel hitModel = hitModels[i];
                // Example: ids 0 and 1 are sickles, and ids from 2 onward are the sword.
                if (hitModel.projectileId < SICKLE_COUNT)
                {
                    ImpactSickle(hitModel.hitPosition);
                }
                else
                {
                    ImpactSword(hitModel.hitPosition);
                }

                ProjectileHitDestroy(hitModel, rangeExplosion);
            }

            hitModels.Clear();
        }

        private void ImpactSickle(Vector3 hitPosition)
        {
            Debug.LogError($"ImpactSickle hitPosition: {hitPosition}");
            BuffSystem buffSystem = system.buffSystem;

            int id = skillModel.attack.id;
            float effectRadio = GetStatValue(eStat.EFFECT_RADIUS);
            float duration = GetStatValue(eStat.EFFECT_DURATION);
            float damage = GetStatValue(eStat.EFFECT_DAMAGE);
            // Sickles use EFFECT_DAMAGE, while the sword uses DAMAGE.
            damage = GetBoostDamage(damage);

            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) +
                                  (1 << LayerMask.NameToLayer("Obstacles")) +
                                  (1 << LayerMask.NameToLayer("Jungle"));
            Collider[] colliders = Physics.OverlapSphere(hitPosition, effectRadio, layerMask);
            int teamId = entityController.model.teamId;
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider collider = colliders[i];

                HealthController healthController = collider.GetComponent<HealthController>();
                // Any collider whose HealthController belongs to another team qualifies.
                if (healthController != null && healthController.teamId != teamId)
                {
                    Transform entityTransform;
                    // The line-of-sight test starts at the impact point and uses the same layer
                    // mask, so obstacles can block it.
                    bool inLineOfSight = SkillUtil.IsInLineOfSight(healthController.cachedTransform.position,
                        healthController.model.id, hitPosition, layerMask, out entityTransform);
                    if (inLineOfSight)
                    {
                        healthController.ReceiveDamage(id, damage, skillModel.staticModel.destroy_obstacles);

                        // A new slow is applied only when this target has no recorded buff or its
                        // buff has run out. Slows do not stack within one cast.
                        if (!_buffs.ContainsKey(healthController.id) || _buffs[healthController.id].durationLeft <= 0)
                        {
                            var targetEntityModel = healthController.model.entityModel;
                            BuffModel buffModel = buffSystem.GetOrCreateBuff(id, targetEntityModel, duration, EEntityState.Slowed);
                            // GetOrCreateBuff may return null. In that case damage still applies
                            // but no slow is recorded.
                            if (buffModel != null)
                            {
                                buffModel.statModifier = _moveSpeedModifier;
                                buffSystem.AddBuff(buffModel);
                                _buffs[healthController.id] = buffModel;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same area and line-of-sight test as ImpactSickle, but it uses the DAMAGE stat and
        /// applies no slow.
        /// </summary>
        private void ImpactSword(Vector3 hitPosition)
        {
            Debug.LogError($"ImpactSword hitPosition: {hitPosition}");
            BuffSystem buffSystem = system.buffSystem;

            int id = skillModel.attack.id;
            float effectRadio = GetStatValue(eStat.EFFECT_RADIUS);
            float damage = GetStatValue(eStat.DAMAGE);
            damage = GetBoostDamage(damage);

            LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) +
                                  (1 << LayerMask.NameToLayer("Obstacles")) +
                                  (1 << LayerMask.NameToLayer("Jungle"));
            Collider[] colliders = Physics.OverlapSphere(hitPosition, effectRadio, layerMask);
            int teamId = entityController.model.teamId;
            for (int i = 0; i < colliders.Length; i++)
            {
                Collider collider = colliders[i];

                HealthController healthController = collider.GetComponent<HealthController>();
                if (healthController != null && healthController.teamId != teamId)
                {
                    Transform entityTransform;
                    bool inLineOfSight = SkillUtil.IsInLineOfSight(healthController.cachedTransform.position,
                        healthController.model.id, hitPosition, layerMask, out entityTransform);
                    if (inLineOfSight)
                    {
                        healthController.ReceiveDamage(id, damage, skillModel.staticModel.destroy_obstacles);
                    }
                }
            }
        }
    }
}
