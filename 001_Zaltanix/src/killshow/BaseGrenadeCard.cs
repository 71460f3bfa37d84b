/*
 * Runs a grenade card: CASTING shows a ground aim widget, SHOOT flies a pooled projectile to the
 * aim position, and the first queued hit calls Impact once and then ends the card at once. There
 * is no area trigger, duration or per-physics-step state. Shoot needs both the rpc flag and the
 * hit event, and whichever of UpdateSkill or ProcessHitEvent sees both first calls it. Pooled
 * objects go into _cardObjectsToFree so that StopSkill can release them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace zaltanix.killshow {
    public abstract class BaseGrenadeCard : SkillUseModel {
        public enum eMode {
            CASTING = 0,
            SHOOT,
            IMPACT
        }

        protected eMode _currentMode;
        protected ProjectileVisual _projectileVisual;
        protected AimWidget _castingVisual;
        /// <summary>
        /// Aim widget and projectile go here; StopSkill unloads each one and empties the list.
        /// </summary>
        protected List<GameObject> _cardObjectsToFree = new List<GameObject>();

        protected BaseGrenadeCard() : base() {
		}

        public abstract void Impact(Vector3 hitPosition);

        public abstract float GetAimDelay();

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            this.SetNetworkTimeLapsed(deltaTime);

            this.StartCastingAction();

            this._currentMode = eMode.CASTING;

            this._castingVisual = GameObjectPool.instance.getObject(this.skillModel.staticModel.aim_ui, true).GetComponent<AimWidget>();
            this._cardObjectsToFree.Add(this._castingVisual.gameObject);
            Vector3 attackPosition = this.aimPosition;
            attackPosition.y = 0.1f; // para não ficar desenhada parcialmente por cima do chão
            this._castingVisual.transform.position = attackPosition;
            this.RefreshAimWidgetColor(this._castingVisual);
            this._castingVisual.Refresh(GetDamageRadius(), 0, null);
        }

        /// <summary>
        /// Called every frame. It advances the current mode, then handles a pending end event, then
        /// any queued hit.
        /// </summary>
        public override void UpdateSkill(Vector3 cardPosition, float deltaTime) {
            this.UpdateAnimator(deltaTime);

            switch (this._currentMode) {

                case eMode.CASTING: {
                    // para facilitar a visualização do editor
                    if (this.rpcReceived && this.hitEventReceived) {
                        // Shoot clears both flags, so this runs once per cast.
                        this.Shoot();
                    }

                    break;
                }
                case eMode.SHOOT: {
                    this._projectileVisual.UpdateVisual(deltaTime);

                    // When the projectile visual reports IMPACT, a hit at aimPosition is queued
                    // and is consumed by the hit check at the end of this same call.
                    if (this._projectileVisual.GetCurrentMode() == ProjectileVisual.eMode.IMPACT) {
                        RpcHitModel rpcModel = new RpcHitModel(0, null, this.skillSpawn, this.aimPosition);
                        this.AddHit(rpcModel);
                    }

                    break;
                }
                case eMode.IMPACT: {
                    // No code in this class sets IMPACT; DoDestroyProjectile goes from SHOOT to
                    // StopSkill, which resets the mode to CASTING.
                    break;
                }
            }

            // An end event received while casting waits here until the mode is no longer CASTING.
            if (this.endEventReceived) {
                if (this._currentMode != eMode.CASTING) {
                    this.End();
                }
            }

            
            if (hitModels.Count > 0) {
                DoDestroyProjectile(deltaTime);
            }
        }

        /// <summary>
        /// Nothing to do per physics step, because the grenade keeps no trigger state.
        /// </summary>
        public override void FixedUpdateSkill() {}

        /// <summary>
        /// Resets to CASTING and hands every pooled object back, so that the next use starts with
        /// an empty release list.
        /// </summary>
        public override void StopSkill() {
            this._currentMode = eMode.CASTING;
            this._projectileVisual = null;
            this._castingVisual = null;

            for (int index = 0; index < this._cardObjectsToFree.Count; index++) {
                GameObject cardObject = this._cardObjectsToFree[index];
                GameObjectPool.instance.unloadObject(cardObject, true, 0f);
            }

            this._cardObjectsToFree.Clear();

            this.Clear();
        }

        /// <summary>
        /// Only casting can be interrupted; a projectile in flight always reaches its hit.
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
        /// Once the card has shot, a late hit event is dropped by clearing its flag.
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
        /// During CASTING this does nothing; UpdateSkill calls End after the mode changes.
        /// </summary>
        protected override void ProcessEndEvent(EndEventModel endEventModel) {
            if (this._currentMode != eMode.CASTING) {
                this.End();
            }
        }

        private void Shoot() {
            this.rpcReceived = false;
            this.hitEventReceived = false; // para esperar nova chamada de HitEvent visando o impacto

            this._currentMode = eMode.SHOOT;

            this._projectileVisual = GameObjectPool.instance.getObject(this.skillModel.staticModel.projectile_name, false).GetComponent<ProjectileVisual>();
            this._cardObjectsToFree.Add(this._projectileVisual.gameObject);

            // garante alinhamento do projetil com a posição real do tiro
            Vector3 initialProjectilePositionDiff = this.projectileSpawn.position - this.attackModel.controller.cachedTransform.position;
            // The projectile spawn's offset from the attacker is moved onto skillSpawn: an offset
            // of (0, 1.5, 0.3) with skillSpawn (4, 0, 2) gives (4, 1.5, 2.3).
            Vector3 actualProjectilePosition = this.skillSpawn + initialProjectilePositionDiff;

            this._projectileVisual.Launch(actualProjectilePosition, this.aimPosition, GetAimDelay());

            this.HandleSkillAttack();
        }

        private void End() {
            this.endEventReceived = false;

            this.StopCasting();
            this.ResetMovement();
        }

        /// <summary>
        /// Uses only the first queued hit and discards the others. After Impact, StopSkill releases
        /// the projectile and the widget in the same frame, so the mode never stays past SHOOT.
        /// </summary>
        private void DoDestroyProjectile(float deltaTime) {
            RpcHitModel rpcModel = this.hitModels[0];
            this.hitModels.Clear();

            this._projectileVisual.UpdateVisual(deltaTime);

            this.ShowActivity(rpcModel.hitPosition);
            this.Impact(rpcModel.hitPosition);

            StopSkill();
        }
    }
}
