/*
 * Fires a homing projectile at a target fixed when the card is used. The target is either the one
 * locked by the seeker skill aiming this frame or the closest targetable entity in a box cast
 * along the aim direction. RefreshAim repeats that box cast on each aim refresh and stores the
 * result in aimTargetModel, which DoUseSkill reads back through attackModel.skillAimingThisFrame.
 * Once both the rpc flag and the hit event are set, ShootSeeker spawns the projectile and
 * registers it in the inherited projectile lists. UpdateSeeker then moves the first one and steers
 * it each frame until a trigger entry or the range limit queues a hit, which calls Impact and
 * StopSkill.
 */
using UnityEngine;

namespace zaltanix.killshow {
    public abstract class BaseSeekerCard : SkillUseModel {
        public enum eMode {
            CASTING = 0,
            SHOOT,
            IMPACT
        }

        protected eMode _currentMode;
		/// <summary>
		/// Set by RefreshAim to the entity in sight, or null when none is found; DoUseSkill reads
		/// it from the aiming seeker.
		/// </summary>
		public EntityModel aimTargetModel;

        /// <summary>
        /// Steering target for UpdateSeeker; when null, the projectile flies straight along its
        /// launch direction.
        /// </summary>
        protected EntityController _targetEntity;

        protected BaseSeekerCard() : base() {
		}


        public abstract float GetProjectileSpeed();
        public abstract float GetRotationSpeed();

        protected abstract void Impact(Vector3 hitPosition);

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            this.SetNetworkTimeLapsed(deltaTime);

			// Movement is halted for the cast; StopSkill puts the move state back to FollowPath if
			// the card ends while still casting.
			this.StopMovement();

            // When a seeker is aiming this frame, its locked target is used as is, null included,
            // and no new box cast is done.
            BaseSeekerCard aimingSeekerModel = (BaseSeekerCard) this.attackModel.skillAimingThisFrame;
            if (aimingSeekerModel != null) {
                if (aimingSeekerModel.aimTargetModel != null) {
                    this._targetEntity = aimingSeekerModel.aimTargetModel.controller;
                } else {
                    this._targetEntity = null;
                }
            } else {
                Transform latestCover = null;
				// The cover found by the cast is not used here; the ref variable only satisfies
				// the call.
				this._targetEntity = this.GetClosestEntityInSight(this.skillSpawn, this.aimDirection, ref latestCover);
            }

            this._currentMode = eMode.CASTING;			
			this.StartCastingAction();
        }

        public override void UpdateSkill(Vector3 cardDirection, float deltaTime) {
            this.UpdateAnimator(deltaTime);

            switch (this._currentMode) {
                case eMode.CASTING: {
                    // para facilitar a visualização do editor
                    if (this.rpcReceived && this.hitEventReceived) {
                        this.Shoot();
                    }

                    break;
                }
                case eMode.SHOOT: {
                    // Only SHOOT moves the projectile; nothing in this class sets IMPACT.
                    this.UpdateSeeker(deltaTime);

                    break;
                }
                case eMode.IMPACT: {
                    break;
                }
            }

            // An end event received during casting waits here until Shoot has changed the mode.
            if (this.endEventReceived) {
                if (this._currentMode != eMode.CASTING) {
                    this.End();
                }
            }

            if (hitModels.Count > 0) {
                DoDestroyProjectile();
            }
        }

        public override void FixedUpdateSkill() {}

        /// <summary>
        /// Stopping from CASTING, whether by interrupt or by the trigger finding no owner, sets the
        /// attacker back to FollowPath before the mode is reset.
        /// </summary>
        public override void StopSkill() {
            if (this._currentMode == eMode.CASTING) {
                MoveModel attackerMoveModel = this.skillModel.attack.moveModel;
                attackerMoveModel.state = EMoveState.FollowPath;
            }

            this._currentMode = eMode.CASTING;
			this.RemoveProjectiles();
			this.aimTargetModel = null;
			this._targetEntity = null;

            this.Clear();
        }

        /// <summary>
        /// Action and casting are cancelled in every mode, but the card itself stops only while
        /// casting, so a projectile already out keeps flying.
        /// </summary>
        protected override void DoInterruptSkill() {
            this.CancelAction();
			this.StopCasting();

            if (this._currentMode == eMode.CASTING) {
                this.StopSkill();
            }
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel) {
            if (this._currentMode != eMode.CASTING) {
                this.hitEventReceived = false;

                return;
            }

            if (this.rpcReceived) {
                this.Shoot();
            }
        }

        protected override void ProcessEndEvent(EndEventModel endEventModel) {
            if (this._currentMode != eMode.CASTING) {
                this.End();
            }
        }

        private void End() {
            this.endEventReceived = false;

            this.StopCasting();
            this.ResetMovement();
        }

        private void Shoot() {
            this.rpcReceived = false;
            this.hitEventReceived = false; // para esperar nova chamada de HitEvent visando o impacto

            this._currentMode = eMode.SHOOT;

            // garante alinhamento do projetil com a posição real do tiro
            Vector3 initialProjectilePositionDiff = this.projectileSpawn.position - this.attackModel.controller.cachedTransform.position;
            Vector3 actualProjectilePosition = this.skillSpawn + initialProjectilePositionDiff;

            this.ShootSeeker(actualProjectilePosition, this.aimDirection);

            this.HandleSkillAttack();
        }

        private void DoDestroyProjectile() {
            RpcHitModel rpcModel = this.hitModels[0];
            this.hitModels.Clear();

            this.ShowActivity(rpcModel.hitPosition);
            this.Impact(rpcModel.hitPosition);

            StopSkill();
        }

