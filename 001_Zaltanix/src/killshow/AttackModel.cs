using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace zaltanix.killshow
{
    /// <summary>
    /// What an entity attacks with: its skills' shared resources (the weapon's ammo, the ultimate's
    /// charge, which counts down from 1 to 0 when it is ready), the skill selected by its input, the
    /// skill to use this frame and the skill uses that other players sent, in time order.
    /// </summary>
    public class AttackModel : IModelType
    {
        public int id { get; set; }
        public EntityModel entityModel;
        public AttackController controller;
        public AIModel aiModel;
        public MoveModel moveModel;

        public SkillModel weaponSkill;
        public SkillModel ultimateSkill;

        public ReactiveProperty<float> ammoLeft = new ReactiveProperty<float>();
        public ReactiveProperty<float> ultimateChargeLeft = new ReactiveProperty<float>(1f);

        public SkillModel selectedSkill;
        public SkillModel skillToUseThisFrame;
        public SkillUseModel skillAimingThisFrame;
        public SkillUseModel skillCastingThisFrame;

        /// <summary>
        /// A held skill of another player goes on until that player stops holding it.
        /// </summary>
        public bool forceHoldAttack;

        public SortedList<double, RpcSkillModel> rpcSkillsToUse = new SortedList<double, RpcSkillModel>();

        public int teamId
        {
            get { return entityModel.teamId; }
        }

        public bool isCastingAttack
        {
            get { return skillCastingThisFrame != null; }
        }

        /// <summary>
        /// The weapon needs a round of ammo and the ultimate its full charge; other skills only
        /// their cooldown and charges, which the caller checks.
        /// </summary>
        public bool CanUseSkill(ESkillType type)
        {
            switch (type)
            {
                case ESkillType.Weapon:
                    return ammoLeft.Value >= 1f;
                case ESkillType.Ultimate:
                    return ultimateChargeLeft.Value <= 0f;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Queues a skill event received from the network; events stamped at the same time keep
        /// their arrival order.
        /// </summary>
        public void AddRpcSkill(RpcSkillModel rpcSkillModel)
        {
            while (rpcSkillsToUse.ContainsKey(rpcSkillModel.time))
            {
                rpcSkillModel.time += 1e-6;
            }
            rpcSkillsToUse.Add(rpcSkillModel.time, rpcSkillModel);
        }
    }
}
