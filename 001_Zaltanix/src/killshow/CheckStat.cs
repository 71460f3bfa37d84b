/*
 * Behavior tree condition that compares the target's life percentage against an integer threshold.
 * Only PERCENT_LIFE has a case, so OTHER_STAT and MAX always fail.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine.Events;

namespace zaltanix.killshow
{
    [TaskCategory("Killshow")]
    [TaskDescription("Check pathfinding Status")]
    public class CheckStat : Conditional
    {
        public enum TYPE_STAT
        {
            PERCENT_LIFE,
            OTHER_STAT,
            MAX
        }
        public SharedEntityController targetEntity;
        public TYPE_STAT typeStat;
        public TYPE_COMPARISION comparision;
        public int percent;
        private AIController _aiController;
        
        public override void OnAwake()
        {
            _aiController = Owner.GetComponent<EntityReferences>().aiController;
        }
        public override TaskStatus OnUpdate()
        {
            switch (typeStat)
            {
                case TYPE_STAT.PERCENT_LIFE:
                    return CheckLife();
            }
            return TaskStatus.Failure;
        }

        TaskStatus CheckLife()
        {
            // When no target is set the percentage stays 0. LESS then succeeds for any threshold
            // of 0 or more, and MORE succeeds only for a threshold of 0 or less.
            float _targetEntityPercent = 0;
            if (targetEntity != null && targetEntity.Value != null)
            {
                // The value comes from the target's own AI controller, not from this entity's
                // controller.
                _targetEntityPercent = targetEntity.Value.entityReferences.aiController.GetLifePercent();
            }            
            
            float _percent = percent;
            // Both comparisons are inclusive: with percent 30, a life percentage of exactly 30
            // succeeds for LESS and for MORE.
            switch (comparision)
            {
                case TYPE_COMPARISION.LESS:
                    if (_targetEntityPercent <= _percent)
                    {
                        return TaskStatus.Success;
                    }
                    break;
                case TYPE_COMPARISION.MORE:
                    if (_targetEntityPercent >= _percent)
                    {
                        return TaskStatus.Success;
                    }
                    break;
            }
            return TaskStatus.Failure;
        }
    }
}
