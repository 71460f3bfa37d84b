/*
 * Drives a wall-shaped skill through three modes. In CASTING an aim widget is shown until both the
 * RPC and the hit event have arrived. In SHOOT a pooled projectile flies to aimPosition. In IMPACT
 * a box-shaped effect sits at the hit point and the subclass's DoEffect runs on every update until
 * the effect duration runs out. UpdateSkill moves between the modes, DoDestroyProjectile turns the
 * first queued hit into the effect, and StopSkill returns every pooled object and resets the
 * state. A trigger callback collects enemies into _enemiesOnRange, and FixedUpdateSkill empties
 * that list and raises _isFixedUpdated so subclasses act once per fixed step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow
{
    public abstract class BaseWallCard : SkillUseModel
    {
        public enum eMode
        {
            CASTING,
            SHOOT,
            IMPACT
        }

        /// <summary>
        /// Starts as CASTING, the enum default, and StopSkill puts it back there.
        /// </summary>
        protected eMode                  _currentMode;
        protected ProjectileVisual       _projectileVisual;
        protected AimWidget              _castingVisual;

        /// <summary>
        /// Seconds of effect left. DoUseSkill sets it at cast time, and it is counted down only in
        /// IMPACT mode.
        /// </summary>
        protected float _durationLeft = 0;
        /// <summary>
        /// FixedUpdateSkill raises this flag and the subclasses' DoEffect lowers it, so their
        /// per-target work runs at most once per fixed step rather than once per frame.
        /// </summary>
        protected bool _isFixedUpdated = false;

        /// <summary>
        /// Every pooled object this use takes: the aim widget, the projectile and the effect.
        /// StopSkill hands each one back to GameObjectPool.
        /// </summary>
        protected List<GameObject>       _cardObjectsToFree  = new List<GameObject>();
        /// <summary>
        /// Emptied by FixedUpdateSkill and refilled by the effect's trigger-stay callback with
        /// controllers from other teams.
        /// </summary>
        protected List<EntityController> _enemiesOnRange     = new List<EntityController>();

        /// <summary>
        /// Wall depth and height in world units. They size the aim widget, the effect's BoxCollider
        /// and subclass overlap boxes.
        /// </summary>
        protected float _width = 1;
        protected float _height = 2;       
        
        protected override void DoUseSkill(float deltaTime)
        {
            running = true;
            _durationLeft = GetEffectDuration();
            _isFixedUpdated = true;
            SetNetworkTimeLapsed(deltaTime);
            StartCastingAction();
            // The aim widget is placed at aimPosition facing aimDirection and sized from the
            // effect radius and _width. It stays visible until the impact hides it.
            _castingVisual = GameObjectPool.instance.getObject(skillModel.staticModel.aim_ui, true).GetComponent<AimWidget>();
            _cardObjectsToFree.Add(_castingVisual.gameObject);
            _castingVisual.transform.position = aimPosition;
            _castingVisual.transform.forward = aimDirection;

            RefreshAimWidgetColor(_castingVisual);

            _castingVisual.Refresh(GetEffectRadius(), _width, null);
        }

        public override void UpdateSkill(Vector3 cardPosition, float deltaTime)
        {
            UpdateAnimator(deltaTime);

            switch (_currentMode)
            {
                case eMode.CASTING:
                    // Shooting needs both the RPC and the hit event. Whichever arrives last
                    // triggers the shot, either here or in ProcessHitEvent.
                    if (rpcReceived && hitEventReceived)
                    {
                        Shoot();
                    }
                    break;
                case eMode.SHOOT:
                    _projectileVisual.UpdateVisual(deltaTime);

                    // When the projectile visual reports impact, a hit at aimPosition is queued.
                    // The hitModels check at the end of this method turns it into the effect in
                    // the same update.
                    if(_projectileVisual.GetCurrentMode() == ProjectileVisual.eMode.IMPACT)
                    {
                        var hitModel = new RpcHitModel(0, null, skillSpawn, aimPosition);
                        AddHit(hitModel);
                    }

                    break;
                case eMode.IMPACT:
                    DoEffect();
                    // Example: a 4 s duration at 0.02 s per update runs DoEffect about 200 times
                    // before StopSkill.
                    _durationLeft -= deltaTime;
                    if(_durationLeft <= 0)
                    {
                        this.StopSkill();
                        return;
                    }
                    break;                
            }

            // An end event that arrives during casting stays set and is acted on only after the
            // card has shot.
            if (endEventReceived && _currentMode != eMode.CASTING)
            {
                End();
            }

            if (hitModels.Count > 0)
            {
                DoDestroyProjectile(deltaTime);
            }
        }
        
        public override void FixedUpdateSkill()
        {
            _enemiesOnRange.Clear();
            _isFixedUpdated = true;
        }

        public override void StopSkill()
        {
            _currentMode = eMode.CASTING;
            _projectileVisual = null;
            _castingVisual = null;
            _enemiesOnRange.Clear();

            // Returns each pooled object, including a projectile or effect that is still active.
            for (int i = 0; i < _cardObjectsToFree.Count; ++i)
            {
                var go = _cardObjectsToFree[i];
                GameObjectPool.instance.unloadObject(go);
            }

            _cardObjectsToFree.Clear();
            _isFixedUpdated = false;
            _durationLeft = 0;
            Clear();
        }

        protected override void DoInterruptSkill()
        {
            // After the shot, an interrupt only drops a pending hit event, and the projectile or
            // effect carries on. During casting, an interrupt stops the whole skill.
            if(_currentMode != eMode.CASTING)
            {
                hitEventReceived = false;
                return;
            }

            if(this._currentMode == eMode.CASTING)
            {
                this.StopSkill();
            } 
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel)
        {
            if(rpcReceived)
            {
                Shoot();
            }
        }

        protected override void ProcessEndEvent(EndEventModel endEventModel)
        {
            if (_currentMode != eMode.CASTING)
            {
                End();
            }
        }

        private void Shoot()
        {
            rpcReceived = false;
            hitEventReceived = false;
            _currentMode = eMode.SHOOT;
            _projectileVisual = GameObjectPool.instance.getObject(skillModel.staticModel.projectile_name, false).GetComponent<ProjectileVisual>();
            _cardObjectsToFree.Add(_projectileVisual.gameObject);

            // The projectile starts at skillSpawn plus the offset of projectileSpawn from the
            // owner's transform. Example: owner at (10,0,5), projectileSpawn at (10,1.5,5.5) and
            // skillSpawn at (2,0,3) give (2,1.5,3.5).
            var launchPosition3 = projectileSpawn.position - attackModel.controller.cachedTransform.position;
            var buffedSpawn = skillSpawn + launchPosition3;

            _projectileVisual.Launch(buffedSpawn, aimPosition, GetAimDelay());

            HandleSkillAttack();
        }

 

        private void End()
        {
            // Clearing the flag first keeps UpdateSkill from calling End again on the next update.
            endEventReceived = false;
            StopCasting();
            ResetMovement();
        }

        private void DoDestroyProjectile(float deltaTime)
        {
            // Only the first queued hit is used, and any others are discarded.
            RpcHitModel data = hitModels[0];
            hitModels.Clear();

            var effectRadius = GetEffectRadius();

            var effectGo = GameObjectPool.instance.getObject(skillModel.staticModel.effect_name);
            _cardObjectsToFree.Add(effectGo);

            Transform effectTransform = effectGo.transform;
            float effectLength = effectRadius * 2;
            effectTransform.position = data.hitPosition;
            Vector3 effectDir = data.hitPosition - skillSpawn;
            // Flattening the direction keeps the wall upright. If the hit lies directly above
            // skillSpawn the vector is zero, and Unity's LookRotation then gives the identity
            // rotation.
            effectDir.y = 0;
            effectTransform.rotation = Quaternion.LookRotation(effectDir, Vector3.up);

            var effectBoxCollider = effectGo.GetComponent<BoxCollider>();
            // Length runs along local x, across the flight direction, and depth along local z.
            // Example: radius 3 gives a 6 × 2 × 1 box, with its center raised by half its height
            // so it rises from the hit point.
            effectBoxCollider.size = new Vector3(effectLength, _height, _width);
            effectBoxCollider.center = new Vector3(0, _height*0.5f, 0);

            var effectParticleSystem = effectGo.GetComponent<ParticleSystem>();
            effectParticleSystem.Play();

            var effectTriggerStay = effectGo.GetComponent<PhysicsTriggerStay>();
            // For each collider staying in the trigger, its entity controller is added when it
            // belongs to another team.
            effectTriggerStay.triggerStayCallback = (Collider otherCollider) => {
                var entityReferences = otherCollider.GetComponent<EntityReferences>();
                if(entityReferences != null)
                {
                    if(entityReferences.entityController.model.teamId != entityController.model.teamId)
                    {
                        _enemiesOnRange.Add(entityReferences.entityController);
                    }
                }
            };

            // Entering IMPACT starts the DoEffect calls and the duration countdown from the next
            // UpdateSkill.
            _currentMode = eMode.IMPACT;
            _projectileVisual.UpdateVisual(deltaTime);

            _castingVisual.gameObject.SetActive(false);

            ShowActivity(data.hitPosition);
            Impact(data.hitPosition);
        }

        public override void RefreshAim(AimWidget aimWidget)
        {
            base.RefreshAim(aimWidget);

            // Sizes a reused aim widget the same way DoUseSkill sizes its own.
            aimWidget.Refresh(GetEffectRadius(), _width, null);
        }

        #region ABSTRACT

        /// <summary>
        /// Impact runs once at the hit point, while DoEffect runs on every update in IMPACT mode.
        /// </summary>
        public abstract void Impact(Vector3 hitPosition);
        public abstract void DoEffect();
        public abstract float GetEffectDuration();
        public abstract float GetEffectRadius();
        public abstract float GetAimDelay();
        #endregion
    }
}
