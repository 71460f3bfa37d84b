/*
 * Fires a single forward projectile that deals direct damage on a hit and burns enemy characters
 * around the impact point. UpdateSkill moves from CASTING to SHOOT once the RPC and the hit event
 * have both arrived, flies the first projectile up to the weapon range, and resolves any pending
 * hit through DoDestroyProjectile and Impact. End events are honoured only after shooting, and the
 * skill stops once casting is over and no projectile is left.
 */
using UnityEngine;

namespace zaltanix.killshow
{
	public class RocketSkill : SkillUseModel
	{
		public eMode currentMode;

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
			PROJECTILE_SPEED,
			PROJECTILE_SIZE,
			EFFECT_RADIUS,
			EFFECT_DURATION,
			EFFECT_DAMAGE,
		}

		public float GetStatValue(eStat stat)
		{
			return skillModel.GetStatValue((int) stat);
		}

		protected override void DoUseSkill(float deltaTime)
		{
			running = true;

			// The skill's cooldown counter is set to 1 as soon as the skill is used.
			skillModel.cooldownLeft.Value = 1;
			SetNetworkTimeLapsed(deltaTime);
			StartCastingAction();
			StopMovement();

			currentMode = eMode.CASTING;
		}

		public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
		{
			UpdateAnimator(deltaTime);

			switch (currentMode)
			{
			// Unlike the CASTING check in LightJudgementSkill, this one does not test the casting
			// flag, so the rocket can fire from the RPC and hit event alone.
			case eMode.CASTING:
				if (rpcReceived && hitEventReceived)
				{
					Shoot();
				}
				break;

			case eMode.SHOOT:

				if (projectiles.Count > 0)
				{
					float weaponRange = GetStatValue(eStat.WEAPON_RANGE);
					Transform rocketProjectile = projectiles[0];
					float projectileDistance = projectileDistances[0];
					// Only the first projectile is moved; its travelled distance is kept in
					// projectileDistances so flight stops at WEAPON_RANGE.
					if (projectileDistance < weaponRange && rocketProjectile != null)
					{
						float speed = GetStatValue(eStat.PROJECTILE_SPEED);
						float deltaMoveDist = GetProjectileVelocity(deltaTime, speed, weaponRange, projectileDistance);
						rocketProjectile.Translate(0, 0, deltaMoveDist, Space.Self);
						projectileDistances[0] += deltaMoveDist;
					}
					else if (rocketProjectile != null)
					{
						// Reaching the range without a hit is treated as a hit with no target at
						// the rocket's current position, so the burn area still triggers there.
						RpcHitModel hm = new RpcHitModel(0, null, skillSpawn, rocketProjectile.transform.position);
						AddHit(hm);
					}
				}
				break;

			case eMode.IMPACT:
				
				break;
			}

			if (hitModels.Count > 0)
			{
				DoDestroyProjectile();
			}

			// Picks up an end event that arrived during CASTING once the mode has moved on, since
			// ProcessEndEvent ignores it in that phase.
			if (endEventReceived && currentMode != eMode.CASTING)
			{
				End();
			}

			// Stops only once casting has ended and the rocket has been destroyed.
			if (!casting && projectiles.Count == 0)
			{
				StopSkill();
			}
		}
		public override void FixedUpdateSkill()
		{
		}


		/// <summary>
		/// Switching to SHOOT on interrupt keeps UpdateSkill flying and resolving a rocket that is
		/// already out.
		/// </summary>
		protected override void DoInterruptSkill()
		{
			currentMode = eMode.SHOOT;
		}

		/// <summary>
		/// While a rocket is in flight the hit event is dropped; otherwise it fires at once if the
		/// RPC is already in, or waits for the CASTING branch.
		/// </summary>
		protected override void ProcessHitEvent(HitEventModel hitEventModel)
		{
			if (projectiles.Count > 0)
			{
				hitEventReceived = false;
			}
			else
			{
				if (rpcReceived)
				{
					Shoot();
				}
			}
		}

		void Shoot()
		{
			ShootProjectile(aimDirection, GetStatValue(eStat.PROJECTILE_SIZE));

			currentMode = eMode.SHOOT;
		}

		protected override void ProcessEndEvent(EndEventModel endEventModel)
		{
			if (currentMode != eMode.CASTING)
			{
				End();
			}
		}

		void End()
		{
			endEventReceived = false;

			StopCasting();

			ResetMovement();
		}

		public override void RefreshAim(AimWidget aimWidget)
		{
			base.RefreshAim(aimWidget);
			// Sizes the aim indicator to the rocket's range and its projectile size.
			aimWidget.Refresh(GetStatValue(eStat.WEAPON_RANGE), GetStatValue(eStat.PROJECTILE_SIZE), null);
		}

		public override float GetRange()
		{
			return GetStatValue(eStat.WEAPON_RANGE);

		}
		public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
			int index = 0;
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.WEAPON_RANGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.EFFECT_RADIUS);
			skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index++);
		}


		/// <summary>
		/// Direct damage goes only to the hit target, but every enemy character within
		/// EFFECT_RADIUS gets a burn, with no line-of-sight check and no tracking of existing
		/// burns.
		/// </summary>
		void Impact(EntityModel hitTargetModel, Vector3 hitPosition)
		{
			int skillAttackId = entityController.model.id;
			if (hitTargetModel != null)
			{
				float damage = GetStatValue(eStat.DAMAGE);
				damage = GetBoostDamage(damage);
				HealthController healthController = hitTargetModel.controller.healthController;
                healthController.ReceiveDamage(skillAttackId, damage, skillModel.staticModel.destroy_obstacles);			
			}

			LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters"));
			float effectRadius = GetStatValue(eStat.EFFECT_RADIUS);

			float effectDuration = GetStatValue(eStat.EFFECT_DURATION);

			float attackSpeed = GetStatValue(eStat.ATTACK_SPEED);

			float effectTotalDamage = GetStatValue(eStat.EFFECT_DAMAGE);
			// With EFFECT_DAMAGE 40 and ATTACK_SPEED 4, each tick removes 10 HP and ticks come
			// every 0.25 seconds.
			float effectDamagePerTick = effectTotalDamage / attackSpeed;

			float burnTick = 1 / attackSpeed;

			BuffSystem buffSystem = system.buffSystem;
			Collider[] hitColliders = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);
			for (int i = 0; i < hitColliders.Length; i++)
			{
				Collider hitCollider = hitColliders[i];
				HealthController healthController = hitCollider.GetComponent<HealthController>();
				if (healthController != null && healthController.teamId != entityController.model.teamId)
				{
					EntityModel targetModel = healthController.model.entityModel;
					BuffModel burningBuff = buffSystem.GetOrCreateBuff(skillAttackId, targetModel, effectDuration, EEntityState.Burned);
					if (burningBuff != null)
					{
						burningBuff.targetHealthController = healthController;
						burningBuff.deltaHpPerTick = -effectDamagePerTick;
						burningBuff.tick = burnTick;
						buffSystem.AddBuff(burningBuff);
					}
				}
			}
		}

		void DoDestroyProjectile()
		{
			// Only the first queued hit is used and the queue is cleared; when the hit has no
			// targets, only the burn area applies.
			RpcHitModel hitModel = hitModels[0];

			hitModels.Clear();

			EntityModel hitTargetModel = null;
			if (hitModel.targetModels != null && hitModel.targetModels.Length > 0)
			{
				hitTargetModel = hitModel.targetModels[0];
			}

			Impact(hitTargetModel, hitModel.hitPosition);

			ProjectileHitDestroy(hitModel, 0f);
		}
	}
}
