/*
 * Drives a projectile weapon that also reports its chamber position to the animator. DoUseSkill
 * claims the shared animation model and starts the aim delay. Once the delay has passed,
 * UpdateSkill sets the animator's Bullet value from the ammo left and fires a projectile through
 * ShootProjectile whenever rpcReceived and hitEventReceived are both set; this class never sets
 * either to true. Live projectiles advance toward WEAPON_RANGE each frame, misses are recorded at
 * range, and DoDestroyProjectile deals damage and destroys them. The skill clears itself once it
 * is inactive and nothing remains in flight.
 */
using System.Linq;
using zaltanix.killshow.sound;
using UnityEngine;
using FMODUnity;

namespace zaltanix.killshow
{
    public class RevolverSkill : SkillUseModel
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
            ATTACK_SPEED,
            PROJECTILE_SPEED,
            PROJECTILE_COUNT,
            PROJECTILE_SIZE,
            AIM_DELAY,
        }

        #region INTERNAL VARIABLES

        /// <summary>
        /// True from DoUseSkill until the last round fires or the input is released after a shot;
        /// firing and starting the main action require it.
        /// </summary>
        private bool _isActive;
        private bool _skillStarted;
        /// <summary>
        /// Set by Shoot, so releasing the input only deactivates the skill once at least one round
        /// has been fired.
        /// </summary>
        private bool _hasShot;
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

            // An action still applied by the skill that last owned the shared animation model is
            // cancelled before this skill claims it.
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
            // Only the part of the first frame's deltaTime beyond the aim delay counts as network
            // time lapsed. With AIM_DELAY 0.25 and deltaTime 0.4, delay becomes 0 and lapsed is
            // 0.15.
            float delayRemainder = Mathf.Min(deltaTime, delay);
            delay -= delayRemainder;
            SetNetworkTimeLapsed(deltaTime - delayRemainder);

            _isActive = true;
            _skillStarted = false;
            _hasShot = false;
        }

        void Shoot()
        {
            // With hitEventReceived cleared, the next round waits until the flag is raised again
            // from outside this class.
            hitEventReceived = false;
            handled = false; //reset hit data for each shoot
            _hasShot = true;
            ShootProjectile(entityController.realEntityTransform.position, projectileSpawn.position, aimDirection,
                GetStatValue(eStat.PROJECTILE_SIZE));
        }

        public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
        {
            bool isForceHoldAttack = attackModel.forceHoldAttack;
            bool selectedSkillCheck = attackModel.selectedSkill == skillModel;
            bool skillActionStart = (isForceHoldAttack || selectedSkillCheck);

            // Released before the aim delay finished: the skill ends at once without firing.
            if (!_skillStarted && !skillActionStart)
            {
                StopSkill();
                return;
            }

            if (skillActionStart)
            {
                aimDirection = skillDirection;
            }

            // While the aim delay is pending, the rest of the update is skipped, including the
            // Bullet value and projectile movement.
            if (delay > 0)
            {
                delay -= deltaTime;
                return;
            }

            _skillStarted = true;

            // The animator's Bullet integer is the ammo left, truncated to int, modulo CLIP_SIZE.
            // With a clip of 6, 5 rounds give 5 and a full 6 gives 0, so a full clip maps to 0.
            int bullet = (int)attackModel.ammoLeft.Value;
            int attribute = (int)GetStatValue(eStat.CLIP_SIZE);
            bullet %= attribute;
            entityController.meshController.animator.SetInteger("Bullet", bullet);
            
            ActionModel.eType delayedActionType = ActionModel.GetTypeFromSkillType(skillModel.type);

            if (_isActive)
            {
                // The main action is replayed whenever it is no longer applied while the skill is
                // active.
                if (!isActionApplied)
                {
                    PlayMainAction(delayedActionType);
                }
            }

            UpdateAnimator(deltaTime);


            if (rpcReceived && hitEventReceived)
            {
                if (_isActive)
                {
                    // At one round or fewer this is the last shot: the skill deactivates first but
                    // still fires it.
                    if (attackModel.ammoLeft.Value <= 1)
                    {
                        _isActive = false;
                        StopCasting();
                        CancelAction();
                    }

                    Shoot();
                }
            }

            // Releasing the input ends casting only after a shot; rounds already in flight still
            // travel below.
            if (_hasShot && _isActive && !skillActionStart)
            {
                _isActive = false;
                StopCasting();
                CancelAction();
            }

            float weaponRange = GetStatValue(eStat.WEAPON_RANGE);
            float projectileSpeed = GetStatValue(eStat.PROJECTILE_SPEED);
            // projectileDistances holds each projectile's travelled distance at the same index.
            // Under WEAPON_RANGE, the projectile moves along its own z axis by
            // GetProjectileVelocity and its distance grows by that amount.
            for (int i = 0; i < projectiles.Count; ++i)
            {
                Transform projectile = projectiles[i];
                float distance = projectileDistances[i];
                int projectileId = GetProjectileIdByIndex(i);
                if (distance < weaponRange)
                {
                    float velocity = GetProjectileVelocity(deltaTime, projectileSpeed, weaponRange, distance);
                    projectile.Translate(0, 0, velocity, Space.Self);
                    distance += velocity;
                    projectileDistances[i] = distance;
                }
                else
                {
                    // A projectile at or past range records a target-less miss from its spawn
                    // position to its current position, so it is destroyed without damage.
                    Vector3 projectilePosition = projectileSpawnPositions[i];
                    RpcHitModel rpcHitModel = new RpcHitModel(projectileId, null, projectilePosition,
                        projectile.transform.position);
                    AddHit(rpcHitModel);
                }
            }

            if (hitModels.Count > 0)
            {
                DoDestroyProjectile();
            }

            // The skill ends only when it is inactive and every projectile has been removed.
            if (!_isActive)
            {
                if (projectiles.Count == 0)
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

        protected override void DoInterruptSkill()
        {
            // An interrupt drops any remaining aim delay and ends the skill unless a hit event is
            // pending.
            delay = 0;
            if (!hitEventReceived)
            {
                StopSkill();
            }
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
            return;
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
        /// Turns every recorded hit into a projectile destruction. Only a hit on an entity with a
        /// health controller that is neither a teammate nor COVER also takes boosted damage and
        /// gives the shooter one ultimate charge.
        /// </summary>
        void DoDestroyProjectile()
        {
            //DEAL DAMAGE AND DESTROY PROJECTILE WITH EFFECT
            EntityModel source = skillModel.attack.entityModel;

            for (int i = 0; i < hitModels.Count; ++i)
            {
                RpcHitModel rpcHitModel = hitModels[i];
                // A hit whose projectile id is not in projectilesById is skipped, so no hit is
                // applied for an untracked projectile.
                if (!projectilesById.ContainsKey(rpcHitModel.projectileId))
                {
                    continue;
                }

                Transform projectile = projectilesById[rpcHitModel.projectileId];

                if (rpcHitModel.targetModels == null)
                {
                    ProjectileHitDestroy(rpcHitModel);
                }
                else
                {
                    EntityModel targetEntity = rpcHitModel.targetModels[0];

                    HealthController targetHealthController =
                        targetEntity.controller.entityReferences.healthController;
                    if (targetHealthController != null)
                    {
                        // Teammates and COVER absorb the projectile without taking damage, as does
                        // an entity with no health controller.
                        if (targetHealthController.teamId == entityController.model.teamId ||
                            targetHealthController.type == eEntityType.COVER)
                        {
                            ProjectileHitDestroy(rpcHitModel);
                            continue;
                        }
                    }
                    else
                    {
                        ProjectileHitDestroy(rpcHitModel);
                        continue;
                    }

                    //hit
                    int usageId = this.attackModel.id;
                    float damage = GetStatValue(eStat.DAMAGE);
                    // The base DAMAGE stat goes through GetBoostDamage before it is dealt,
                    // together with the skill's destroy_obstacles setting.
                    float finalDamage = GetBoostDamage(damage);
                    targetHealthController.ReceiveDamage(usageId, finalDamage,
                        this.skillModel.staticModel.destroy_obstacles);

                    //GIVE ULTIMATE CHARGE
                    system.attackSystem.ChargeUltimate(source.id, 1);

                    ProjectileHitDestroy(rpcHitModel);
                }
            }

            // Cleared after the loop so each hit is handled once.
            hitModels.Clear();
        }
    }
}
