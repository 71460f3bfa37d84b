/*
 * Common base for a single skill use, holding the shared state that UseSkill, the per-frame
 * subclass updates, animation events and Clear pass between them. UseSkill records the spawn point
 * and aim and then calls the subclass's DoUseSkill; the subclass drives its own update and
 * eventually calls StopSkill or InterruptSkill, which end in Clear. The use claims shared slots
 * while running, animationModel.skillUseModel and attackModel.skillCastingThisFrame, and releases
 * each only if it still holds it, matched by useId. Spawned projectiles live in four collections
 * kept in step by index and id. The network time lapse fields carry late-start catch-up time,
 * which UpdateAnimator and the projectile distance helpers consume over later frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow
{
	public abstract class SkillUseModel
    {
        public int useId;
        public SkillModel skillModel;
        public EntityController entityController;
        public SkillSystem system;
        public AttackModel attackModel;
        public AnimationModel animationModel;
        /// <summary>
        /// Must be set by the subclass when the use starts; Clear does nothing unless it is true.
        /// </summary>
        public bool running;
        public bool casting;
        public bool interrupted;
        public bool isHeld;
        /// <summary>
        /// Ensures HandleSkillAttack reports the attack only once per use; Clear resets it.
        /// </summary>
        public bool handled;
        /// <summary>
        /// Set by PlayMainAction and cleared by CancelAction or Clear; it decides whether
        /// cancelling needs to return the animation to Idle.
        /// </summary>
        public bool isActionApplied;

        public Vector3 aimDirection;
        public Vector3 aimPosition;
        public GameObject aimObject;
        public AimWidget aimWidget;

        public string projectileName;
        public Transform projectileSpawn;
        /// <summary>
        /// projectileDistances, projectiles and projectileSpawnPositions share one index per
        /// projectile, and projectilesById maps each id from nextProjectileId to the same
        /// Transform; ShootProjectile, RemoveProjectileById and RemoveProjectiles keep all four
        /// aligned.
        /// </summary>
        public List<float> projectileDistances = new List<float>();
        public List<Transform> projectiles = new List<Transform>();
        public List<Vector3> projectileSpawnPositions = new List<Vector3>();
        public Dictionary<int, Transform> projectilesById = new Dictionary<int, Transform>();
        public bool movementSkill;

        public int nextProjectileId;

        /// <summary>
        /// Catch-up seconds for a use that started late: the animator and action lapses are set
        /// through SetNetworkTimeLapsed, the rpc lapse by CreateProjectile, and
        /// originalNetworkTimeLapsed keeps the deltaTime passed to UseSkill.
        /// </summary>
        public float actionNetworkTimeLapsed;
        public float rpcNetworkTimeLapsed;
        public float originalNetworkTimeLapsed;
        public float animatorNetworkTimeLapsed;
        public float hitTimeLapsed;
        public bool endEventReceived;
        public bool hitEventReceived;
        public bool rpcReceived;

        public Vector3 skillSpawn;

        public List<RpcHitModel> hitModels = new List<RpcHitModel>();

        protected abstract void DoUseSkill(float deltaTime);
        public abstract void UpdateSkill(Vector3 skillInput, float deltaTime);
        public abstract void FixedUpdateSkill();
        protected abstract void DoInterruptSkill();
        protected abstract void ProcessHitEvent(HitEventModel hitEventModel);
        protected abstract void ProcessEndEvent(EndEventModel endEventModel);
        public abstract float GetRange();
        public abstract void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget);

        /// <summary>
        /// Order matters: the casting slot is taken first, then the animation is claimed from any
        /// other use, and only then is the main action played.
        /// </summary>
        protected void StartCastingAction()
        {
            StartCasting();
            SetAsAnimationSkill();
            PlayMainAction(ActionModel.GetTypeFromSkillType(skillModel.type));
        }

        /// <summary>
        /// If another use owns the animation with an applied action, it is cancelled, which plays
        /// Idle and releases the slot; otherwise a running Reload is replaced by Idle. Either way
        /// this use then takes the slot.
        /// </summary>
        protected void SetAsAnimationSkill()
        {
            SkillUseModel otherSkillUse = animationModel.skillUseModel;
            if (otherSkillUse != null && otherSkillUse.isActionApplied)
            {
                otherSkillUse.CancelAction();
            }
            else if (animationModel.mainActionModel.type == ActionModel.eType.Reload)
            {
                system.animationSystem.PlayMainAction(animationModel, ActionModel.eType.Idle);
            }
            animationModel.skillUseModel = this;
        }

        protected void PlayMainAction(ActionModel.eType actionType)
        {
            isActionApplied = true;
            system.animationSystem.PlayMainAction(animationModel, actionType);
        }

        /// <summary>
        /// Marks this use as the attack's casting skill; StopCasting is the only place in this
        /// class that clears it.
        /// </summary>
        protected void StartCasting()
        {
            casting = true;
            attackModel.skillCastingThisFrame = this;
        }

        protected void StopCasting()
        {
            if (!casting)
            {
                return;
            }
            casting = false;
            // Clears the slot only when it still holds this use, so a later use that already took
            // it keeps it.
            if (attackModel.skillCastingThisFrame != null && attackModel.skillCastingThisFrame.useId == useId)
            {
                attackModel.skillCastingThisFrame = null;
            }
        }

        public void Clear()
        {
            // A second call does nothing, because running is false by then, so runningSkills is
            // decremented only once per running use.
            if (!running)
            {
                return;
            }
            RemoveProjectiles();
            ResetMovement();

            entityController.model.runningSkills--;
            // The animation is released only if this use still owns it, and it returns to Idle
            // only when this use applied an action and Reload is not playing.
            if (animationModel.skillUseModel != null && animationModel.skillUseModel.useId == useId)
            {
                animationModel.skillUseModel = null;
                if (isActionApplied && animationModel.mainActionModel.type != ActionModel.eType.Reload)
                {
                    system.animationSystem.SetMainAction(animationModel, ActionModel.eType.Idle);
                }
            }

            // StopCasting must run before attackModel is nulled below.
            StopCasting();

            // Nulls the references, so they must be assigned again before the next UseSkill.
            // skillModel, useId, aimDirection and aimPosition are kept.
            entityController = null;
            system = null;
            attackModel = null;
            animationModel = null;
            running = false;
            interrupted = false;
            isHeld = false;
            handled = false;
            isActionApplied = false;
            aimWidget = null;
            aimObject = null;
            actionNetworkTimeLapsed = 0;
            rpcNetworkTimeLapsed = 0;
            originalNetworkTimeLapsed = 0;
            animatorNetworkTimeLapsed = 0;
            hitTimeLapsed = 0;
            hitEventReceived = false;
            endEventReceived = false;
            nextProjectileId = 0;
            rpcReceived = false;

            hitModels.Clear();
        }

        /// <summary>
        /// skillInput means different things by input type. FixedPosition aims at the spawn and
        /// leaves aimDirection as it was. TargetPosition treats the input as a world point, with
        /// direction = point − spawn, unnormalized: spawn (1,0,1) and input (4,0,5) give (3,0,4).
        /// Any other type takes the input as the direction and leaves aimPosition unchanged.
        /// </summary>
        public void UseSkill(Vector3 skillSpawn, Vector3 skillInput, float deltaTime)
        {
            this.skillSpawn = skillSpawn;
            if (skillModel.inputType == ESkillInputType.FixedPosition)
            {
                aimPosition = skillSpawn;
            }
            else if (skillModel.inputType == ESkillInputType.TargetPosition)
            {
                aimPosition = skillInput;
                aimDirection = aimPosition - skillSpawn;
            }
            else
            {
                aimDirection = skillInput;
            }   
            // Stored before DoUseSkill so that CreateProjectile can later subtract the time
            // already lapsed from the skill delay.
            originalNetworkTimeLapsed = deltaTime;
            DoUseSkill(deltaTime);
        }
            
        /// <summary>
        /// Sets only the animator and action lapses; the rpc lapse is set separately in
        /// CreateProjectile.
        /// </summary>
        protected void SetNetworkTimeLapsed(float timeLapsed)
        {
            animatorNetworkTimeLapsed = timeLapsed;
            actionNetworkTimeLapsed = timeLapsed;
        }

        /// <summary>
        /// Same distance as BasicGetProjectileVelocity, but zeroes the rpc lapse so the catch-up
        /// time is added only once.
        /// </summary>
        protected float GetProjectileVelocity(float deltaTime, float projectileSpeed, float projectileRange, float distance)
        {
            float rangeToMove = BasicGetProjectileVelocity(deltaTime, projectileSpeed, projectileRange, distance);
            rpcNetworkTimeLapsed = 0;
            return rangeToMove;
        }

        /// <summary>
        /// Returns a distance to move this frame, not a speed: speed × (deltaTime + extra), capped
        /// at the remaining range. Extra is the rpc lapse minus hitTimeLapsed, floored at 0. With
        /// speed 20, deltaTime 0.02, rpc 0.1 and hit 0.04, extra is 0.06 and the move is 1.6; with
        /// range 10 and distance 9.2, it is capped to 0.8.
        /// </summary>
        protected float BasicGetProjectileVelocity(float deltaTime, float projectileSpeed, float projectileRange, float distance)
        {
            float originalTimeLapsed = 0f;
            if (rpcNetworkTimeLapsed > 0)
            {
                originalTimeLapsed = Mathf.Max(rpcNetworkTimeLapsed - hitTimeLapsed, 0);
            }
            float rangeToMove = Mathf.Min(projectileSpeed * (deltaTime + originalTimeLapsed), projectileRange - distance);
            return rangeToMove;
        }

        public virtual void StopSkill()
        {
            Clear();
        }

        /// <summary>
        /// CancelAction runs before the subclass hook, while animationModel and system are still
        /// set; Clear only runs later, from the subclass.
        /// </summary>
        public void InterruptSkill()
        {
            StopCasting();
            ResetMovement();
            CancelAction();
            DoInterruptSkill();
        }

        public void OnHitEvent(HitEventModel hitEventModel)
        {
            // Events that arrive after casting has stopped are dropped.
            if (!casting)
            {
                return;
            }
            projectileName = hitEventModel.projectileName;
            projectileSpawn = hitEventModel.spawnTransform;
            hitTimeLapsed = hitEventModel.startTime;
            hitEventReceived = true;
            // Both flags are set before the subclass handler, so it sees the event as received.
            rpcReceived = true;
            ProcessHitEvent(hitEventModel);
        }

        public void OnEndEvent(EndEventModel endEventModel)
        {
            // Unlike OnHitEvent, this is not gated on casting.
            endEventReceived = true;

            ProcessEndEvent(endEventModel);
        }

        public void CreateProjectile(float deltaTime)
        {
            rpcReceived = true;
            rpcNetworkTimeLapsed = deltaTime;
            if (!hitEventReceived)
            {
                // If the hit event has not arrived yet, the remaining part of the static delay is
                // added to the rpc, action and animator lapses. With delay 0.5,
                // originalNetworkTimeLapsed 0.1 and Time.deltaTime 0.02, each gets 0.38.
                float timeLapsedToAdd = Mathf.Max(skillModel.staticModel.delay - originalNetworkTimeLapsed - Time.deltaTime, 0);
                actionNetworkTimeLapsed += timeLapsedToAdd;
                rpcNetworkTimeLapsed += timeLapsedToAdd;
                animatorNetworkTimeLapsed += timeLapsedToAdd;
            }
            DoCreateProjectile(deltaTime);
        }

        protected virtual void DoCreateProjectile(float deltaTime)
        {
        }

        public void AddHit(RpcHitModel rpcHitModel)
        {
            // Hits come in from the trigger callbacks set in ShootProjectile; Clear empties the
            // list.
            hitModels.Add(rpcHitModel);
        }

        public virtual float GetDamageRadius()
        {
            // Base skills report no damage radius.
            return 0;
        }

        public virtual void RefreshAim(AimWidget aimWidget)
        {
            // TargetPosition moves the widget to the AI attack position at a height of 0.1 and
            // faces it along the attack direction; other non-fixed types are only rotated, and
            // FixedPosition is left as is.
            if (skillModel.inputType == ESkillInputType.TargetPosition)
            {
                Vector3 position = attackModel.aiModel.attackPosition;
                position.y = 0.1f;
                aimWidget.widget.position = position;
                aimWidget.widget.rotation = Quaternion.LookRotation(attackModel.aiModel.attackDirection);
            }
            else if (skillModel.inputType != ESkillInputType.FixedPosition)
            {
                aimWidget.widget.rotation = Quaternion.LookRotation(attackModel.aiModel.attackDirection);
            }
        }

        protected void UpdateAnimator(float deltaTime)
        {
            if (animatorNetworkTimeLapsed > 0)
            {
                // Catches up at most ten times the frame time per call. With deltaTime 0.016 and a
                // lapse of 0.5, the animator advances 0.16 on each of three frames and 0.02 on the
                // fourth.
                float timeLapsed = Mathf.Min(deltaTime * 10, animatorNetworkTimeLapsed);
                animationModel.controller.UpdateAnimator(timeLapsed);
                animatorNetworkTimeLapsed -= timeLapsed;
            }
        }

        protected void StopMovement()
        {
            // The default stop lets the entity rotate in place; it sets movementSkill so that
            // ResetMovement restores FollowPath.
            StopMovement(EMoveState.OnlyRotate);
        } 

        protected void StopMovement(EMoveState state)
        {
            MoveModel moveModel = skillModel.attack.moveModel;
            moveModel.state = state;

            movementSkill = true;
        }

        protected void ResetMovement()
        {
            // Acts only if StopMovement was called during this use, so later calls do nothing.
            if (movementSkill)
            {
                MoveModel moveModel = skillModel.attack.moveModel;
                moveModel.state = EMoveState.FollowPath;
                movementSkill = false;
            }
        }

        protected void HandleSkillAttack()
        {
            // Reports at most once per use; Clear resets handled.
            if (handled)
            {
                return;
            }
            handled = true;
            system.attackSystem.HandleSkillAttack(skillModel);
        }

        public void CancelAction()
        {
            // Without an applied action there is nothing to return to Idle and the animation slot
            // is left alone.
            if (!isActionApplied)
            {
                return;
            }
            isActionApplied = false;
            system.animationSystem.PlayMainAction(animationModel, ActionModel.eType.Idle);
            if (animationModel.skillUseModel != null && animationModel.skillUseModel.useId == useId)
            {
                animationModel.skillUseModel = null;
            }
        }

        protected float GetBoostDamage(float initDamage)
        {
            float percentageDamageBoost = entityController.model.GetStatValue(KillShowStatType.DMG_BOOST);
            // The stat is applied as a plain multiplier: 1 leaves damage unchanged, 1.5 turns 20
            // into 30, and 0 gives 0.
            float finalBoostDamage = initDamage * percentageDamageBoost;
            return finalBoostDamage;
        }

        protected void SetStat(SkillInfoWidget.eStatCategory category, int statWidgetIndex, ISkillInfoWidget skillInfoWidget, SkillInfoWidget.eStatType attributeType, int statIndex)
        {
            int skillLevel = skillModel.level;
            // Shows the stat at the current and next level side by side, with false as the last
            // argument; SetPercentageStat below scales both by 100, so 0.15 shows as 15, and
            // passes true.
            skillInfoWidget.SetStatValue(category, statWidgetIndex, attributeType, skillModel.GetStatValue(statIndex, skillLevel), skillModel.GetStatValue(statIndex, skillLevel + 1), false);
        }

        protected void SetPercentageStat(SkillInfoWidget.eStatCategory category, int statWidgetIndex, ISkillInfoWidget skillInfoWidget, SkillInfoWidget.eStatType attributeType, int statIndex)
        {
            int skillLevel = skillModel.level;
            skillInfoWidget.SetStatValue(category, statWidgetIndex, attributeType, skillModel.GetStatValue(statIndex, skillLevel) * 100, skillModel.GetStatValue(statIndex, skillLevel + 1) * 100, true);
        }

        protected void SetCooldownStat(int statWidgetIndex, ISkillInfoWidget skillInfoWidget)
        {
            int skillLevel = skillModel.level;
            // Unlike SetStat, this passes only skillModel.cooldown, with no next-level value.
            skillInfoWidget.SetStatValue(SkillInfoWidget.eStatCategory.SKILL, statWidgetIndex, SkillInfoWidget.eStatType.COOLDOWN, skillModel.cooldown);
        }

        protected void SetChargesStat(int statWidgetIndex, ISkillInfoWidget skillInfoWidget)
        {
            skillInfoWidget.SetStatValue(SkillInfoWidget.eStatCategory.SKILL, statWidgetIndex, SkillInfoWidget.eStatType.CHARGES, skillModel.staticModel.charges);
        }

        public void ShowActivity(Vector3 position)
        {
            // Shown only for entities outside the local team and for skills whose minimap type is
            // Activity.
            if (attackModel.entityModel.isLocalTeam || skillModel.minimapType != ESkillMinimapType.Activity)
            {
                return;
            }

            Transform t = GameObjectPool.instance.getObject("FX_ActivityEnemy").transform;
            t.position = position;
            PooledParticle particle = t.GetComponent<PooledParticle>();
            // The particle is cleared before Play so a reused pooled effect restarts from the
            // beginning.
            particle.effect.Clear();
            particle.effect.Play();
        }

        protected void ShootProjectile(Vector3 shootDirection, float projectileSize = -1)
        {
            // The spawn point's offset from the entity's own transform is moved onto skillSpawn.
            // With projectileSpawn at (2,1.2,3) and the entity at (2,0,2), the offset is
            // (0,1.2,1); with skillSpawn (5,0,5), the spawn becomes (5,1.2,6), and
            // realShootDirection, skillSpawn raised to 1.2, is passed as the entity position.
            Vector3 projectileSpawnOffset = (projectileSpawn.position - attackModel.controller.cachedTransform.position);
            Vector3 projectileRealSpawn = skillSpawn + projectileSpawnOffset;
            Vector3 realShootDirection = skillSpawn;
            realShootDirection.y = projectileRealSpawn.y;
            ShootProjectile(realShootDirection, projectileRealSpawn, shootDirection, projectileSize);
        }

        protected void ShootProjectile(Vector3 entityPosition, Vector3 spawnPosition, Vector3 shootDirection, float projectileSize = -1)
        {
			// Resets the event flags for the next hit and reports the attack once per use.
			rpcReceived = false;
			hitEventReceived = false;
            HandleSkillAttack();

            Transform projectile = GameObjectPool.instance.getObject(projectileName).transform;
            // A size of 0 or more overrides the collider's width and height and keeps its length;
            // the default of -1 keeps the prefab's collider.
            if (projectileSize >= 0)
            {
                BoxCollider boxCollider = projectile.GetComponent<BoxCollider>();
                float boxColliderX = projectileSize;
                boxCollider.size = new Vector3(boxColliderX, boxColliderX, boxCollider.size.z);
            }

            ProjectileView projectileView = projectile.GetComponent<ProjectileView>();
            projectileView.Show();
            // Ids only increase within a use and restart at 0 after Clear, so projectilesById
            // never holds the same id twice during a use.
            int projectileId = nextProjectileId;
            nextProjectileId++;

            PhysicsTrigger physicsTrigger = projectile.GetComponent<PhysicsTrigger>();
            physicsTrigger.triggerEnterCallback = (Collider otherCollider) =>
            {
                EntityModel entityModel = skillModel.attack.entityModel;
                ITarget target = otherCollider.GetComponent<ITarget>();
                RpcHitModel rpcHitModel;
                // && binds before ||, so this reads as: no ITarget, or an enemy shield. Both count
                // as a wall hit with no entity. Friendly targets, including friendly shields, and
                // cover are ignored; any other enemy becomes a hit carrying its model.
                if (target == null || target.teamId != entityModel.teamId && target.type == eEntityType.SHIELD)
                {   // WALL
                    // The hit position is the projectile's position when the trigger fires, not
                    // the target's.
                    rpcHitModel = new RpcHitModel(projectileId, null, spawnPosition, projectile.transform.position);
                    AddHit(rpcHitModel);
                }
                else if (target.teamId == entityModel.teamId)
                {   // Friendly
                    return;
                }
                else if (target.type == eEntityType.COVER)
                {
                    return;
                }
                else
                {   // Enemy
                    rpcHitModel = new RpcHitModel(projectileId, new EntityModel[] { target.entityReferences.entityController.model }, spawnPosition, projectile.transform.position);
                    AddHit(rpcHitModel);
                }
            };
            projectile.position = spawnPosition;
            projectile.forward = shootDirection;

            // The starting distance from the entity is stored at the same index as the projectile.
            float distance = Vector3.Distance(entityPosition, spawnPosition);
            projectileDistances.Add(distance);

            projectilesById.Add(projectileId, projectile);
            projectiles.Add(projectile);
            projectileSpawnPositions.Add(spawnPosition);
        }

        protected void ProjectileHitDestroy(RpcHitModel hitModel, float hitFxRadius = 0)
        {
            // An id that is already removed or was never spawned is logged and skipped, so a
            // duplicate hit does nothing.
            if (!projectilesById.ContainsKey(hitModel.projectileId))
            {
                Debug.LogError("ProjectileHitDestroy ignored id: " + hitModel.projectileId);
                return;
            }

            Transform projectile = projectilesById[hitModel.projectileId];
            ProjectileView projectileView = projectile.GetComponent<ProjectileView>();
            // The projectile is moved to the reported hit point before the hit effect plays, then
            // removed from every collection.
            projectile.position = hitModel.hitPosition;
            projectileView.Hit(hitFxRadius);
            RemoveProjectileById(hitModel.projectileId);
        }

        /// <summary>
        /// The id must exist, since the dictionary indexer throws otherwise. The index of the
        /// Transform in projectiles is used to remove the matching entries from the other two
        /// lists, keeping them aligned.
        /// </summary>
        protected void RemoveProjectileById(int id)
        {
            Transform transform = projectilesById[id];
            projectilesById.Remove(id);
            int index = projectiles.IndexOf(transform);
            projectiles.RemoveAt(index);
            projectileDistances.RemoveAt(index);
            projectileSpawnPositions.RemoveAt(index);

            GameObjectPool.instance.unloadObject(transform.gameObject);
        }

        protected int GetProjectileIdByIndex(int index)
        {
            // Searches the dictionary linearly for the Transform at that index and returns -1 if
            // it is not there.
            Transform projectile = projectiles[index];
			foreach (KeyValuePair<int, Transform> projectileKeyValuePair in projectilesById)
			{
				if (projectileKeyValuePair.Value == projectile)
				{
					return projectileKeyValuePair.Key;
				}
			}
            return -1;
        }

        protected void RemoveProjectiles()
        {
            if (projectiles.Count == 0)
            {
                return;
            }

            // Every live projectile goes back to the pool before all four collections are cleared
            // together.
            for (int i = 0; i < projectiles.Count; i++)
            {
                Transform transform = projectiles[i];
                GameObjectPool.instance.unloadObject(transform.gameObject);
            }

            projectiles.Clear();
            projectileDistances.Clear();
            projectilesById.Clear();
            projectileSpawnPositions.Clear();
        }

        protected void RefreshAimWidgetColor(AimWidget targetAimWidget)
        {
            // Enemy-team entities use the cancelAim color; others use their team's key from
            // MoveController.aimWidgetColorKeys, indexed by teamId.
            if (entityController.GetTeam() == EntityController.eTeam.ENEMY)
            {
                Color color = system.colorLibrary.GetAssociatedColor("cancelAim");
                targetAimWidget.SetColor(color);
            }
            else
            {
                Color color = system.colorLibrary.GetAssociatedColor(MoveController.aimWidgetColorKeys[entityController.model.teamId]);
                targetAimWidget.SetColor(color);
            }
        }
	}
}
