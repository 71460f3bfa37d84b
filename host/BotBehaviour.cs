using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using zaltanix.killshow;

namespace Zaltanix.Host
{
    /// <summary>
    /// The behaviour tree of the game's bots, which the editor would have built from the game's
    /// tasks: with an enemy in sight, use the ultimate, else the basic skill, else the first card
    /// on it when that one is ready and the enemy within its range, otherwise shoot it with the
    /// weapon when in range, otherwise walk toward it; with none, walk to a random point of the
    /// map, and to another once there.
    /// </summary>
    public class BotBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The part of a skill's range within which a bot uses it.
        /// </summary>
        public int percentOfRange = 90;

        private void Awake()
        {
            var self = new SharedEntityController { Value = GetComponent<EntityController>() };
            var target = new SharedEntityController();
            var currentSkill = new SharedTypeOfSkill();
            var lastSkill = new SharedTypeOfSkill();

            GetComponent<BehaviorTree>().RootTask = new Selector(
                new Sequence(
                    new GetClosestEnemyInSight { targetEntity = target },
                    new IsValidTargetEntity { targetEntity = target },
                    new Selector(
                        UseSkill(ESkillType.Ultimate, target, currentSkill, lastSkill),
                        UseSkill(ESkillType.Basic, target, currentSkill, lastSkill),
                        new Sequence(
                            new CheckSkillCondition { typeCondition = CheckSkillCondition.TYPE_SKILL_CONDITION.HAVE_AMMO, typeSkill = ESkillType.Arsenal },
                            UseSkill(ESkillType.Arsenal, target, currentSkill, lastSkill)),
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

        /// <summary>
        /// Uses the skill of that slot on the target once it is ready and the target within its range.
        /// </summary>
        private Sequence UseSkill(ESkillType skill, SharedEntityController target, SharedTypeOfSkill currentSkill, SharedTypeOfSkill lastSkill)
        {
            return new Sequence(
                new CheckSkillCondition
                {
                    typeCondition = CheckSkillCondition.TYPE_SKILL_CONDITION.COOLDOWN_RANGE_AND_SET_CURRENT_SKILL,
                    typeSkill = skill,
                    percentOfRange = percentOfRange,
                    targetEntity = target,
                    currentSkill = currentSkill,
                    lastSkill = lastSkill
                },
                new SelectSkill { skill = skill },
                new LaunchSkill { type = skill == ESkillType.Arsenal ? LaunchSkill.TYPE_LAUNCHSKILL.LAUNCH_ARSENAL : LaunchSkill.TYPE_LAUNCHSKILL.LAUNCH_SKILL, targetEntity = target });
        }
    }
}
