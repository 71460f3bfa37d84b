/*
 * Gives the caster a timed damage buff: after the AIM_DELAY stat runs out, UpdateSkill calls
 * Apply. Apply attaches an effect to the character, creates or reuses a DamageBuff buff holding an
 * additive DMG_BOOST modifier, and stops the card. Network hit and end events are ignored; timing
 * comes only from _delayLeft.
 */
using UnityEngine;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow {
    public class DamageBuffCard : SkillUseModel {
        /// <summary>
        /// One factory shared by every instance, since it is static.
        /// </summary>
        private static readonly StatModifierFactory _statModifierFactory = new StatModifierFactory();
        private float _delayLeft;
        /// <summary>
        /// Created in DoUseSkill, handed to the buff in Apply and dropped in StopSkill.
        /// </summary>
        private StatModifier _damageModifier;

        /// <summary>
        /// Values are passed to skillModel.GetStatValue as indices, so each must match the order of
        /// the skill's stats.
        /// </summary>
        public enum eStat {
            EFFECT_DURATION = 0,
            AIM_DELAY = 1,
            BOOST = 2
        }

		public DamageBuffCard() : base() {
		}

        public float GetStatValue(eStat stat) {            
            return this.skillModel.GetStatValue((int)stat);
        }

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            this._delayLeft = GetStatValue(eStat.AIM_DELAY);
            // The first frame's time goes to the delay first: with a delay of 0.3 and deltaTime
            // 0.5, 0.3 is used, _delayLeft becomes 0 and 0.2 is passed on as network time.
            float usedDelay = Mathf.Min(deltaTime, this._delayLeft);
            this._delayLeft -= usedDelay;

            this.SetNetworkTimeLapsed(deltaTime - usedDelay);

            this.StartCasting();

            // BOOST is turned into an offset: a BOOST of 1.25 gives a modifier value of 0.25.
            this._damageModifier = _statModifierFactory.CreateAddModifier(
                KillShowStatType.DMG_BOOST, 
                "dmg_boost", 
                GetStatValue(eStat.BOOST) - 1,
                false,
                Zaltanix.RPG.Stats.EStatValueType.And
            );            
        }

        public override void UpdateSkill(Vector3 cardDirection, float deltaTime) {
            // A frame that takes the delay to zero or below only counts down; Apply runs on the
            // next frame, so 0.1 left with a frame of 0.25 leaves -0.15.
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
            this._damageModifier = null;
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
            // The effect follows the character view and sits one unit above its origin.
            skillVisualTransform.parent = this.entityController.entityReferences.moveController.characterViewTransform;
            skillVisualTransform.localPosition = new Vector3 (0, 1, 0);

            this.HandleSkillAttack();

            float buffDuration = GetStatValue(eStat.EFFECT_DURATION);

            var buffSystem = this.system.buffSystem;
            BuffModel buff = buffSystem.GetOrCreateBuff(this.entityController.model.id, this.entityController.model, buffDuration, EEntityState.DamageBuff);
            // If no buff comes back, no modifier is applied, but the card still stops.
            if (buff != null) {
                buff.statModifier = this._damageModifier;
                buffSystem.AddBuff(buff);
            }

            this.StopSkill();
        }

        protected override void ProcessHitEvent(HitEventModel hitEventModel) {}

        protected override void ProcessEndEvent(EndEventModel endEventModel) {}

        public override void RefreshAim(AimWidget aimWidget) {}
        public override float GetRange() {
            return 0f;
        }

        /// <summary>
        /// The last numbers given to SetStat and SetPercentageStat are eStat indices: 0 for
        /// EFFECT_DURATION, 2 for BOOST.
        /// </summary>
        public override void RefreshSkillInfo(ISkillInfoWidget skillInfoWidget) {
            int index = 0;
            this.SetStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.BUFF_DURATION, 0);
            this.SetPercentageStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.DAMAGE_BOOST, 2);
            this.SetCooldownStat(index++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            this.SetChargesStat(index++, skillInfoWidget);
            skillInfoWidget.DisableMinionStats();
        }
	}
}
