/*
 * Heals the caster once after a delay. DoUseSkill starts the AIM_DELAY countdown and casting, and
 * UpdateSkill counts down, then calls Apply. Apply attaches a particle effect, plays the heal
 * sound, heals by the HEAL stat and stops the card. Hit and end events are ignored.
 */
using zaltanix.killshow.sound;
using UnityEngine;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow {
    public class HealSmallCard : SkillUseModel {
        /// <summary>
        /// Indices into the skill's stat values; RefreshSkillInfo passes 0 for HEAL.
        /// </summary>
        public enum eStat {
            HEAL = 0,
            AIM_DELAY = 1
        }

        private float _delayLeft;
        
        public HealSmallCard() : base() {
        }

        public float GetStatValue(eStat stat) {
            return this.skillModel.GetStatValue((int) stat);
        }

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            // The first frame uses up delay before network time: with a delay of 0.2 and deltaTime
            // 0.05, 0.05 is used, 0.15 remains and 0 is passed on.
            this._delayLeft = GetStatValue(eStat.AIM_DELAY);
            float usedDelay = Mathf.Min(deltaTime, this._delayLeft);
            this._delayLeft -= usedDelay;

            this.SetNetworkTimeLapsed(deltaTime - usedDelay);

            this.StartCasting();
        }

        public override void UpdateSkill(Vector3 cardDirection, float deltaTime) {
            // A frame that brings the delay to zero or below only counts down; the heal happens on
            // the frame after.
            if (this._delayLeft > 0) {
                this._delayLeft -= deltaTime;
            } else {
                this.rpcReceived = true;
                if (this.rpcReceived) {
                    this.Apply();
                }
            }
        }

		public override void FixedUpdateSkill() {}

		public override void StopSkill() {
            this._delayLeft = 0;
			base.StopSkill();
		}

        protected override void DoInterruptSkill() {
            this.StopSkill();
        }

        private void Apply() {
            this.rpcReceived = false;
            this.hitEventReceived = false;

            GameObject skillVisualObject = GameObjectPool.instance.getObject(this.skillModel.staticModel.effect_name, true);
            skillVisualObject.GetComponent<ParticleSystem>().Play();
            Transform skillVisualTransform = skillVisualObject.transform;
            // The effect is parented to the character view one unit up, and the same object is
            // used as the sound source.
            Transform entityMoveTransform = this.entityController.entityReferences.moveController.characterViewTransform;
            skillVisualTransform.parent = entityMoveTransform;
            skillVisualTransform.localPosition = new Vector3 (0, 1, 0);
            
            SoundData.GameplaySound(
                entityMoveTransform.gameObject,
                "event:/Sound/Character/General States/character_heal",
                string.Empty
            );
			
			this.HandleSkillAttack();

            float healValue = GetStatValue(eStat.HEAL);
            // Heals by the raw HEAL stat value, passing the caster's own id as the first argument.
            this.entityController.healthController.ReceiveHeal(
                this.entityController.model.id,
                healValue
            );

			// The card stops in the same frame it heals, so a cast heals once.
			this.StopSkill();
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel) {}

        protected override void ProcessEndEvent(EndEventModel endEventModel) {}

        public override void RefreshAim(AimWidget aimWidget) {}

        public override float GetRange() {
            return 0f;
        }

        /// <summary>
        /// Fills the HEAL row, then cooldown and charges, advancing the shared index after each
        /// one.
        /// </summary>
        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget) {
            int index = 0;
            this.SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.HEAL, 0);
            this.SetCooldownStat(index++, skillInfoWidget);
            this.SetChargesStat(index++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }
    }
}
