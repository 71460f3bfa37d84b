/*
 * Drives a held hitscan weapon that fires faster the longer it is held. DoUseSkill takes over the
 * shared animation model and starts the aim delay. UpdateSkill runs each frame: it waits out that
 * delay, and after the first hit event it fires on its own timer, whose rate ramps from the
 * minimum to the maximum attack speed. Each shot box-casts along the aim and records one hit
 * through AddHit, which DoDamageAndProjectil then resolves into damage, ultimate charge and a
 * tracer. Releasing the input or reaching the last round ends casting, and the skill clears itself
 * once it is inactive with at most one round left.
 */
using System;
using System.Linq;
using zaltanix.killshow.sound;
using FMODUnity;
using UnityEngine;

namespace zaltanix.killshow
{
    public class MiniGunSkill : SkillUseModel
    {
        /// <summary>
        /// Each member's position is the int index passed to skillModel.GetStatValue, so reordering
        /// the members changes which stat is read.
        /// </summary>
        public enum eStat
        {
            CLIP_SIZE,
            RELOAD_DURATION,
            DAMAGE,
            WEAPON_RANGE,
            MIN_ATTACK_SPEED,
            MAX_ATTACK_SPEED,
            PROJECTILE_SIZE,
            AIM_DELAY,
            OVERLOAD_DELAY,
        }

        #region INTERNAL VARIABLES

        /// <summary>
        /// True from DoUseSkill until the last round is fired or the input is released; UpdateSkill
        /// only starts the main action or shoots while it is true.
        /// </summary>
        private bool _isActive;
        /// <summary>
        /// Set once the aim delay has elapsed; before that, releasing the input stops the skill
        /// outright without firing.
        /// </summary>
        private bool _skillStarted;
        /// <summary>
        /// Set by the first hit event; from then on UpdateSkill fires on its own timer instead of
        /// waiting for events.
        /// </summary>
        private bool _firstHit;
        /// <summary>
        /// Seconds of sustained fire counted toward OVERLOAD_DELAY and capped at it; it drives the
        /// attack speed ramp.
        /// </summary>
        private float _overloadTime;
        /// <summary>
        /// Seconds left before the timer allows the next shot.
        /// </summary>
        private float _attackTime;
        /// <summary>
        /// Remaining aim delay in seconds; UpdateSkill returns early while it is positive.
        /// </summary>
        private float delay;

        #endregion


        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        protected override void DoUseSkill(float deltaTime)
        {
            running = true;
            StartCasting();

            // Only one skill owns the shared animation model at a time, so an action still applied
            // by the previous owner is cancelled before this skill takes over.
            SkillUseModel prevAnimationSkill = animationModel.skillUseModel;
            if (prevAnimationSkill != null)
            {
                if (prevAnimationSkill.isActionApplied)
                {
                    prevAnimationSkill.CancelAction();
                }
            }

            animationModel.skillUseModel = this;

            delay = GetStatValue(eStat.AIM_DELAY);
            // Part of the first frame's deltaTime pays off the aim delay and the rest is reported
            // as network time lapsed. With AIM_DELAY 0.3 and deltaTime 0.5 this gives
            // delayRemainder 0.3, delay 0 and lapsed 0.2. With deltaTime 0.1, delay 0.2 is left
            // and lapsed is 0.
            float delayRemainder = Mathf.Min(deltaTime, delay);
            delay -= delayRemainder;
            SetNetworkTimeLapsed(deltaTime - delayRemainder);

            _isActive = true;
            _skillStarted = false;
            _firstHit = false;
            // Both timers restart at zero, so each use begins at minimum attack speed and fires on
            // the first timer check after the first hit event.
            _overloadTime = 0;
            _attackTime = 0;
        }

        /// <summary>
        /// Returns true only when the target's team id differs from this entity's, so a teammate is
        /// never targetable.
        /// </summary>
        protected bool IsTargetable(ITarget target)
        {
            EntityModel myEntityModel = entityController.model;

            bool result = target.teamId != myEntityModel.teamId;

            return result;
        }

        static Comparison<RaycastHit> hw;

