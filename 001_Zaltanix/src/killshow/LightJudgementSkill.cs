/*
 * Runs a multi-phase area ultimate as a state machine driven by UpdateSkill. Once the cast and the
 * networked hit event line up, a charge effect is held for AIM_DELAY seconds. Then a cosmetic
 * bullet rises until it reaches a set height, and an area marker appears ahead of the caster. The
 * marker slides forward to the weapon range, and every SPAWN_SPEED seconds it drops a projectile
 * onto each enemy character inside it. Each landing projectile deals direct damage and a burn in a
 * small radius. The skill stops only when casting has ended and no projectile, marker or rising
 * bullet is left.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zaltanix.killshow
{
	public class LightJudgementSkill : SkillUseModel
	{
		/// <summary>
		/// Phase of the state machine; CASTING moves to CHARGE in Charge, CHARGE to SHOOT in Shoot,
		/// and SHOOT to IMPACT in SpawnArea, with no way back.
		/// </summary>
		public eMode currentMode;

		public enum eMode
		{
			CASTING,
			CHARGE,
			SHOOT,
			IMPACT
		}

		public enum eStat
		{
			DAMAGE,
			WEAPON_RANGE,
			ATTACK_SPEED,
			PROJECTILE_SPEED,
			EFFECT_RADIUS,
			EFFECT_DURATION,
			EFFECT_DAMAGE,
			AIM_DELAY,
			SPAWN_DISTANCE,
			SPAWN_SPEED,
			AREA_RADIUS,
			AREA_SPEED,
		}

		/// <summary>
		/// The enum order is the stat index passed to the skill model, so inserting or reordering
		/// members changes which stat each name reads.
		/// </summary>
		public float GetStatValue(eStat stat)
		{
			return skillModel.GetStatValue((int) stat);
		}

		/// <summary>
		/// Height the rising bullet must reach before the area spawns, and also the height at which
		/// falling projectiles are placed in DoEffect.
		/// </summary>
		const float REQUIRED_FAKE_POS_Y = 9.5f;
		const float FAKE_PROJECTILE_SPEED = 40f;
		const float AIM_WIDTH = 1.8f;

		Transform _fakeProjectileTransform;
		AimCircleWidget _areaAimWidget;
		Transform _areaAimWidgetTransform;
		Transform _chargeFxTransform;
		/// <summary>
		/// Distance from skillSpawn that the area marker has travelled; the marker is removed once
		/// it reaches WEAPON_RANGE.
		/// </summary>
		float _areaDistance;
		/// <summary>
		/// Seconds until the area next drops projectiles; it is reset to SPAWN_SPEED on each drop.
		/// </summary>
		float _tickTimeLeft;
		float _aimDelayLeft;
		/// <summary>
		/// Kept index-aligned with the base projectiles list: each widget is added in the same step
		/// as its projectile, and DoDestroyProjectile finds a widget by the projectile's index.
		/// </summary>
		List<AimCircleWidget> _projectileAimWidgets = new List<AimCircleWidget>();
		/// <summary>
		/// Burn buff last applied to each target, keyed by health controller id, so a new burn is
		/// only created when the old one has run out.
		/// </summary>
		Dictionary<int, BuffModel> _buffs = new Dictionary<int, BuffModel>();

		/// <summary>
		/// Starts the cast and loads the aim delay that the CHARGE phase counts down; EndUltimate
		/// is cleared so the animator starts from the non-ending state.
		/// </summary>
		protected override void DoUseSkill(float deltaTime)
		{
			running = true;
			currentMode = eMode.CASTING;

			SetNetworkTimeLapsed(deltaTime);
			StartCastingAction();
			StopMovement();

			_aimDelayLeft = GetStatValue(eStat.AIM_DELAY);

			SetEndUltimate(false);
		}

		public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
		{
			UpdateAnimator(deltaTime);

			switch (currentMode)
			{
			// Charging needs the casting flag plus both the RPC and the hit event; ProcessHitEvent
			// can also start it directly when the RPC came first.
			case eMode.CASTING:
				if (casting)
				{
					if (rpcReceived && hitEventReceived)
					{
						Charge();
					}
				}
				break;

			case eMode.CHARGE:
				// The delay keeps counting even when casting has stopped, but Shoot only fires
				// while casting is still true.
				_aimDelayLeft -= deltaTime;
				if (casting)
				{
					if (_aimDelayLeft <= 0f)
					{
						Shoot();
					}
				}
				break;

			case eMode.SHOOT:

				UpdateFakeProjectile(deltaTime);

				break;

			case eMode.IMPACT:
				float weaponRange = GetStatValue(eStat.WEAPON_RANGE);
				// Moves the marker by at most the distance left, so it lands exactly on the range:
				// with range 20, distance 18.5, speed 3 and deltaTime 0.6, it moves min(1.8, 1.5)
				// = 1.5 and removal happens the next frame.
				if (_areaDistance < weaponRange)
				{
					float areaSpeed = GetStatValue(eStat.AREA_SPEED);
					float smoveDist = Mathf.Min(areaSpeed * deltaTime, weaponRange - _areaDistance);
					_areaAimWidgetTransform.Translate(0, 0, smoveDist, Space.Self);
					_areaDistance += smoveDist;
				}
				else
				{
					RemoveAreaAimWidget();
				}

				DoEffect(deltaTime);
				break;
			}

			// Hits can be added by DoEffect earlier in this same frame, so they are resolved
			// before the stop check.
			if (hitModels.Count > 0)
			{
				DoDestroyProjectile();
			}

			// Each of these four conditions guards a separate piece of live state, so the skill
			// ends only after the end event and the last visual is gone.
			if (!casting && projectiles.Count == 0 && _areaAimWidgetTransform == null && _fakeProjectileTransform == null)
			{
				StopSkill();
			}
		}
		public override void FixedUpdateSkill()
		{
		}

		void SetEndUltimate(bool value)
		{
			entityController.meshController.animator.SetBool("EndUltimate", value);
		}

		/// <summary>
		/// Pooled widgets are handed back before the list is cleared, so none stay active; buff
		/// tracking is dropped so a later use starts fresh.
		/// </summary>
		public override void StopSkill()
		{
			Debug.LogError("StopSkill");

			SetEndUltimate(false);

			for (int i = 0; i < _projectileAimWidgets.Count; i++)
			{
				AimCircleWidget w = _projectileAimWidgets[i];
				GameObjectPool.instance.unloadObject(w.gameObject);
			}
			_projectileAimWidgets.Clear();
			_buffs.Clear();

			RemoveChargeFx();
			RemoveAreaAimWidget();
			RemoveFakeProjectile();

			base.StopSkill();
		}

		void UpdateFakeProjectile(float deltaTime)
		{
			if (_fakeProjectileTransform != null)
			{
				// The bullet moves along its own forward axis but is judged only by world height,
				// so it flies until its y reaches REQUIRED_FAKE_POS_Y.
				if (_fakeProjectileTransform.position.y < REQUIRED_FAKE_POS_Y)
				{
					float moveDist = GetProjectileVelocity(deltaTime, FAKE_PROJECTILE_SPEED, float.PositiveInfinity, 0f);

					_fakeProjectileTransform.Translate(0, 0, moveDist, Space.Self);
				}
				else
				{
					SpawnArea();
				}
			}
		}

		void RemoveChargeFx()
		{
			if (_chargeFxTransform != null)
			{
				GameObjectPool.instance.unloadObject(_chargeFxTransform.gameObject);
				_chargeFxTransform = null;
			}
		}

		void RemoveFakeProjectile()
		{
			if (_fakeProjectileTransform != null)
			{
				GameObjectPool.instance.unloadObject(_fakeProjectileTransform.gameObject);
				_fakeProjectileTransform = null;
			}
		}

		void RemoveAreaAimWidget()
		{
			if (_areaAimWidget != null)
			{
				GameObjectPool.instance.unloadObject(_areaAimWidget.gameObject);
				_areaAimWidget = null;
				_areaAimWidgetTransform = null;
			}
		}

		protected override void DoInterruptSkill()
		{
		}

		/// <summary>
		/// While projectiles are still in flight the hit event is discarded; otherwise it either
		/// charges at once, if the RPC is already in, or is left for the CASTING branch of
		/// UpdateSkill.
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
					Charge();
				}
			}
		}

		void Charge()
		{
			hitEventReceived = false;
			rpcReceived = false;						

			// Carries the projectile spawn point's offset from the caster over to the networked
			// skillSpawn, so the effect appears at the muzzle relative to the synced position.
			Vector3 offset = projectileSpawn.position - attackModel.controller.cachedTransform.position;

			Vector3 offsetSkillSpawn = this.skillSpawn + offset;

			_chargeFxTransform = GameObjectPool.instance.getObject("FX_HyperionUltimateCharge", true).transform;
			_chargeFxTransform.position = offsetSkillSpawn;
			_chargeFxTransform.forward = projectileSpawn.forward;

			currentMode = eMode.CHARGE;
		}

		void Shoot()
		{
			HandleSkillAttack();

			_fakeProjectileTransform = GameObjectPool.instance.getObject("HyperionUltimateFakeBullet", true).transform;

			ProjectileView projectileView = _fakeProjectileTransform.GetComponent<ProjectileView>();
			projectileView.Show();

			// The bullet takes over the charge effect's pose, so the charge effect must still
			// exist here and is only released afterwards.
			_fakeProjectileTransform.position = _chargeFxTransform.position;
			_fakeProjectileTransform.forward = _chargeFxTransform.forward;

			RemoveChargeFx();

			currentMode = eMode.SHOOT;

			SetEndUltimate(true);
		}

		/// <summary>
		/// End events during CASTING are ignored, so casting cannot stop before the charge has
		/// begun.
		/// </summary>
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

        public override float GetRange()
        {
			return GetStatValue(eStat.WEAPON_RANGE);

		}

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
			int index = 0;
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE, (int)eStat.DAMAGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.FIRE_DAMAGE, (int)eStat.EFFECT_DAMAGE);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.BURNED, (int)eStat.EFFECT_DURATION);
			SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.EFFECT_RADIUS, (int)eStat.AREA_RADIUS);
			int level = skillModel.level;
			// Durations for the current and next level are passed together, so the widget can show
			// the value for the level after an upgrade.
			float duration1 = GetAreaDuration(level);
			float duration2 = GetAreaDuration(level + 1);
			skillInfoWidget.SetStatValue(SkillInfoWidget.eStatCategory.SKILL, index++, SkillInfoWidget.eStatType.EFFECT_DURATION, duration1, duration2, false);
			skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index++);
		}

		float GetAreaDuration(int level)
		{
			// The time the marker takes to slide from its spawn distance to the range: with range
			// 20, spawn distance 5 and area speed 3, it is (20 − 5) / 3 = 5 seconds.
			float duration = (skillModel.GetStatValue((int)eStat.WEAPON_RANGE, level) - skillModel.GetStatValue((int)eStat.SPAWN_DISTANCE, level)) / skillModel.GetStatValue((int)eStat.AREA_SPEED, level);
			return duration;
		}

		void SpawnArea()
		{
			RemoveFakeProjectile();


			_areaAimWidget = GameObjectPool.instance.getObject("HyperionUltimateAreaAimWidget", true).GetComponent<AimCircleWidget>();
			RefreshAimWidgetColor(_areaAimWidget);
			_areaAimWidgetTransform = _areaAimWidget.transform;

			// _areaDistance is measured from this point, so the IMPACT phase's travel limit counts
			// from skillSpawn, not from the marker's start.
			Vector3 position = skillSpawn + aimDirection * GetStatValue(eStat.SPAWN_DISTANCE);
			_areaAimWidgetTransform.position = position;
			_areaAimWidgetTransform.forward = aimDirection;

			_areaAimWidget.Refresh(GetStatValue(eStat.AREA_RADIUS), 0f, null);

			_areaDistance = Vector3.Distance(skillSpawn, position);
			// Zero makes the first DoEffect call drop projectiles at once instead of waiting a
			// full interval.
			_tickTimeLeft = 0;

			currentMode = eMode.IMPACT;
		}

		void DoDestroyProjectile()
		{
			float effectRadius = GetStatValue(eStat.EFFECT_RADIUS);

			for (int i = 0; i < hitModels.Count; i++)
			{
				RpcHitModel hitModel = hitModels[i];

				Impact(hitModel.hitPosition);

				Transform fakeProjectile = projectilesById[hitModel.projectileId];
				// The widget lookup relies on the projectile still being in the list, so it has to
				// come before ProjectileHitDestroy.
				int projectileIndex = projectiles.IndexOf(fakeProjectile);

				AimCircleWidget w = _projectileAimWidgets[projectileIndex];
				GameObjectPool.instance.unloadObject(w.gameObject);
				_projectileAimWidgets.RemoveAt(projectileIndex);

				ProjectileHitDestroy(hitModel, effectRadius);
			}

			hitModels.Clear();
		}

		void Impact(Vector3 hitPosition)
		{
			BuffSystem buffSystem = system.buffSystem;

			int skillAttackId = skillModel.attack.id;
			float effectRadius = GetStatValue(eStat.EFFECT_RADIUS);

			float effectDuration = GetStatValue(eStat.EFFECT_DURATION);

			float attackSpeed = GetStatValue(eStat.ATTACK_SPEED);

			float effectTotalDamage = GetStatValue(eStat.EFFECT_DAMAGE);
			// Splits the burn into ATTACK_SPEED ticks per second: EFFECT_DAMAGE 60 and
			// ATTACK_SPEED 2 give 30 damage every 0.5 seconds.
			float effectDamagePerTick = effectTotalDamage / attackSpeed;

			float burnTick = 1 / attackSpeed;

			float damage = GetStatValue(eStat.DAMAGE);
			damage = GetBoostDamage(damage);

			// Obstacles and jungle layers are included so the line-of-sight test can be blocked by
			// them; only colliders with a HealthController on another team take damage.
			LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) + (1 << LayerMask.NameToLayer("Obstacles")) + (1 << LayerMask.NameToLayer("Jungle"));
			Collider[] hitColliders = Physics.OverlapSphere(hitPosition, effectRadius, layerMask);
			int teamId = entityController.model.teamId;

			for (int i = 0; i < hitColliders.Length; i++)
			{
				Collider hitCollider = hitColliders[i];
				HealthController healthController = hitCollider.GetComponent<HealthController>();
				if (healthController != null && healthController.teamId != teamId)
				{
					Transform obstacle;
					bool inLineOfSight = SkillUtil.IsInLineOfSight(healthController.cachedTransform.position, healthController.model.id, hitPosition, layerMask, out obstacle);
					if (inLineOfSight)
					{
						healthController.ReceiveDamage(skillAttackId, damage, skillModel.staticModel.destroy_obstacles);

						// Direct damage lands on every hit, but a burn is only added when the
						// target has no tracked burn or that burn has expired, so overlapping
						// impacts do not stack burns.
						if (!_buffs.ContainsKey(healthController.id) || _buffs[healthController.id].durationLeft <= 0)
						{
							EntityModel targetModel = healthController.model.entityModel;

							BuffModel burningBuff = buffSystem.GetOrCreateBuff(skillAttackId, targetModel, effectDuration, EEntityState.Burned);
							if (burningBuff != null)
							{
								burningBuff.targetHealthController = healthController;
								burningBuff.deltaHpPerTick = -effectDamagePerTick;
								burningBuff.tick = burnTick;
								buffSystem.AddBuff(burningBuff);
								_buffs[healthController.id] = burningBuff;
							}
						}
					}
				}
			}
		}

		void DoEffect(float deltaTime)
		{
			for (int i = 0; i < projectiles.Count; i++)
			{
				Transform projectile = projectiles[i];
				int projectileId = GetProjectileIdByIndex(i);

				float posY = projectile.position.y;
				// Drops straight down in world space, clamped so it stops at y = 0: with y = 0.4,
				// speed 10 and deltaTime 0.05, it moves min(0.5, 0.4) = 0.4.
				if (posY > 0)
				{
					float speed = GetStatValue(eStat.PROJECTILE_SPEED);
					float smoveDist = Mathf.Min(speed * deltaTime, posY);
					projectile.Translate(0, -smoveDist, 0, Space.World);
				}
				else
				{
					// Registers the hit at the ground point saved at spawn, which is the target's
					// position when the projectile was dropped.
					Vector3 projectileSkillSpawn = projectileSpawnPositions[i];
					RpcHitModel hm = new RpcHitModel(projectileId, null, projectileSkillSpawn, projectileSkillSpawn);
					AddHit(hm);
				}
			}

			_tickTimeLeft -= deltaTime;
			// Drops stop once the marker is removed, even if the timer has run out.
			if (_tickTimeLeft <= 0 && _areaAimWidgetTransform != null)
			{
				_tickTimeLeft = GetStatValue(eStat.SPAWN_SPEED);

				float areaRadius = GetStatValue(eStat.AREA_RADIUS);
				float effectRadius = GetStatValue(eStat.EFFECT_RADIUS);

				LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters"));
				Collider[] hitColliders = Physics.OverlapSphere(_areaAimWidgetTransform.position, areaRadius, layerMask);

				int teamId = entityController.model.teamId;
				for (int i = 0; i < hitColliders.Length; i++)
				{
					Collider hitCollider = hitColliders[i];
					HealthController healthController = hitCollider.GetComponent<HealthController>();
					if (healthController != null && healthController.teamId != teamId)
					{
						Transform fakeProjectile = GameObjectPool.instance.getObject(projectileName, true).transform;
						Vector3 position = healthController.cachedTransform.position;
						// Each drop targets where the enemy stands at that moment and starts at
						// the fixed spawn height; its ground widget sits at y 0.1, just above the
						// floor.
						fakeProjectile.position = new Vector3(position.x, REQUIRED_FAKE_POS_Y, position.z);

						projectilesById.Add(nextProjectileId++, fakeProjectile);
						projectiles.Add(fakeProjectile);
						projectileSpawnPositions.Add(position);
						projectileDistances.Add(0);

						ProjectileView projectileView = fakeProjectile.GetComponent<ProjectileView>();
						projectileView.Show();


						Transform aimWidgetTransform = GameObjectPool.instance.getObject("GrenadeAimWidget", true).transform;
						aimWidgetTransform.position = new Vector3(position.x, 0.1f, position.z);

						AimCircleWidget aimCircleWidget = aimWidgetTransform.GetComponent<AimCircleWidget>();
						RefreshAimWidgetColor(aimCircleWidget);
						aimCircleWidget.Refresh(effectRadius, 0f, null);

						_projectileAimWidgets.Add(aimCircleWidget);
					}
				}
			}
		}
	}
}
