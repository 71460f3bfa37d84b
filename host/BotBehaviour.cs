using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using zaltanix.killshow;

namespace Zaltanix.Host
{
    /// <summary>
    /// The behaviour tree of the game's bots, which the editor would have built from the game's
    /// tasks: with an enemy in sight, throw the first card at it when in its range, otherwise shoot
    /// it with the weapon when in range, otherwise walk toward it; with none, walk to a random
    /// point of the map, and to another once there.
    /// </summary>
    public class BotBehaviour : MonoBehaviour
    {
        private void Awake()
        {
            var self = new SharedEntityController { Value = GetComponent<EntityController>() };
            var target = new SharedEntityController();

            GetComponent<BehaviorTree>().RootTask = new Selector(
                new Sequence(
                    new GetClosestEnemyInSight { targetEntity = target },
                    new IsValidTargetEntity { targetEntity = target },
                    new Selector(
                        new Sequence(
                            new SelectSkill { skill = ESkillType.Arsenal },
                            new CheckSkillCondition { typeCondition = CheckSkillCondition.TYPE_SKILL_CONDITION.HAVE_AMMO, typeSkill = ESkillType.Arsenal },
                            new IsEnemyInRange { targetEntity = target },
                            new Attack { targetEntity = target }),
                        new Sequence(
                            new SelectSkill { skill = ESkillType.Weapon },
                            new IsEnemyInRange { targetEntity = target },
                            new LaunchSkill { type = LaunchSkill.TYPE_LAUNCHSKILL.LAUNCH_SKILL, targetEntity = target }),
                        new SearchPath { targetEntity = target })),
                new Sequence(
                    new CheckPathfindingStatus
                    {
                        entity = self,
                        type = CheckPathfindingStatus.TYPE_PATHFINDING_STATUS.CHECK_CURRENT_STATE_AND_TARGET_REACHED,
                        currentState = EMoveState.FollowPath,
                        targetReached = true
                    },
                    new SearchRandomPath()));
        }
    }
}