        void Shoot()
        {
            // With hitEventReceived cleared, UpdateSkill will not call Shoot again until the timer
            // raises the flag.
            hitEventReceived = false;
            handled = false; //reset hit data for each shoot
            
            RuntimeManager.PlayOneShot("event:/Sound/Character/Hyperion/hyperion_weapon1_shot", projectileSpawn.position);
            // Adding the single-bit values of the three layers builds a mask covering characters,
            // obstacles and shields; the sum equals a bitwise OR while the layers are distinct.
            LayerMask mask = (1 << LayerMask.NameToLayer("Characters")) + (1 << LayerMask.NameToLayer("Obstacles")) + (1 << LayerMask.NameToLayer("Shields"));
            // Halved because BoxCastAll takes half extents, so PROJECTILE_SIZE is the full width
            // and height of the swept box; its depth is fixed at 0.2.
            float projectileSize = GetStatValue(eStat.PROJECTILE_SIZE) * 0.5f;
            Vector3 halfExtents = new Vector3(projectileSize, projectileSize, 0.1f);
            Quaternion orientation = entityController.realEntityTransform.rotation;
            Vector3 origin = projectileSpawn.position;
            float distance = GetStatValue(eStat.WEAPON_RANGE);
            RaycastHit[] hits = Physics.BoxCastAll(origin, halfExtents, aimDirection, orientation, distance, mask);
            
            RpcHitModel rpcHitModel = null;
            if (hits.Length > 0)
            {
                Vector3 hitPosition = Vector3.zero;
                // BoxCastAll returns hits in no set order, so they are sorted nearest first and
                // the loop keeps only the closest hit that is not on this entity's team.
                Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
                Vector3 origin2 = Vector3.zero;
                for (int i = 0; i < hits.Length; ++i)
                {
                    RaycastHit hit = hits[i];
                    ITarget target = hit.collider.GetComponent<ITarget>();
                    // Colliders without an ITarget, such as walls, stop the shot just as enemies
                    // do; teammates are passed through.
                    if (target == null || target.teamId != entityController.model.teamId)
                    {
                        // A distance of zero means the box already overlapped this collider when
                        // the sweep started, and Unity gives no usable hit point in that case, so
                        // the collider's position becomes the end point.
                        if (hit.distance == 0)
                        {
                            origin2 = hit.collider.transform.position;
                        }
                        else
                        {
                            origin2 = hit.point;
                        }

                        // Only a target with entity references supplies a target entity model;
                        // anything else is recorded with null targets and later only draws the
                        // tracer.
                        if (target != null && target.entityReferences != null)
                        {
                            // Every hit uses projectile id 0 because the shot is instant and there
                            // is no travelling projectile to match.
                            rpcHitModel = new RpcHitModel(0, new EntityModel[] { target.entityReferences.entityController.model }, origin, origin2);
                        }
                        else
                        {
                            rpcHitModel = new RpcHitModel(0, null, origin, origin2);
                        }

                        break;
                    }
                }
            }

            // On a miss the end point is measured so the reach counts from the body rather than
            // from the muzzle. With WEAPON_RANGE 10 and the spawn point 0.8 from the body, the end
            // point lies 9.2 past the spawn point along the aim.
            if (rpcHitModel == null)
            {
                float realDistance = Vector3.Distance(entityController.realEntityTransform.position, projectileSpawn.position);
                float fallbackDistance = distance - realDistance;
                Vector3 fallbackHitPosition = projectileSpawn.position + aimDirection * fallbackDistance;
                rpcHitModel = new RpcHitModel(0, null, origin, fallbackHitPosition);
            }

            // Each shot records exactly one hit. UpdateSkill resolves it through
            // DoDamageAndProjectil once hitModels is non-empty.
            AddHit(rpcHitModel);
        }

