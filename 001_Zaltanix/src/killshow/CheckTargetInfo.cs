/*
 * Behavior tree condition that answers one question about a shared target, chosen by targetInfo.
 * The question can be its distance from the owner, its active states, whether it is set, dead,
 * visible or seen, whether it stands in an in-use area, or whether it is casting a given skill
 * this frame. Every mode checks that the target is set and fails if it is not. POSITION and MAX
 * have no case, so they always fail. The sight and AI controllers are cached from the owner in
 * OnAwake.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Check pathfinding Status")]
    public class CheckTargetInfo : Conditional
    {
        public enum TYPE_TARGETINFO
        {
            DISTANCE,
            POSITION,
            NOT_NULL,
            IS_DEAD,
            IN_DAMAGE_SKILL_AREA,
            IS_USING_SKILL,
			CURRENT_STATE,
			IS_VISIBLE,
			CAN_SEE,
            MAX
        }
        [Tooltip("Target entity of the path to search")]
        public SharedEntityController targetEntity;
        public TYPE_TARGETINFO targetInfo;
        public TYPE_COMPARISION comparision;
        public float radiusAreaDifference;
        public SharedFloat radiusCollider;
        public ESkillType usingSkillType;
		public List<EEntityState> currentState;

        /// <summary>
        /// The distance threshold is the collider radius minus radiusAreaDifference, read fresh on
        /// each use. Example: 3 - 0.5 = 2.5.
        /// </summary>
        float radiusArea
        {
            get
            {
                return radiusCollider.Value - radiusAreaDifference;
            }
        }
        private AIController _aiController;
		private SightController _sightController;

        public override void OnAwake()
        {
            _aiController = Owner.GetComponent<EntityReferences>().aiController;
			_sightController = Owner.GetComponent<EntityReferences>().sightController;
        }


        public override TaskStatus OnUpdate()
        {
            switch (targetInfo)
            {
                case TYPE_TARGETINFO.DISTANCE:
                    return CheckDistance();
				case TYPE_TARGETINFO.CURRENT_STATE:
					return CheckCurrentState();
                case TYPE_TARGETINFO.NOT_NULL:
                    if(targetEntity != null && targetEntity.Value != null)
                    {
                        return TaskStatus.Success;
                    }
                    break;
                case TYPE_TARGETINFO.IS_DEAD:
                    if (targetEntity != null && targetEntity.Value != null && 
                        targetEntity.Value.model.state.GetActive(EEntityState.Dead) == true)
                    {
                        return TaskStatus.Success;
                    }
                    break;
                case TYPE_TARGETINFO.IS_VISIBLE:
                    if (targetEntity != null && targetEntity.Value != null && targetEntity.Value.model.isVisible.Value == true)
                    {
                        return TaskStatus.Success;
                    }
                    break;
				case TYPE_TARGETINFO.CAN_SEE:
					// Requires the target to be visible and also present in the owner's sight
					// model by id. These are the same checks as IsValidTargetEntity.IsValidTarget
					// except the test for death.
					if (targetEntity != null 
						&& targetEntity.Value != null 
						&& targetEntity.Value.model.isVisible.Value == true
						&& _sightController.model.CanSee(targetEntity.Value.model.id))
					{
						return TaskStatus.Success;
					}
					break;
                case TYPE_TARGETINFO.IN_DAMAGE_SKILL_AREA:
                    if(targetEntity != null && targetEntity.Value != null)
                    {
                        // Asks the owner's AI controller whether any area in use covers the
                        // target's current position.
                        bool isInArea = _aiController.ThereAreAreasInUseAtThisPoint(targetEntity.Value.realEntityTransform.position);
                        if(isInArea)
                        {
                            return TaskStatus.Success;
                        }
                    }
                    break;
                case TYPE_TARGETINFO.IS_USING_SKILL:
                    if (targetEntity != null && targetEntity.Value != null)
                    {
                        // Fails when the target has no AttackController, when nothing is being
                        // cast this frame, or when the skill being cast is of a different type.
                        AttackController attack = targetEntity.Value.GetComponent<AttackController>();
                        if ( attack != null && attack.model.skillCastingThisFrame != null && attack.model.skillCastingThisFrame.skillModel.type == usingSkillType)
                        {
                            return TaskStatus.Success;
                        }
                    }
                    break;
            }
            return TaskStatus.Failure;
        }
        
		/// <summary>
		/// Succeeds if any one listed state is active on the target. An empty list fails, as does
		/// an unset target.
		/// </summary>
		TaskStatus CheckCurrentState()
		{

			// Succeeds if any one listed state is active on the target. An empty list fails, as
			// does an unset target.
			if (targetEntity == null || targetEntity.Value == null)
			{
				return TaskStatus.Failure;
			}
			for(int i = 0; i < currentState.Count; i ++)
			{

				if(targetEntity.Value.model.state.GetActive(currentState[i]))
				{
					return TaskStatus.Success;
				}
			}
			return TaskStatus.Failure;

		}

        /// <summary>
        /// Measures the 3D distance from Owner.transform to the target. MORE is inclusive and LESS
        /// is strict: with radiusArea 2.5, a distance of exactly 2.5 succeeds only for MORE.
        /// </summary>
        TaskStatus CheckDistance()
        {                      
            if (targetEntity != null && targetEntity.Value != null)
            {
                float distance = Vector3.Distance(targetEntity.Value.realEntityTransform.position, Owner.transform.position);
                switch (comparision)
                {
                    case TYPE_COMPARISION.MORE:
                        if (distance >= radiusArea)
                        {
                            return TaskStatus.Success;
                        }
                        break;
                    case TYPE_COMPARISION.LESS:
                        if (distance < radiusArea)
                        {
                            return TaskStatus.Success;
                        }
                        break;
                }
            }            
            return TaskStatus.Failure;
        }
    }
}
