/*
 * Runs a timed cone attack for one skill use: after an aim delay it spawns pooled effects and a
 * box trigger in front of the entity, then deals damage in fixed ticks to enemies inside the cone
 * until the effect duration runs out. DoUseSkill derives the timers from the skill stats,
 * UpdateSkill steps through the CASTING, SHOOT and IMPACT modes each frame, and Shoot builds the
 * trigger whose callback fills _entitiesOnRange. FixedUpdateSkill empties that list each physics
 * step so the callback rebuilds it, and Impact filters it by true range, cone angle and line of
 * sight. Pooled objects spawned by the use are tracked in _skillObjectsToFree and returned in
 * StopSkill.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow
{
	public class FrenzyShotSkill : SkillUseModel
	{
		public enum eMode
		{
            CASTING,
			SHOOT,
            IMPACT,
		}

		public enum eStat
		{
			DAMAGE,
			WEAPON_RANGE,
			ATTACK_SPEED,
			DISPERSION,
			EFFECT_DURATION,
            AIM_DELAY,
		}

        /// <summary>
        /// Set to CASTING in DoUseSkill and only moves forward: Shoot switches it to SHOOT, and the
        /// end of the effect duration switches it to IMPACT.
        /// </summary>
        private eMode _currentMode;
		protected bool _isFixedUpdated;
        /// <summary>
        /// Seconds between damage ticks; together with _tickDamage it is derived once in DoUseSkill
        /// from ATTACK_SPEED.
        /// </summary>
        private float _tickTime;
        private float _tickDamage;
        /// <summary>
        /// _delayLeft counts down the aim delay in CASTING, _timeLeft counts down the effect
        /// duration in SHOOT, and _tickTimeLeft counts down to the next tick, which can go negative
        /// inside the catch-up loop.
        /// </summary>
        private float _delayLeft;
        private float _timeLeft;
        private float _tickTimeLeft;

        /// <summary>
        /// Holds the pooled effects, the trigger box and one impact effect per hit, so StopSkill
        /// can return all of them to the pool.
        /// </summary>
        protected List<GameObject> _skillObjectsToFree = new List<GameObject>();
        /// <summary>
        /// Enemies seen by the box trigger; the callback set in Shoot fills it, and it is emptied
        /// each physics step and on stop.
        /// </summary>
        protected List<HealthController> _entitiesOnRange = new List<HealthController>();

        /// <summary>
        /// The enum value is passed as the stat index, so each member's position selects which
        /// skillModel stat is read.
        /// </summary>
        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        protected override void DoUseSkill(float deltaTime)
        {
			running = true;
			skillModel.cooldownLeft.Value = 1f;
			_isFixedUpdated = true;
            StartCastingAction();
            // Keeps the entity in the base's OnlyRotate move state for the whole use; Clear
            // restores FollowPath through ResetMovement.
            StopMovement();
            _delayLeft = GetStatValue(eStat.AIM_DELAY);
            // Time already elapsed before this call first pays off the aim delay, and only the
            // excess becomes network catch-up time. With AIM_DELAY 0.5 and deltaTime 0.7,
            // _delayLeft becomes 0 and 0.2 is passed on; with deltaTime 0.2, _delayLeft becomes
            // 0.3 and 0 is passed on.
            float timeLapsed = Mathf.Min(deltaTime, _delayLeft);
            _delayLeft -= timeLapsed;
            SetNetworkTimeLapsed(deltaTime - timeLapsed);
            _timeLeft = GetStatValue(eStat.EFFECT_DURATION);
            _tickTimeLeft = 0;
            // DAMAGE acts as damage per second, split over ATTACK_SPEED ticks a second, so
            // ATTACK_SPEED must be positive. With ATTACK_SPEED 4 and DAMAGE 100, a tick comes
            // every 0.25 s and deals 25 before the boost.
            _tickTime = 1f / GetStatValue(eStat.ATTACK_SPEED);
            _tickDamage = GetStatValue(eStat.DAMAGE) / GetStatValue(eStat.ATTACK_SPEED);

            _currentMode = eMode.CASTING;
            int arsenalId = 0;
            // The animator's UltimateState integer is 0 while casting; Shoot sets it to 1.
            entityController.meshController.animator.SetInteger("UltimateState", arsenalId);
        }

        public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
        {
            // Fast-forwards the animator by any pending network time lapse before the mode logic,
            // at most ten frames' worth per call.
            UpdateAnimator(deltaTime);

            switch (_currentMode)
            {
                case eMode.CASTING:
                    _delayLeft -= deltaTime;
                    if (_delayLeft <= 0)
                    {
                        rpcReceived = true; // ALWAYS TRUE
                        if (rpcReceived)
                        {
                            // Shoot switches the mode to SHOOT, so the first damage tick happens
                            // on the next call, not this one. Because _tickTimeLeft starts at 0,
                            // that next call ticks at once.
                            Shoot();
                        }
                    }
                    break;
                case eMode.SHOOT:
                    _timeLeft -= deltaTime;
                    _tickTimeLeft -= deltaTime;
                    // Catches up every tick that fell inside a long frame. With _tickTime 0.25,
                    // _tickTimeLeft 0.1 and deltaTime 0.6, the value goes -0.5, -0.25, 0 and then
                    // 0.25, so Impact runs three times.
                    while (_tickTimeLeft <= 0)
                    {
                        Impact();
                        _tickTimeLeft += _tickTime;
                    }

                    // Reaching the end only switches to IMPACT; StopSkill runs on the following
                    // call, after this frame's ticks have been dealt.
                    if (_timeLeft <= 0)
                    {
                        _currentMode = eMode.IMPACT;
                    }
                    break;
                case eMode.IMPACT:
                    StopSkill();
                    break;
            }
        }

        /// <summary>
        /// The trigger list is rebuilt every physics step, so Impact only sees enemies that touched
        /// the trigger in the latest step, and each entity appears at most once.
        /// </summary>
        public override void FixedUpdateSkill()
        {
            _entitiesOnRange.Clear();
            _isFixedUpdated = true;
        }

        public override void StopSkill()
        {
            // Returns every tracked effect and trigger box to the pool before the lists are
            // cleared.
            for (int i = 0; i < _skillObjectsToFree.Count; i++)
            {
                GameObject gameObject = _skillObjectsToFree[i];
                GameObjectPool.instance.unloadObject(gameObject);
            }

            _skillObjectsToFree.Clear();
            _entitiesOnRange.Clear();
            _isFixedUpdated = false;
			// CancelAction must come before Clear, because Clear nulls animationModel and system,
			// which CancelAction uses.
			CancelAction();
            Clear();
        }

        protected override void DoInterruptSkill()
        {
            // When reached through InterruptSkill, casting is already false, so StopCasting
            // returns at once; StopSkill then frees the pooled objects and Clear resets the use.
            StopCasting();
            StopSkill();
        }

        /// <summary>
        /// Hit events need no handling: the shot is timed by _delayLeft in UpdateSkill.
        /// </summary>
        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
        }

        private void Shoot()
        {
            // Resets the base event flags. HandleSkillAttack reports the attack at most once per
            // use, because of the handled flag.
            rpcReceived = false;
            hitEventReceived = false;
            HandleSkillAttack();
            _currentMode = eMode.SHOOT;

            // SPAWN PROJECTILE DISPERSION
            projectileName = "FX_DuskUltimateFrenzy";
            // The effect spawns at the entity's rotation transform and takes its rotation; the
            // base fields projectileName and projectileSpawn are overwritten for this.
            projectileSpawn = entityController.rotationTransform;
            GameObject projectileSourceObject = GameObjectPool.instance.getObject(projectileName);
            Transform projectile = projectileSourceObject.transform;
            projectile.position = projectileSpawn.position;
            projectile.rotation = projectileSpawn.rotation;
            _skillObjectsToFree.Add(projectileSourceObject);
            ParticleSystem projectileParticleSystem = projectileSourceObject.GetComponent<ParticleSystem>();
            projectileParticleSystem.Play();

            // SPAWN PROJECTILE BERSERKER  
            GameObject berserkerSourceObject = GameObjectPool.instance.getObject("FX_DuskBerserkerIdle");
            Transform berserker = berserkerSourceObject.transform;
            // Only the position is set for this effect; its rotation is not touched here.
            berserker.position = projectileSpawn.position;
            _skillObjectsToFree.Add(berserkerSourceObject);
            ParticleSystem berserkerParticleSystem = berserkerSourceObject.GetComponent<ParticleSystem>();
            berserkerParticleSystem.Play();

            // AREA COLLIDER TO LOOK ENEMIES
            GameObject boxTriggerStayObject = GameObjectPool.instance.getObject("BoxTriggerStay");

            // configure area collider
            PhysicsTriggerStay physicsTriggerStay = boxTriggerStayObject.GetComponent<PhysicsTriggerStay>();
            BoxCollider boxCollider = physicsTriggerStay.GetComponent<BoxCollider>();
            float totalDispersion = GetStatValue(eStat.DISPERSION);
            float halfDispersion = totalDispersion * 0.5f;
            float radAngle = halfDispersion * Mathf.Deg2Rad;
            float weaponRange = GetStatValue(eStat.WEAPON_RANGE) * 0.5f;
            // DISPERSION is the full cone angle in degrees, and the box bounds the cone: width is
            // twice sin(half angle) times range, depth is the full range. With DISPERSION 60 and
            // WEAPON_RANGE 10: half angle 30°, sin 0.5, side 5, box 10 wide, 1 high, 10 deep.
            float triangleSideLength = Mathf.Sin(radAngle) * GetStatValue(eStat.WEAPON_RANGE);
            boxCollider.size = new Vector3(triangleSideLength * 2, 1, weaponRange * 2);
            // set collider position
            Vector3 effectRadiusOffset = skillSpawn + aimDirection.normalized * weaponRange;
            Transform physicsTriggerStayTransform = boxCollider.transform;
            physicsTriggerStayTransform.position = effectRadiusOffset;
            Transform realEntityTransform = entityController.realEntityTransform;
            // The box takes the entity's rotation rather than aimDirection, so it lines up with
            // the aim only when the entity faces it; Impact re-checks the real cone either way.
            physicsTriggerStayTransform.rotation = realEntityTransform.rotation;
            // configure physic trigger stay
            physicsTriggerStay.triggerStayCallback = (Collider otherCollider) =>
            {
                HealthController receiver = otherCollider.GetComponent<HealthController>();
                if (receiver != null && receiver.teamId != this.entityController.model.teamId && !this._entitiesOnRange.Contains(receiver))
                {
                    this._entitiesOnRange.Add(receiver);
                }
            };
            // The trigger box is pooled like the effects and goes back to the pool in StopSkill.
            _skillObjectsToFree.Add(boxTriggerStayObject);
            int arsenalId = 1;
            entityController.meshController.animator.SetInteger("UltimateState", arsenalId);
        }

        /// <summary>
        /// End events are ignored as well; the use ends when _timeLeft runs out.
        /// </summary>
        protected override void ProcessEndEvent(EndEventModel endEventModel)
        {
        }

        public override void RefreshAim(AimWidget aimWidget)
        {
            base.RefreshAim(aimWidget);
            // Passes the weapon range to the widget after the base has placed and rotated it.
            aimWidget.Refresh(GetStatValue(eStat.WEAPON_RANGE), 1, null);
        }
        
        public override float GetRange()
        {
            return GetStatValue(eStat.WEAPON_RANGE);
        }
        
        /// <summary>
        /// Fills three rows, each showing the current and next level value; DISPERSION is listed
        /// under the EFFECT_RADIUS type, and the final count of 3 goes to HideStatValues.
        /// </summary>
        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
		{
            int skillStatWidgetCount = 0;
			SetStat(SkillInfoWidget.eStatCategory.SKILL, skillStatWidgetCount++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, skillStatWidgetCount++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, skillStatWidgetCount++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.DISPERSION);
			skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, skillStatWidgetCount);
		}

        public void Impact()
        {
			LayerMask entityLayerMask = 1 << LayerMask.NameToLayer("Characters");
			EntityModel entityModel = entityController.model;

            float totalDispersion = GetStatValue(eStat.DISPERSION);
            float halfDispersion = totalDispersion * 0.5f;

			float damage = _tickDamage;
			// Scales the per-tick damage by the entity's DMG_BOOST stat; with a boost of 1.2, 25
			// becomes 30.
			damage = GetBoostDamage(damage);

			float range = GetStatValue(eStat.WEAPON_RANGE);
			float squareRange = range * range;

			// Impact can run several times between physics steps in the catch-up loop, and every
			// run reads the same list.
			for (int targetRangeIndex = 0; targetRangeIndex < _entitiesOnRange.Count; targetRangeIndex++)
			{
                HealthController receiver = _entitiesOnRange[targetRangeIndex];
				if (receiver != null && receiver.teamId != entityModel.teamId)
				{
					// Range is measured on the ground plane from skillSpawn, and squared values
					// are compared to skip the square root. With range 10, a target 6 across and 8
					// ahead gives 100 against 100 and passes.
					Vector3 targetDistance = receiver.cachedTransform.position - skillSpawn;
					targetDistance.y = 0f;
					float squareTargetDistance = Vector3.SqrMagnitude(targetDistance);
                    // Vector3.Angle is unsigned (0 to 180), so the cone is symmetric. With
                    // DISPERSION 60, a target 25° off the aim is hit and one at 35° is not.
                    float targetAimAngle = Vector3.Angle(aimDirection, targetDistance);

                    if (squareTargetDistance <= squareRange && targetAimAngle <= halfDispersion)
					{
						LayerMask wallLayerMask = (1 << LayerMask.NameToLayer("Shields")) + (1 << LayerMask.NameToLayer("Obstacles"));
						// Casts from skillSpawn to the target against shield and obstacle layers;
						// own-team shields do not block, and the cover output is not used here.
						bool hasObstacle = SkillUtil.HasObstacleOrShield(receiver.cachedTransform.position, skillSpawn, entityModel.teamId, receiver.model.id, wallLayerMask, out Transform latestCover);
						if (!hasObstacle)
						{
							// Each entity is listed at most once per step, so it takes one hit
							// per tick.
							float damageTaken = receiver.ReceiveDamage(entityModel.id, damage, skillModel.staticModel.destroy_obstacles);

							GameObject impactObject = GameObjectPool.instance.getObject("FX_DuskImpactBullet");
							Transform impact = impactObject.transform;
							Vector3 impactPosition = receiver.cachedTransform.position;
							// The impact effect sits at the target's position at a fixed height of
							// 1.5.
							impactPosition.y = 1.5f;
							impact.position = impactPosition;
                            // Impact effects stay tracked until StopSkill, so they pile up over
                            // the duration, one per hit.
                            _skillObjectsToFree.Add(impactObject);
                            ParticleSystem impactParticleSystem = impactObject.GetComponent<ParticleSystem>();
                            impactParticleSystem.Play();
                        }
					}
				}
			}
        }
	}
}
