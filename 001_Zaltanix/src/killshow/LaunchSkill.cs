/*
 * Behavior tree action that either fires the AI entity's currently selected skill or adjusts
 * cooldowns. Launching writes the skill's input type, a tap or swipe state and an aim taken from
 * the shared target into the AI model, then succeeds at once; it fails only when no skill is
 * selected. The cooldown modes either add a fixed amount to the selected skill's remaining time
 * when its type matches, or copy the AI controller's preset general cooldown, and they always
 * succeed. Both controllers are cached once in OnAwake from the owner's EntityReferences.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace zaltanix.killshow
{
    #region Conditionals
    [TaskCategory("Killshow")]
    [TaskDescription("Selects the given skill")]
    public class LaunchSkill : BehaviorDesigner.Runtime.Tasks.Action
    {        
        /// <summary>
        /// The two launch modes share DoSkill and the two per-skill cooldown modes share
        /// AddSkillCooldown, so each pair behaves the same. The skill used comes from the attack
        /// model, not from currentSkill or currentArsenal.
        /// </summary>
        public enum TYPE_LAUNCHSKILL
        {
            LAUNCH_SKILL,
            LAUNCH_ARSENAL,
            ADD_COOLDOWN_SKILL,
            ADD_COLLDOWN_ARSENAL,
            ADD_COOLDOWN_GENERAL,
        }

        public TYPE_LAUNCHSKILL type;

        public SharedEntityController targetEntity;

        public SharedTypeOfArsenal currentArsenal;

        public SharedTypeOfSkill currentSkill;
        public SharedTypeOfSkill skillToAddCooldown;
        public float cooldownToAdd = 0.0f;

        AttackController _attackController;
        AIController _aiContoller;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<EntityReferences>().attackController;
            _aiContoller = Owner.GetComponent<EntityReferences>().aiController;
        }

        public override TaskStatus OnUpdate()
        {
            AttackModel model = _attackController.model;

            switch (type)
            {
                case TYPE_LAUNCHSKILL.LAUNCH_SKILL:
                    return DoSkill();
                case TYPE_LAUNCHSKILL.LAUNCH_ARSENAL:
                    return DoSkill();
                case TYPE_LAUNCHSKILL.ADD_COOLDOWN_SKILL:
                    AddSkillCooldown();
                    return TaskStatus.Success;
                case TYPE_LAUNCHSKILL.ADD_COLLDOWN_ARSENAL:
                    AddSkillCooldown();
                    return TaskStatus.Success;
                case TYPE_LAUNCHSKILL.ADD_COOLDOWN_GENERAL:
                    AddGeneralCooldown();
                    return TaskStatus.Success;
                default:
                    return TaskStatus.Failure;
            }           
        }

        /// <summary>
        /// Only the selected skill changes, and only when its type equals skillToAddCooldown; for
        /// example, 2 seconds left plus a cooldownToAdd of 1.5 gives 3.5.
        /// </summary>
        private void AddSkillCooldown()
        {
            AttackModel model = _attackController.model;

            if (model.selectedSkill != null &&
                model.selectedSkill.type == skillToAddCooldown.Value)
            {
                model.selectedSkill.cooldownLeft.Value += cooldownToAdd;
            }
        }

        private void AddGeneralCooldown()
        {
            _aiContoller.generalCooldown = _aiContoller.generalCdToSet;
        }

        private TaskStatus DoSkill()
        {
            AttackModel model = _attackController.model;

            if (model.selectedSkill == null)
            {
                return TaskStatus.Failure;
            }

            DoAttack(model.selectedSkill.inputType);
            return TaskStatus.Success;            
        }

        /// <summary>
        /// Aim and Dash tap toward the target, the holdable and weapon inputs swipe toward it,
        /// NoTarget taps along the current move direction, and TargetPosition taps at the target's
        /// position. An unlisted input only updates currentInputType.
        /// </summary>
        private void DoAttack(ESkillInputType inputType)
        {
            AIModel model = _aiContoller.model;
            model.currentInputType = inputType;

            switch (inputType)
            {
                case ESkillInputType.Aim:
                case ESkillInputType.Dash:
                    model.attackState = EAttackInputState.Tap;
                    model.lookDirection = model.attackDirection = 
                        _aiContoller.GetAttackDirection(targetEntity.Value);
                    break;
                case ESkillInputType.AimAndHold:
                case ESkillInputType.AimHoldable:
                case ESkillInputType.Weapon:
                    model.attackState = EAttackInputState.Swipe;
                    model.lookDirection = model.attackDirection = 
                        _aiContoller.GetAttackDirection(targetEntity.Value);
                    break;
                case ESkillInputType.NoTarget:
                    model.attackState = EAttackInputState.Tap;
                    model.lookDirection = model.attackDirection = model.moveDirection;
                    break;
                case ESkillInputType.TargetPosition:
                    model.attackState = EAttackInputState.Tap;
                    // The chained assignment gives lookDirection the target's position as well,
                    // and attackDirection keeps its previous value.
                    model.lookDirection = model.attackPosition = targetEntity.Value.realEntityTransform.position;
                    break;
                default:
                    break;
            }            
        }
    }


    #endregion
}
