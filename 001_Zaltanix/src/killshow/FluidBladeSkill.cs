/*
 * Runs a three-stage melee skill in which the ammo left in the clip picks each cast's attack: a
 * dash, a single slash or a wider area slash. DoUseSkill starts casting and freezes movement.
 * Shoot runs once both the network RPC and the animation hit event have arrived, whichever comes
 * last, and records the result as a hit model. UpdateSkill passes queued hits to
 * DoDestroyProjectile, which moves the caster for a dash and deals damage. Pooled trail objects
 * made during a dash are kept until StopSkill returns them to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace zaltanix.killshow
{
    public class FluidBladeSkill : SkillUseModel
    {
        /// <summary>
        /// Pooled objects attached to the caster during the skill. StopSkill returns each one to
        /// the pool and then empties the list.
        /// </summary>
        protected List<GameObject> _skillObjectsToFree = new List<GameObject>();

        /// <summary>
        /// The order of these members is the stat index passed to skillModel.GetStatValue, so
        /// reordering them changes which stat is read.
        /// </summary>
        public enum eStat
        {
            CLIP_SIZE,
            RELOAD_DURATION,
            DAMAGE,
            PROJECTILE_SIZE,
            EFFECT_RADIUS,
            DASH_DISTANCE,
        }

        public enum eMode
        {
            CASTING,
            SHOOT,
            IMPACT,
        }

        /// <summary>
        /// Set to CASTING by DoUseSkill and to SHOOT by Shoot, so UpdateSkill can fire Shoot only
        /// once per cast.
        /// </summary>
        private eMode _currentMode;

        public float GetStatValue(eStat stat)
        {
            return skillModel.GetStatValue((int)stat);
        }

        /// <summary>
        /// The clip-size stat must be at least 1 here, because integer modulo by zero throws. With
        /// a clip of 3 and 3 ammo left, the animator gets Bullet 0, the same value as an empty
        /// clip.
        /// </summary>
        protected override void DoUseSkill(float deltaTime)
        {
            int bullet = (int)attackModel.ammoLeft.Value;
            int clipSize = (int)GetStatValue(eStat.CLIP_SIZE);
            bullet %= clipSize;
            entityController.meshController.animator.SetInteger("Bullet", bullet);
            running = true;
            // The cooldown restarts when the skill is used, not when it ends.
            skillModel.cooldownLeft.Value = skillModel.cooldown;
            SetNetworkTimeLapsed(deltaTime);
            StartCastingAction();
            _currentMode = eMode.CASTING;
            StopMovement(EMoveState.Skill);
        }

        public override void UpdateSkill(Vector3 skillDirection, float deltaTime)
        {
            UpdateAnimator(deltaTime);

            switch (_currentMode)
            {
                case eMode.CASTING:
                    // Both the RPC and the hit event must have arrived. ProcessHitEvent covers the
                    // case where the hit event comes last.
                    if (rpcReceived && hitEventReceived)
                    {
                        Shoot();
                    }

                    break;
                case eMode.SHOOT:
                    break;
                case eMode.IMPACT:
                    break;
            }

            // Hits added by Shoot, or arriving from elsewhere, are resolved in the same frame they
            // are seen.
            if (hitModels.Count > 0)
            {
                DoDestroyProjectile();
            }

            // StopSkill runs after any hits this frame have been applied, so a dash still lands in
            // the frame the skill ends.
            if (endEventReceived || interrupted)
            {
                StopSkill();
            }
        }

        public override void FixedUpdateSkill()
        {
        }

        private void DoDestroyProjectile()
        {
            EntityModel entity = skillModel.attack.entityModel;

            // projectileId carries the damage type chosen in Shoot. Only type 1, the dash, has a
            // visual and movement step here; every type deals damage to its targets below.
            for (int i = 0; i < hitModels.Count; i++)
            {
                RpcHitModel hitModel = hitModels[i];
                switch (hitModel.projectileId)
                {
                    case 1:
                    {
                        string effectName = "FX_AlikaSplashWaterAttack";
                        GameObject effectGo = GameObjectPool.instance.getObject(effectName);
                        Transform effectTransform = effectGo.transform;
                        effectTransform.position = entityController.realEntityTransform.position;
                        effectTransform.rotation = entityController.realEntityTransform.rotation;
                        ParticleSystem effect = effectGo.GetComponent<ParticleSystem>();
                        effect.Play();

                        string effectName2 = "FX_TrailAlika";
                        GameObject effectGo2 = GameObjectPool.instance.getObject(effectName2);
                        Transform effectTransform2 = effectGo2.transform;
                        // The trail is parented to the caster before the teleport below. Clear
                        // drops points left over from the pooled object's earlier use.
                        effectTransform2.SetParent(entityController.realEntityTransform);
                        effectTransform2.localPosition = Vector3.zero;
                        effectTransform2.localRotation = Quaternion.identity;
                        TrailRenderer trail = effectGo2.GetComponent<TrailRenderer>();
                        trail.Clear();
                        _skillObjectsToFree.Add(effectGo2);

                        // Normalised by hand to get the dash direction. If the hit position equals
                        // the spawn point, dist is 0 and the current look direction is kept.
                        Vector3 disp = hitModel.hitPosition - skillSpawn;
                        float dist = disp.magnitude;
                        disp = dist > 0f ? disp / dist : attackModel.moveModel.lookDirection;

                        // The character is placed directly on the dash end point. The infinite
                        // move speed for this frame goes with that placement.
                        attackModel.moveModel.controller.character.transform.position = hitModel.hitPosition;
                        attackModel.moveModel.lookDirection = disp;
                        attackModel.moveModel.moveDirectionThisFrame = disp;
                        attackModel.moveModel.moveSpeedThisFrame = float.PositiveInfinity;
                    }
                        break;
                    case 2:
                        break;
                    case 3:
                        break;
                }

                if (hitModel.targetModels != null)
                {
                    // Each target takes the boosted DAMAGE stat and adds 1 ultimate charge, so
                    // hitting three targets adds 3 charge.
                    for (int j = 0; j < hitModel.targetModels.Length; j++)
                    {
                        EntityModel targetModel = hitModel.targetModels[j];
                        HealthController healthController = targetModel.controller.entityReferences.healthController;
                        int id = attackModel.id;
                        float damage = GetStatValue(eStat.DAMAGE);
                        float boostedDamage = GetBoostDamage(damage);
                        float damageDone =
                            healthController.ReceiveDamage(id, boostedDamage,
                                skillModel.staticModel.destroy_obstacles);
                        system.attackSystem.ChargeUltimate(entity.id, 1);
                    }
                }
            }

            // Clearing the list keeps the next UpdateSkill from applying the same hits again.
            hitModels.Clear();
        }

        protected override void DoInterruptSkill()
        {
        }

        /// <summary>
        /// This covers the hit event arriving after the RPC. If the RPC is still missing,
        /// UpdateSkill fires once both flags are set.
        /// </summary>
        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
            if (rpcReceived)
            {
                Shoot();
            }
        }

        /// <summary>
        /// The flags are reset first so the cast cannot fire twice. The damage type is read after
        /// HandleSkillAttack runs.
        /// </summary>
        private void Shoot()
        {
            _currentMode = eMode.SHOOT;
            rpcReceived = false;
            hitEventReceived = false;
            handled = false;

            HandleSkillAttack();

            int bullet = (int)attackModel.ammoLeft.Value;
            int clipSize = (int)GetStatValue(eStat.CLIP_SIZE);
            // Example with a clip of 3: 2 ammo left gives type 1 (dash), 1 gives type 2 (slash), 0
            // gives type 3 (area). Any other value matches no case, leaving both positions at zero
            // with no targets.
            int damageType = clipSize - bullet;

            EntityModel[] targetsModel = null;
            Vector3 startPosition = Vector3.zero;
            Vector3 endPosition = Vector3.zero;

            aimDirection.Normalize();
            switch (damageType)
            {
                case 1: //Dash
                {
                    // The bit masks are summed. This matches OR only when the three layer names
                    // resolve to different layers.
                    LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters")) +
                                          (1 << LayerMask.NameToLayer("Obstacles")) +
                                          (1 << LayerMask.NameToLayer("ObstaclesWalk"));
                    float skillSize = GetStatValue(eStat.PROJECTILE_SIZE) * .5f;
                    Vector3 halfExtents = new Vector3(skillSize, skillSize, 0.1f);
                    Quaternion orientation = entityController.realEntityTransform.rotation;
                    startPosition = entityController.realEntityTransform.position;
                    float distance = GetStatValue(eStat.DASH_DISTANCE);
                    // The box is PROJECTILE_SIZE wide and high, 0.2 deep, and oriented like the
                    // caster. It sweeps DASH_DISTANCE along the aim.
                    RaycastHit[] hits =
                        Physics.BoxCastAll(startPosition, halfExtents, aimDirection, orientation, distance, layerMask);

                    bool hitCollider = false;
                    if (hits.Length > 0)
                    {
                        // BoxCastAll results are not ordered, so they are sorted nearest first.
                        // The dash then stops at the first thing that blocks it.
                        Array.Sort(hits, (a, b) => { return a.distance.CompareTo(b.distance); });
                        for (int i = 0; i < hits.Length; i++)
                        {
                            RaycastHit hit = hits[i];

                            ITarget target = hit.collider.GetComponent<ITarget>();
                            // Allies are passed through. An enemy, or any collider without ITarget
                            // such as an obstacle, ends the dash.
                            if (target == null ||
                                target.teamId !=
                                entityController.model
                                    .teamId) //Si es un objetivo enemigo o un obstaculo llega a su final
                            {
                                // A distance of 0 means the box already overlapped the collider at
                                // the start, so the caster stays in place.
                                if (hit.distance == 0) //el tipo se atraviesa alguno de lo objetos, return al origen
                                {
                                    endPosition = entityController.realEntityTransform.position;
                                }
                                else
                                {
                                    endPosition = hit.point;
                                    // The end point keeps the caster's height so the dash stays
                                    // flat.
                                    endPosition.y = entityController.realEntityTransform.position.y;
                                }

                                if (target != null && target.entityReferences != null)
                                {
                                    targetsModel = new[] { target.entityReferences.entityController.model };
                                }
                                else
                                {
                                    targetsModel = null;
                                }

                                hitCollider = true;
                                break;
                            }
                        }
                    }

                    // Example: DASH_DISTANCE 6 with no blocking hit sends the caster 6 units along
                    // the aim, with no target.
                    if (!hitCollider) //Si no hay una colisión el destino es al extremo del dash
                    {
                        endPosition = startPosition + aimDirection * distance;
                        targetsModel = null;
                    }
                }

                    break;

                case 2: //Solo un corte
                {
                    float skillSize = GetStatValue(eStat.PROJECTILE_SIZE) * .5f;
                    List<EntityModel> targetsModelList = new List<EntityModel>();
                    startPosition = projectileSpawn.position;
                    // The sphere's radius is half of PROJECTILE_SIZE, and its centre sits one
                    // radius ahead of the spawn. Its back edge therefore touches the spawn point.
                    endPosition = startPosition + aimDirection * skillSize;
                    LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters"));
                    Collider[] colliders = Physics.OverlapSphere(endPosition, skillSize, layerMask);
                    foreach (Collider collider in colliders)
                    {
                        ITarget target = collider.GetComponent<ITarget>();
                        // Only enemy characters are kept. Each one found inside the sphere is
                        // damaged.
                        if (target != null && target.teamId != entityController.model.teamId)
                        {
                            targetsModelList.Add(target.entityReferences.entityController.model);
                        }
                    }

                    if (targetsModelList.Count > 0)
                    {
                        targetsModel = targetsModelList.ToArray();
                    }
                    else
                    {
                        targetsModel = null;
                    }
                }
                    break;
                case 3:
                {
                    float effectRadius = GetStatValue(eStat.EFFECT_RADIUS);
                    List<EntityModel> targetsModelList = new List<EntityModel>();
                    startPosition = projectileSpawn.position;
                    // This is the same layout as the slash, using EFFECT_RADIUS instead of half of
                    // PROJECTILE_SIZE.
                    endPosition = startPosition + aimDirection * effectRadius;
                    LayerMask layerMask = (1 << LayerMask.NameToLayer("Characters"));
                    Collider[] colliders = Physics.OverlapSphere(endPosition, effectRadius, layerMask);
                    foreach (Collider collider in colliders)
                    {
                        ITarget target = collider.GetComponent<ITarget>();
                        if (target != null && target.teamId != entityController.model.teamId)
                        {
                            targetsModelList.Add(target.entityReferences.entityController.model);
                        }
                    }

                    if (targetsModelList.Count > 0)
                    {
                        targetsModel = targetsModelList.ToArray();
                    }
                    else
                    {
                        targetsModel = null;
                    }
                }
                    break;
            }

            // The damage type is the first argument. DoDestroyProjectile branches on it as
            // projectileId.
            RpcHitModel hitModel = new RpcHitModel(damageType, targetsModel, startPosition, endPosition);
            AddHit(hitModel);
        }

        protected override void ProcessEndEvent(EndEventModel endEventModel)
        {
        }

        /// <summary>
        /// Pooled trail objects are released before the base class stops the skill.
        /// </summary>
        public override void StopSkill()
        {
            for (int i = 0; i < _skillObjectsToFree.Count; i++)
            {
                GameObject objectGo = _skillObjectsToFree[i];
                GameObjectPool.instance.unloadObject(objectGo);
            }

            _skillObjectsToFree.Clear();
            StopCasting();
            ResetMovement();
            CancelAction();
            base.StopSkill();
        }
        private void End()
        {
            endEventReceived = false;
        }

        /// <summary>
        /// This reads ammo without the modulo used in DoUseSkill, so 0 and 3 are both listed to
        /// mean the dash. Any other count returns 0.
        /// </summary>
        public override float GetRange()
        {
            int bullet = (int)skillModel.attack.ammoLeft.Value;
            float rangeAim = 0;
            switch (bullet)
            {
                case 0:
                case 3:
                    rangeAim = GetStatValue(eStat.DASH_DISTANCE);
                    break;
                case 2:
                    rangeAim = GetStatValue(eStat.PROJECTILE_SIZE);
                    break;
                case 1:
                    rangeAim = GetStatValue(eStat.EFFECT_RADIUS);
                    break;
            }

            return rangeAim;
        }

        public override void RefreshAim(AimWidget aimWidget)
        {
            base.RefreshAim(aimWidget);
            // The range follows the ammo count, so the aim indicator changes size between casts.
            aimWidget.Refresh(GetRange(), 1);
        }

        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget)
        {
            int index = 0;
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE,
                (int)eStat.DAMAGE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget,
                SkillInfoWidget.eStatType.WEAPON_RANGE, (int)eStat.DASH_DISTANCE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.CLIP_SIZE,
                (int)eStat.CLIP_SIZE);
            SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget,
                SkillInfoWidget.eStatType.RELOAD_DURATION, (int)eStat.RELOAD_DURATION);
            // index ends at 4, the number of slots filled, and that count is passed to
            // HideStatValues.
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
        }
    }
}