        public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
        {
            bool isForceHoldAttack = attackModel.forceHoldAttack;
            bool selectedSkillCheck = attackModel.selectedSkill == skillModel;
            // The skill counts as held while an attack is forced to hold or this skill is the
            // selected one.
            bool skillActionStart = (isForceHoldAttack || selectedSkillCheck);

            // Released before the aim delay finished: the skill ends at once without firing.
            if (!_skillStarted && !skillActionStart)
            {
                StopSkill();
                return;
            }

            if (skillActionStart)
            {
                // The aim follows the input only while it is held.
                aimDirection = skillDirection;
            }

            // While the aim delay is pending nothing else runs, not even the animator update.
            if (delay > 0)
            {
                delay -= deltaTime;
                return;
            }

            _skillStarted = true;

            ActionModel.eType delayedActionType = ActionModel.GetTypeFromSkillType(skillModel.type);

            if (_isActive)
            {
                // The main action is replayed whenever it is no longer applied, so an action
                // cancelled elsewhere restarts while the skill is active.
                if (!isActionApplied)
                {
                    PlayMainAction(delayedActionType);
                }
            }

            UpdateAnimator(deltaTime);

            if (_firstHit)
            {
                float minAttackSpeed = GetStatValue(eStat.MIN_ATTACK_SPEED);
                float maxAttackSpeed = GetStatValue(eStat.MAX_ATTACK_SPEED);
                float attackSpeed = minAttackSpeed;
                float overloadDelay = GetStatValue(eStat.OVERLOAD_DELAY);
                if (_overloadTime < overloadDelay)
                {
                    // The step is capped so _overloadTime never passes overloadDelay.
                    _overloadTime += Mathf.Min(deltaTime, overloadDelay - _overloadTime);
                }

                // Attack speed rises linearly with sustained fire. With MIN 2, MAX 10 and
                // OVERLOAD_DELAY 2, after 1 second _overloadTime is 1 and attackSpeed is 2 + 8 ×
                // 0.5 = 6 shots per second. From 2 seconds on it stays at 10.
                attackSpeed = minAttackSpeed + (maxAttackSpeed - minAttackSpeed) * (_overloadTime / overloadDelay);
                if (_attackTime > 0)
                {
                    _attackTime -= deltaTime;
                }
                else
                {
                    // When the timer runs out it is reloaded with one shot interval, 1 / 6 ≈ 0.167
                    // s at 6 shots per second. Both flags are raised so the block below fires in
                    // this same frame.
                    _attackTime = 1.0f / attackSpeed;
                    hitEventReceived = true;
                    rpcReceived = true;
                }
            }


            if (rpcReceived && hitEventReceived)
            {
                if (_isActive)
                {
                    // A shot taken at one round or fewer is the last one: the skill deactivates
                    // first but still fires it.
                    if (attackModel.ammoLeft.Value <= 1)
                    {
                        _isActive = false;
                        StopCasting();
                        CancelAction();
                    }

                    Shoot();
                }
            }

            // Releasing the input after the delay stops casting; hits already recorded are still
            // resolved below.
            if (_isActive && !skillActionStart)
            {
                _isActive = false;
                StopCasting();
                CancelAction();
            }

            if (hitModels.Count > 0)
            {
                DoDamageAndProjectil();
            }

            // Once inactive, the skill clears only when at most one round is left; with more
            // rounds this branch leaves it in place.
            if (!_isActive)
            {
                if (attackModel.ammoLeft.Value <= 1)
                {
                    StopSkill();
                }
            }
        }

        public override void FixedUpdateSkill()
        {
            return;
        }

        public override void StopSkill()
        {
            Clear();
        }

        /// <summary>
        /// An interrupt drops any remaining aim delay and ends the skill unless a hit event is
        /// pending.
        /// </summary>
        protected override void DoInterruptSkill()
        {
            delay = 0;
            if (!hitEventReceived)
            {
                StopSkill();
            }
        }

        /// <summary>
        /// The first hit event switches the skill to timer-driven firing. Later events clear both
        /// flags so they cannot trigger a shot outside the timer.
        /// </summary>
        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
            if (!_firstHit)
            {
                _firstHit = true;
            }
            else
            {
                hitEventReceived = false;
                rpcReceived = false;
            }
        }

        protected override void ProcessEndEvent(EndEventModel endEventModel)
        {
            return;
        }

