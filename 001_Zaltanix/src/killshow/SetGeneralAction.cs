/*
 * Behavior tree action whose mode picks one AI task: toggling the help signal, copying the closest
 * friend's help target into a shared variable, aiming at a shared target, or clearing shared
 * targets that are no longer valid. It takes its controllers directly from the owner object rather
 * than through EntityReferences. Only GET_HELP_TARGET can fail, when the controller returns null;
 * every other path returns Success.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

namespace zaltanix.killshow
{
    #region Conditionals
    [TaskCategory("Killshow")]
    [TaskDescription("Check pathfinding Status")]
    public class SetGeneralAction : BehaviorDesigner.Runtime.Tasks.Action
    {
        public enum TYPE_ACTION
        {
            UPDATE_HELP_POSITION,
            DELETE_HELP,
            GET_HELP_TARGET,
            SET_AIM,
            CLEAR_TARGET,
            MAX
        }

        public TYPE_ACTION typeAction;
        public SharedEntityController target;
        public List<SharedEntityController> targetsForClear;

        AttackController _attackController;
        AIController _aiController;

        public override void OnAwake()
        {
            _attackController = Owner.GetComponent<AttackController>();            
            _aiController = Owner.GetComponent<AIController>();

        }

        public override TaskStatus OnUpdate()
        {
            switch(typeAction)
            {
                case TYPE_ACTION.DELETE_HELP:
                    _aiController.LookingForHelp(false);
                    break;
                case TYPE_ACTION.UPDATE_HELP_POSITION:
                    _aiController.LookingForHelp(true);
                    break;
                case TYPE_ACTION.GET_HELP_TARGET:
                    // Copies the result into the Value of the task's shared variable, so the
                    // tree's bound variable receives it.
                    SharedEntityController helpTarget = (SharedEntityController)_aiController.GetClosestFriendsHelpSignal();
                    if (helpTarget == null) return TaskStatus.Failure;
                    target.Value = helpTarget.Value;
                    break;
                case TYPE_ACTION.SET_AIM:
                    AIModel model = _aiController.model;
                    model.lookDirection = model.attackDirection =
                        _aiController.GetAttackDirection(target.Value);
                    return TaskStatus.Success;
                // Each non-null target is dropped when it is outside the sight collider, dead,
                // invisible, or not seen by the sight model. For example, a visible, living target
                // inside the collider that the sight model cannot see is set to null. Null entries
                // are skipped.
                case TYPE_ACTION.CLEAR_TARGET:
                    bool isRemove = false;
                    for (int i = 0; i < targetsForClear.Count; ++i)
                    {
                        SharedEntityController auxTarget = targetsForClear[i];

                        if (auxTarget.Value != null)
                        {
                            isRemove = false;
                            // Looked up again for each target, so the owner needs a
                            // SightController whenever a non-null target is checked.
                            SightController sight = Owner.GetComponent<SightController>();
                            if (!sight.IsThereEntityInsideCollider(auxTarget.Value))
                                isRemove = true;

                            // A target with no model is judged by the collider test alone.
                            if (auxTarget.Value != null &&
                               auxTarget.Value.model != null)
                            {
                                if (auxTarget.Value.model.state.GetActive(EEntityState.Dead))
                                    isRemove = true;

                                if (!auxTarget.Value.model.isVisible.Value)
                                    isRemove = true;
                                else if (!sight.model.CanSee(auxTarget.Value.model.id))
                                    isRemove = true;
                            }

                            if (isRemove)
                                auxTarget.Value = null;
                        }
                    }
                    return TaskStatus.Success;
                // MAX, or any other unlisted value, does nothing and succeeds.
                default:
                    return TaskStatus.Success;
            }
            // Reached by the help-signal and help-target cases, which break out of the switch.
            return TaskStatus.Success;
        }
    }


    #endregion
}
