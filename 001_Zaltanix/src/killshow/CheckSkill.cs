/*
 * Behavior tree condition that tests two shared skill types, or two shared arsenal types, for
 * equality. The type field chooses which pair is compared, and the other pair is ignored.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Check pathfinding Status")]
    public class CheckSkill : Conditional
    {      
        public enum TYPE_ATTACK{
            ARSENAL_COMPARER,
            SKILL_COMPARER
        }
        public enum TYPE_COMPARISION {
            EQUAL
        }

        public TYPE_ATTACK type;
        public TYPE_COMPARISION comparision;
        public SharedTypeOfSkill skill;
        public SharedTypeOfSkill skillCompared;
        public SharedTypeOfArsenal arsenal;
        public SharedTypeOfArsenal arsenalCompared;
        public bool isDebug;



        /// <summary>
        /// Succeeds only when the chosen pair holds equal values. A mismatch, or a type value
        /// without a case, gives Failure.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            switch (type)
            {
                case TYPE_ATTACK.ARSENAL_COMPARER:
                    if(arsenal.Value == arsenalCompared.Value)
                    {
                        return TaskStatus.Success;
                    }
                    break;
                case TYPE_ATTACK.SKILL_COMPARER:
                    if (skill.Value == skillCompared.Value)
                    {
                        return TaskStatus.Success;
                    }
                    break;
            }
            return TaskStatus.Failure;
        }

    }
}