		/// <summary>
		/// An entity can be targeted when it is not the attacker itself, has a targetable type and
		/// is on another team.
		/// </summary>
		protected bool IsTargetable(EntityController targetEntity) {
			EntityModel attackerModel = this.entityController.model;
			EntityModel targetModel = targetEntity.model;
			return targetModel.id != attackerModel.id && targetModel.IsTargetableType() && targetModel.teamId != attackerModel.teamId;
		}

		/// <summary>
		/// Sweeps a box 3 wide, 1 high and 0.2 deep, turned to the entity's rotation, along
		/// direction for up to GetRange() through the Characters and Obstacles layers. SkillUtil
		/// then picks the closest hit that passes IsTargetable and reports cover through
		/// latestCover.
		/// </summary>
		protected EntityController GetClosestEntityInSight(Vector3 origin, Vector3 direction, ref Transform latestCover) {
			float distance = this.GetRange();
			// The two layer bits are distinct, so adding them sets both bits, the same as a
			// bitwise or.
			LayerMask layers = (1 << LayerMask.NameToLayer("Characters")) + (1 << LayerMask.NameToLayer("Obstacles"));
			var halfExtents = new Vector3(1.5f, 0.5f, 0.1f);
			var orientation = entityController.rotationTransform.rotation;

			RaycastHit[] hits = Physics.BoxCastAll(origin, halfExtents, direction, orientation, distance, layers);
			return SkillUtil.GetClosestEntity(hits, ref latestCover, IsTargetable);
		}

        protected void ShootSeeker(Vector3 originPosition, Vector3 shootDirection) {
            Transform projectile = GameObjectPool.instance.getObject(this.skillModel.staticModel.projectile_name, true).transform;
            projectile.position = originPosition;
            projectile.forward = shootDirection;
            ProjectileView projectileView = projectile.GetComponent<ProjectileView>();
            projectileView.Show();

            PhysicsTrigger projectilePhysicsTrigger = projectile.GetComponent<PhysicsTrigger>();
            projectilePhysicsTrigger.triggerEnterCallback = (Collider otherCollider) => {
                // If the owner or its model is gone, the card stops instead of queuing a hit.
                if (this.entityController == null || this.entityController.model == null) {
                    StopSkill();
                    return;
                }

                ITarget enemyTarget = otherCollider.GetComponent<ITarget>();
                // Colliders without ITarget, such as walls, and targets of other teams queue a
                // hit; same-team targets are passed through, and covers of any team are ignored.
                if (enemyTarget == null || enemyTarget.teamId != this.entityController.model.teamId) {

                    if (enemyTarget != null && enemyTarget.type == eEntityType.COVER) {
                        return;
                    }
                    RpcHitModel rpcModel = new RpcHitModel(0, null, this.skillSpawn, projectile.transform.position);
                    this.AddHit(rpcModel);
                }
            };

            // Four parallel lists share an index; UpdateSeeker reads entry 0 of projectiles and
            // projectileDistances, which start at 0 travelled.
            this.projectilesById.Add(this.nextProjectileId++, projectile);
            this.projectiles.Add(projectile);
            this.projectileSpawnPositions.Add(this.skillSpawn);
            this.projectileDistances.Add(0);
        }

        public override void RefreshAim(AimWidget aimWidget) {
            base.RefreshAim(aimWidget);

            Transform latestCover = null;
			// Casts from the real entity position along the AI attack direction, not from
			// skillSpawn.
			this._targetEntity = this.GetClosestEntityInSight(this.entityController.realEntityTransform.position, this.attackModel.aiModel.attackDirection, ref latestCover);
            Transform lockOnTarget = null;
            if (this._targetEntity != null) {
                lockOnTarget = this._targetEntity.rotationTransform;
                this.aimTargetModel = this._targetEntity.model;
            } else {
                this.aimTargetModel = null;
            }

            // The lock-on marker follows the target's rotation transform, or nothing when no
            // target is in sight.
            aimWidget.Refresh(5f, 1f, lockOnTarget);
        }

        /// <summary>
        /// Advances only the first registered projectile, and does nothing until ShootSeeker has
        /// added one.
        /// </summary>
        protected void UpdateSeeker(float deltaTime) {
            if (this.projectiles.Count == 0) {
                return;
            }

            float range = this.GetRange();

            Transform projectile = this.projectiles[0];
            float projectileDistance = this.projectileDistances[0];
            if (projectileDistance < range && projectile != null) {
                float projectileSpeed = this.GetProjectileSpeed();
                float projectileVelocity = this.GetProjectileVelocity(deltaTime, projectileSpeed, range, projectileDistance);

                projectile.Translate(0, 0, projectileVelocity, Space.Self);
                // The distance travelled builds up from each step; with range 10, a step of 0.5 at
                // 9.8 gives 10.3, so the next frame takes the range branch.
                this.projectileDistances[0] += projectileVelocity;

                if (this._targetEntity != null) {
                    float rotationSpeed = this.GetRotationSpeed();
                    Vector3 currenPosition = projectile.position;
                    Vector3 targetPosition = this._targetEntity.realEntityTransform.position;
                    // Both heights are zeroed so the projectile only turns in the horizontal
                    // plane; with a rotation speed of 180 and a frame of 0.1 it turns at most 18
                    // degrees.
                    currenPosition.y = targetPosition.y = 0;
                    Quaternion resultRotation = Quaternion.LookRotation(targetPosition - currenPosition);
                    projectile.rotation = Quaternion.RotateTowards(projectile.rotation, resultRotation, rotationSpeed * deltaTime);
                }
            } else {
                // Range used up: a hit is queued at the projectile's current position, so it ends
                // there even without a collision.
                RpcHitModel rpcModel = new RpcHitModel(0, null, this.skillSpawn, projectile.transform.position);
                this.AddHit(rpcModel);
            }
        }
    }
}