        public override void RefreshAim(AimWidget aimWidget)
        {
            base.RefreshAim(aimWidget);
            aimWidget.Refresh(GetStatValue(eStat.WEAPON_RANGE), GetStatValue(eStat.PROJECTILE_SIZE));
        }

        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }

        /// <summary>
        /// Fills four rows in the order damage, range, clip size and reload duration; rowIndex then
        /// equals 4 and is handed to HideStatValues.
        /// </summary>
        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int rowIndex = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, rowIndex++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE,
                (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, rowIndex++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE,
                (int)eStat.WEAPON_RANGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, rowIndex++, skillInfoWidget, SkillInfoWidget.eStatType.CLIP_SIZE,
                (int)eStat.CLIP_SIZE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, rowIndex++, skillInfoWidget, SkillInfoWidget.eStatType.RELOAD_DURATION,
                (int)eStat.RELOAD_DURATION);

            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, rowIndex);
        }

        /// <summary>
        /// Resolves every recorded hit. Each hit gets a tracer; only a hit on an entity with a
        /// health controller that is neither a teammate nor COVER also takes damage and gives the
        /// shooter one ultimate charge.
        /// </summary>
        void DoDamageAndProjectil()
        {
            //DEAL DAMAGE AND SHOW PROJECTILE WITH EFFECT
            EntityModel source = skillModel.attack.entityModel;

            for (int i = 0; i < hitModels.Count; ++i)
            {
                RpcHitModel rpcHitModel = hitModels[i];

                // Hits with no target entity, meaning misses and plain obstacles, only show the
                // tracer.
                if (rpcHitModel.targetModels == null)
                {
                    ShowProjectilVisual(rpcHitModel);
                    continue;
                }

                EntityModel targetEntity = rpcHitModel.targetModels[0];

                HealthController targetHealthController = targetEntity.controller.entityReferences.healthController;
                if (targetHealthController != null)
                {
                    if (targetHealthController.teamId == entityController.model.teamId ||
                        targetHealthController.type == eEntityType.COVER)
                    {
                        ShowProjectilVisual(rpcHitModel);
                        continue;
                    }
                }
                else
                {
                    ShowProjectilVisual(rpcHitModel);
                    continue;
                }

                //hit
                int usageId = this.attackModel.id;
                float damage = GetStatValue(eStat.DAMAGE);
                // The base DAMAGE stat goes through GetBoostDamage before it is dealt, together
                // with the skill's destroy_obstacles setting.
                float finalDamage = GetBoostDamage(damage);
                targetHealthController.ReceiveDamage(usageId, finalDamage, this.skillModel.staticModel.destroy_obstacles);

                //GIVE ULTIMATE CHARGE
                system.attackSystem.ChargeUltimate(source.id, 1);

                ShowProjectilVisual(rpcHitModel);
            }

            // Clearing after the loop ensures each hit is applied only once.
            hitModels.Clear();
        }

        /// <summary>
        /// Draws one shot: a pooled tracer stretched from the spawn position to the hit position, a
        /// muzzle flash on projectileSpawn and an impact effect at the hit.
        /// </summary>
        protected void ShowProjectilVisual(RpcHitModel rpcHitModel)
        {
            Vector3 VFXOrigin = rpcHitModel.spawnPosition;
            Vector3 VFXDirection = rpcHitModel.hitPosition - rpcHitModel.spawnPosition;
            float VFXDistance = Vector3.Distance(rpcHitModel.hitPosition, rpcHitModel.spawnPosition);

            // Clearing both flags here makes the next shot wait for the attack timer to raise them
            // again.
            rpcReceived = false;
            hitEventReceived = false;

            HandleSkillAttack();

            Transform projectile = GameObjectPool.instance.getObject(projectileName).transform;

            // Stretching z by the shot length scales the tracer with the distance; a hit 7.5 away
            // gives a scale of (1, 1, 7.5).
            projectile.localScale = new Vector3(1f, 1f, VFXDistance);

            projectile.position = VFXOrigin;
            projectile.forward = VFXDirection;

            ParticleSystem projectileFx = projectile.GetComponent<ParticleSystem>();
            projectileFx.Play();

            string spawnParticleName = "FX_HyperionSpawnBullet";
            Transform spawnParticle = GameObjectPool.instance.getObject(spawnParticleName).transform;
            // The muzzle flash is parented to projectileSpawn and zeroed locally, so it sits at
            // the muzzle and moves with it.
            spawnParticle.SetParent(projectileSpawn);
            spawnParticle.localScale = Vector3.one;
            spawnParticle.localPosition = Vector3.zero;
            spawnParticle.localRotation = Quaternion.identity;

            ParticleSystem spawnFx = spawnParticle.GetComponent<ParticleSystem>();
            spawnFx.Play();

            string impactParticleName = "FX_HyperionImpactBullet";
            Transform impactParticle = GameObjectPool.instance.getObject(impactParticleName).transform;
            impactParticle.localScale = Vector3.one;
            impactParticle.position = rpcHitModel.hitPosition;
            impactParticle.localRotation = Quaternion.identity;

            ParticleSystem impactFx = impactParticle.GetComponent<ParticleSystem>();
            impactFx.Play();
        }
    }
}
