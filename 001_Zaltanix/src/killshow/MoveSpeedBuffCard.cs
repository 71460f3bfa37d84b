/*
 * Gives the caster a timed move-speed buff: after the AIM_DELAY stat runs out, UpdateSkill calls
 * Apply. Apply attaches an effect to the character, creates or reuses a MoveSpeedBuff buff holding
 * a multiplicative MOVE_SPEED modifier built in DoUseSkill, and stops the card. Hit and end events
 * are ignored; timing comes only from _delayLeft.
 */
using UnityEngine;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow {
    public class MoveSpeedBuffCard : SkillUseModel {
        /// <summary>
        /// One factory shared by every instance, since it is static.
        /// </summary>
        private static readonly StatModifierFactory _statModifierFactory = new StatModifierFactory();

        /// <summary>
        /// Values are used as indices into the skill's stat values; RefreshSkillInfo uses 0 and 2.
        /// </summary>
        public enum eStat {
            EFFECT_DURATION = 0,
            AIM_DELAY = 1,
            BOOST = 2
        }

        private float _delayLeft;
        /// <summary>
        /// Built in DoUseSkill, attached to the buff in Apply and cleared in StopSkill.
        /// </summary>
        private StatModifier _moveSpeedModifier;

		public MoveSpeedBuffCard() : base() {
		}

        public float GetStatValue(eStat stat) {            
            return this.skillModel.GetStatValue((int)stat);
        }

        protected override void DoUseSkill(float deltaTime) {
            this.running = true;

            this._delayLeft = GetStatValue(eStat.AIM_DELAY);
            // Delay is taken from the first frame first: a delay of 0.4 with deltaTime 0.1 leaves
            // 0.3 and passes 0 on as network time.
            float usedDelay = Mathf.Min(deltaTime, this._delayLeft);
            this._delayLeft -= usedDelay;

            this.SetNetworkTimeLapsed(deltaTime - usedDelay);

            this.StartCasting();

            // BOOST minus one is passed as the modifier value: a BOOST of 1.3 gives 0.3.
            this._moveSpeedModifier  = _statModifierFactory.CreateMultModifier(
                KillShowStatType.MOVE_SPEED, 
                "move_speed_boost", 
                GetStatValue(eStat.BOOST) - 1,
                false,
                Zaltanix.RPG.Stats.EStatValueType.And
            );            
        }

        public override void UpdateSkill(Vector3 cardDirection, float deltaTime) {
            // A frame that takes the delay to zero or below only counts down; Apply runs on the
            // following frame.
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
            this._moveSpeedModifier = null;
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
            // The effect follows the character view, one unit above its origin.
            skillVisualTransform.parent = this.entityController.entityReferences.moveController.characterViewTransform;
            skillVisualTransform.localPosition = new Vector3 (0, 1, 0);

            this.HandleSkillAttack();

            float buffDuration = GetStatValue(eStat.EFFECT_DURATION);

            var buffSystem = this.system.buffSystem;
            BuffModel buff = buffSystem.GetOrCreateBuff(this.entityController.model.id, this.entityController.model, buffDuration, EEntityState.MoveSpeedBuff);
            // Without a buff from GetOrCreateBuff no modifier is added, but the card still stops.
            if (buff != null) {
                buff.statModifier = this._moveSpeedModifier;
                buffSystem.AddBuff(buff);
            }

            // Stops in the same frame, so one cast gives at most one buff.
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
            this.SetPercentageStat(SkillInfoWidget.eStatCategory.SKILL, index++, skillInfoWidget, SkillInfoWidget.eStatType.MOVE_SPEED_BOOST, 2);
            this.SetCooldownStat(index++, skillInfoWidget);
            this.SetChargesStat(index++, skillInfoWidget);
            skillInfoWidget.HideStatValues(SkillInfoWidget.eStatCategory.SKILL, index);
            skillInfoWidget.DisableMinionStats();
        }
	}
}
