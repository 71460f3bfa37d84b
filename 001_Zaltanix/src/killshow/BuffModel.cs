using UnityEngine;
using Zaltanix.RPG.Stats;

namespace zaltanix.killshow
{
    /// <summary>
    /// A timed effect on an entity: a state it puts the entity in (Max for none), a stat
    /// modifier, HP it takes or gives every tick seconds, a push. A tick of -1 applies it once, for
    /// its whole duration; a negative duration lasts until it is removed.
    /// </summary>
    public class BuffModel
    {
        public int creatorId;
        public EntityModel target;
        public HealthController targetHealthController;
        public float durationLeft;
        public EEntityState state = EEntityState.Max;
        public StatModifier statModifier;
        public float deltaHpPerTick;
        public float tick = -1f;
        public float lastApplyDurationLeft = float.PositiveInfinity;
        public float pushSpeed;
        public Vector3 pushDirection;
        public bool running;

        /// <summary>
        /// A buff without target, or on one that is dead or being removed, does nothing.
        /// </summary>
        public bool IsInvalid()
        {
            return target == null || target.controller == null || target.state.GetActive(EEntityState.Dead)
                || target.state.GetActive(EEntityState.Removing);
        }

        public void Clear()
        {
            creatorId = 0;
            target = null;
            targetHealthController = null;
            durationLeft = 0f;
            state = EEntityState.Max;
            statModifier = null;
            deltaHpPerTick = 0f;
            tick = -1f;
            lastApplyDurationLeft = float.PositiveInfinity;
            pushSpeed = 0f;
            pushDirection = Vector3.zero;
            running = false;
        }
    }
}
