/*
 * Runs an area card through three modes: CASTING shows an aim widget at the aim position, SHOOT
 * flies a pooled projectile there, and IMPACT spawns an area effect whose trigger gathers entities
 * while DoEffect runs each frame until the duration runs out. UpdateSkill moves between modes once
 * per frame. Shoot needs both the rpc flag and the hit event, and whichever of UpdateSkill or
 * ProcessHitEvent sees both first calls it. A queued hit model moves SHOOT into IMPACT. Each
 * pooled object is recorded in _cardObjectsToFree so that StopSkill can hand it back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

namespace zaltanix.killshow {
    public abstract class BaseAreaCard : SkillUseModel {
        public enum eMode {
            CASTING = 0,
            SHOOT,
            IMPACT
        }

        /// <summary>
        /// Current phase; UpdateSkill, ProcessHitEvent, ProcessEndEvent and DoInterruptSkill all
        /// branch on it.
        /// </summary>
        protected eMode _currentMode;
        protected ProjectileVisual _projectileVisual;
        protected AimWidget _castingVisual;
        /// <summary>
        /// Set from GetDuration() in DoUseSkill but only decremented in IMPACT, so the countdown
        /// starts at impact; with a duration of 3 and frames of 0.5 it reaches 0 on the sixth
        /// IMPACT frame, which still runs DoEffect before StopSkill.
        /// </summary>
        protected float _durationLeft;
        protected bool _isFixedUpdated;
        /// <summary>
        /// When true the area trigger collects entities of other teams; when false, entities of the
        /// caster's own team.
        /// </summary>
        protected bool _targetEnemies;

        /// <summary>
        /// Holds every pooled object this card takes (aim widget, projectile, area effect);
        /// StopSkill unloads each one and empties the list.
        /// </summary>
        protected List<GameObject> _cardObjectsToFree = new List<GameObject>();
        /// <summary>
        /// Refilled by the area trigger's stay callback and emptied in each FixedUpdateSkill, so it
        /// holds what touched the area since the last physics step.
        /// </summary>
        protected List<EntityController> _entitiesOnRange = new List<EntityController>();
        protected Dictionary<int, BuffModel> _buffs = new Dictionary<int, BuffModel>();


        protected BaseAreaCard() : base() {
		}

        public abstract float GetDuration();
        public abstract float GetAimDelay();

        public abstract void Impact(Vector3 hitPosition);

        public abstract void DoEffect();

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            this.SetNetworkTimeLapsed(deltaTime);

            this.StartCastingAction();

            this._currentMode = eMode.CASTING;

            this._isFixedUpdated = true;

            // The widget is registered for release at once, so an interrupt during casting still
            // hands it back to the pool.
            this._castingVisual = GameObjectPool.instance.getObject(this.skillModel.staticModel.aim_ui, true).GetComponent<AimWidget>();
            this._cardObjectsToFree.Add(this._castingVisual.gameObject);
            this._castingVisual.transform.position = this.aimPosition;
            this.RefreshAimWidgetColor(this._castingVisual);
            this._castingVisual.Refresh(GetDamageRadius(), 0, null);

            this._durationLeft = GetDuration();
        }

        public override void UpdateSkill(Vector3 cardPosition, float deltaTime) {
            this.UpdateAnimator(deltaTime);

            switch (this._currentMode) {
                case eMode.CASTING: {
                    // para facilitar a visualização do editor
                    if (this.rpcReceived && this.hitEventReceived) {
                        // Shoot clears both flags, so this branch fires only once per cast.
                        this.Shoot();
                    }

                    break;
                }
                case eMode.SHOOT: {
                    // When the projectile visual reports IMPACT, a hit at aimPosition is queued;
                    // the check at the end of this same call consumes it.
                    this._projectileVisual.UpdateVisual(deltaTime);

                    if (this._projectileVisual.GetCurrentMode() == ProjectileVisual.eMode.IMPACT) {
                        RpcHitModel rpcModel = new RpcHitModel(0, null, this.skillSpawn, this.aimPosition);
                        this.AddHit(rpcModel);
                    }

                    break;
                }
                case eMode.IMPACT: {
                    this._durationLeft -= deltaTime;
                    this.DoEffect();
                    if (_durationLeft <= 0) {
                        StopSkill();
                        return;
                    }
                    
                    break;
                }
            }

            // An end event that arrives while still casting stays pending and is acted on here
            // once the mode has left CASTING.
            if (this.endEventReceived) {
                if (this._currentMode != eMode.CASTING) {
                    this.End();
                }
            }

            // Only the first queued hit is used; DoDestroyProjectile clears the rest.
            if (hitModels.Count > 0) {
                DoDestroyProjectile(deltaTime);
            }
        }

        public override void FixedUpdateSkill() {
            // Clearing here lets the trigger-stay callbacks of the next physics step rebuild the
            // list from scratch, so entities that left the area drop out.
            this._entitiesOnRange.Clear();

            this._isFixedUpdated = true;
        }

        /// <summary>
        /// Returns the card to CASTING, so a later use starts clean, and releases every pooled
        /// object, including the casting visual that DoDestroyProjectile only hid.
        /// </summary>
        public override void StopSkill() {
            this._currentMode = eMode.CASTING;
            this._projectileVisual = null;
            this._castingVisual = null;

            this._entitiesOnRange.Clear();
            this._buffs.Clear();

            for (int index = 0; index < this._cardObjectsToFree.Count; index++) {
                GameObject cardObject = this._cardObjectsToFree[index];
                GameObjectPool.instance.unloadObject(cardObject, true, 0f);
            }

            this._cardObjectsToFree.Clear();

            _durationLeft = 0;
            _isFixedUpdated = false;

            this.Clear();
        }

        /// <summary>
        /// Only a cast that has not yet fired can be interrupted; once the projectile is out, the
        /// card plays to the end of its duration.
        /// </summary>
        protected override void DoInterruptSkill() {
            if (this._currentMode == eMode.CASTING) {
                this.StopSkill();
            }
        }

        public override void RefreshAim(AimWidget aimWidget) {
            base.RefreshAim(aimWidget);
            aimWidget.Refresh(GetDamageRadius(), 0, null);
        }

        /// <summary>
        /// After casting, a hit event is not needed, so its flag is cleared rather than left set
        /// for a later Shoot.
        /// </summary>
        protected override void ProcessHitEvent(HitEventModel hitEventModel) {
            if (this._currentMode != eMode.CASTING) {
                this.hitEventReceived = false;

                return;
            }

            if (this.rpcReceived) {
                this.Shoot();
            }
        }

        /// <summary>
        /// During CASTING nothing happens here; UpdateSkill later calls End once the mode changes.
        /// </summary>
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

            this._projectileVisual = GameObjectPool.instance.getObject(this.skillModel.staticModel.projectile_name, false).GetComponent<ProjectileVisual>();
            this._cardObjectsToFree.Add(this._projectileVisual.gameObject);

            // garante alinhamento do projetil com a posição real do tiro
            Vector3 initialProjectilePositionDiff = this.projectileSpawn.position - this.attackModel.controller.cachedTransform.position;
            // Keeps the projectile spawn's offset from the attacker but moves it to skillSpawn: an
            // offset of (0.5, 1.2, 0) with skillSpawn (10, 0, 5) launches from (10.5, 1.2, 5).
            Vector3 actualProjectilePosition = this.skillSpawn + initialProjectilePositionDiff;

            this._projectileVisual.Launch(actualProjectilePosition, this.aimPosition, GetAimDelay());

            this.HandleSkillAttack();
        }

        private void DoDestroyProjectile(float deltaTime) {
            RpcHitModel rpcModel = this.hitModels[0];
            this.hitModels.Clear();

            this.ShowEffect(rpcModel.hitPosition);
            this.ShowActivity(rpcModel.hitPosition);
            this.Impact(rpcModel.hitPosition);

            // Effect, activity and subclass Impact all use the hit position before the mode
            // switches, so DoEffect only starts on the next frame.
            this._currentMode = eMode.IMPACT;
            this._projectileVisual.UpdateVisual(deltaTime);
            // The aim widget is only hidden here; it stays in the release list until StopSkill.
            this._castingVisual.gameObject.SetActive(false);
        }

        private void ShowEffect(Vector3 hitPosition) {
            GameObject areaVisualAreaModel = GameObjectPool.instance.getObject(this.skillModel.staticModel.effect_name, true);
            this._cardObjectsToFree.Add(areaVisualAreaModel);
            areaVisualAreaModel.transform.position = hitPosition;
            areaVisualAreaModel.GetComponent<ParticleSystem>().Play();

            SphereCollider triggerCollider = areaVisualAreaModel.GetComponent<SphereCollider>();
            triggerCollider.radius = GetDamageRadius();

            PhysicsTriggerStay cardTrigger = areaVisualAreaModel.GetComponent<PhysicsTriggerStay>();
            // Team test: with _targetEnemies true, a collider whose entity has teamId 2 is added
            // for a caster on team 1 and skipped for a caster on team 2.
            cardTrigger.triggerStayCallback = (Collider otherCollider) => {
                EntityReferences entityReference = otherCollider.GetComponent<EntityReferences>();
                if (entityReference != null) {
                    EntityController enemyController = entityReference.entityController;
                    if (enemyController != null) {
                        EntityModel enemyModel = enemyController.model;
                        if ((this._targetEnemies && enemyModel.teamId != this.entityController.model.teamId) 
                            || (!this._targetEnemies && enemyModel.teamId == this.entityController.model.teamId)) {
                            this._entitiesOnRange.Add(enemyController);
                        }
                    }
                }
            };
        }
    }
}
